/*
 * Describes the API call for the "history/coin" path, with three fixed topic strings for its
 * request, response and error.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class HistoryCoin : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.HistoryCoin";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.HistoryCoin";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.HistoryCoin";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "history/coin";
			}
		}

		/// <summary>
		/// Forwards the caller's dictionary to the base constructor as it is.
		/// </summary>
		public HistoryCoin(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// No fields are added for this call; the body is empty.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
