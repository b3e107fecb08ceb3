/*
 * Describes the API call for the "run/run_finish" path, with request, response and error topics
 * named ScoreRegister.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class ScoreRegister : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.ScoreRegister";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.ScoreRegister";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.ScoreRegister";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "run/run_finish";
			}
		}

		public ScoreRegister(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Appends nothing, so every request field must already be in the caller's dictionary.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
