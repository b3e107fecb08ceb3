/*
 * Describes the API call sent to the "garapon/prize" path, naming its request, response and error
 * topics with fixed strings.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetGaraponPrizeList : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetGaraponPrizeList";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.GetGaraponPrizeList";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.GetGaraponPrizeList";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "garapon/prize";
			}
		}

		/// <summary>
		/// Hands the caller's dictionary to the base constructor unchanged; nothing is checked
		/// here.
		/// </summary>
		public GetGaraponPrizeList(Dictionary<string, object> data) : base(data)
		{
		}
		
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
