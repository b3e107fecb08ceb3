/*
 * Describes the API call for the "present/inquiry" path, with request, response and error topics
 * all built from the name GetPresentData.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetPresentData : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetPresentData";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.GetPresentData";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.GetPresentData";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "present/inquiry";
			}
		}

		/// <summary>
		/// The caller's dictionary goes to the base constructor unchanged, and AppendParameter
		/// below adds no keys to it.
		/// </summary>
		public GetPresentData(Dictionary<string, object> data) : base(data)
		{
		}
		
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
