/*
 * Describes the API call for the "score/ranking" path with fixed request, response and error topic
 * names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class ScoreRanking : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.ScoreRanking";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.ScoreRanking";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.ScoreRanking";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "score/ranking";
			}
		}

		public ScoreRanking(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Adds no fields, so the dictionary passed to the constructor is left as the caller built
		/// it.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
