/*
 * Describes the API call for the "terms/info" path with fixed request, response and error topic
 * names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class Terms : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.Terms";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.Terms";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.Terms";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "terms/info";
			}
		}

		public Terms(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Adds no fields, so the caller's dictionary is left unchanged.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
