/*
 * Describes the API call for the "history/medal" path; it matches HistoryCoin in shape and differs
 * only in its path and topic names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class HistoryMedal : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.HistoryMedal";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.HistoryMedal";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.HistoryMedal";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "history/medal";
			}
		}

		public HistoryMedal(Dictionary<string, object> data) : base(data)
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
