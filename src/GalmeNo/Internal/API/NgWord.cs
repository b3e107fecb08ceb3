/*
 * Describes the API call for the "user/ngword" path with three fixed topic strings for its
 * request, response and error.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class NgWord : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.NgWord";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.NgWord";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.NgWord";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/ngword";
			}
		}

		/// <summary>
		/// Forwards the caller's dictionary unchanged.
		/// </summary>
		public NgWord(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Nothing is appended to the dictionary for this call.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
