/*
 * Describes the API call for the "research/log" path, with request, response and error topics all
 * built from the name ResearchLog.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class ResearchLog : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.ResearchLog";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.ResearchLog";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.ResearchLog";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		//この場合は、http://ﾎｽﾄ名/research/log にリクエストが飛ぶ
		protected override string endPoint
		{
			get
			{
				return "research/log";
			}
		}

		/// <summary>
		/// Forwards the data unchanged to the base constructor.
		/// </summary>
		public ResearchLog(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Empty, so no fields are added to the caller's dictionary.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
