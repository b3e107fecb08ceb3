/*
 * Describes the API call for the "receipt/item_buy" path, supplying fixed topic strings for its
 * request, response and error.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class ItemBuy : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.ItemBuy";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.ItemBuy";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.ItemBuy";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "receipt/item_buy";
			}
		}

		public ItemBuy(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Empty: the dictionary is left exactly as the caller built it.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
