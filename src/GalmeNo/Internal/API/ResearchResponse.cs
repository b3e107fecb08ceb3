/*
 * Describes the API call for the "research/response" path; it has the same shape as ResearchLog
 * and differs only in its topic names and path.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class ResearchResponse : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.ResearchResponse";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.ResearchResponse";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.ResearchResponse";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		//この場合は、http://ﾎｽﾄ名/research/response にリクエストが飛ぶ
		protected override string endPoint
		{
			get
			{
				return "research/response";
			}
		}

		/// <summary>
		/// Passes the caller's dictionary straight to the base constructor.
		/// </summary>
		public ResearchResponse(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Adds nothing to the data dictionary.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
