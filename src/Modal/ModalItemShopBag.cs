/*
 * Fills the item-shop buttons with coin items from shop_id 2000, sorted by their sort field, and
 * gates each tap on the player's coin total. Buttons beyond the item count are hidden. Each shown
 * button gets its price and quantity text and a tap event carrying the item id, which
 * ModalItemShopBase passes to the check here before opening the next modal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Kuchen;
using GalmeNo;

namespace Modal
{
	/// <summary>
	/// 道具ショップ画面(道具屋)のModalの制御スクリプト
	/// </summary>
	public class ModalItemShopBag : ModalItemShopBase
	{
		/// <summary>ショップ種別</summary>
		protected override ModalItemShop.ShopType selectedShopType {
			get {
				return ModalItemShop.ShopType.Bag;
			}
		}
		
		/// <summary>コイン道具屋マスタデータ</summary>
		private List<Dictionary<string, string>> coinItem;
		
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void OnStart()
		{
			coinItem =
				GameData.masterData.GetList("coin_item").
				FindAll(d => d["shop_id"].ToInt() == 2000);
			if (coinItem.Count > 0)
			{
				// The sort key is compared as an integer, so "10" comes after "9".
				coinItem = coinItem.OrderBy((d) => d["sort"].ToInt()).ToList ();
			}
			SetButton();
		}

		/// <summary>
		/// バリデートチェック
		/// </summary>
		/// <returns>trueはバリデートチェックOK false:バリデートチェックNG</returns>
		/// <param name="buttonNo">押されたボタンの番号</param>
		protected override bool IsValidateButtonEvent(int buttonNo)
		{
			// The row is found by the tapped id; a coin total equal to the price counts as enough.
			CoinItem masterData = 
				(CoinItem)coinItem.Find(d => d["id"].ToInt() == buttonNo);

			// 所持コインが足りているかチェック
			if (GameData.userData.GetInt(Api.Key.CoinSum) >= masterData.coin_price)
			{ 
				// 足りている
				return true;
			}
			else
			{ 
				// 足りていない

				// アイテム不足モーダル表示
				this.Publish("Topic.Temp.Set", "ModalItemShortage", ModalItemShortage.ShortageKind.Coin);
				// Unlike the set dialog, the shop modal is not closed before the shortage modal
				// opens.
				this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalItemShortage.ToString());
				return false;
			}			
		}
		
		/// <summary>
		/// ボタン設定
		/// </summary>
		private void SetButton()
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				// Example: with 5 buttons and 3 items, buttons 3 and 4 are hidden.
				if (i >= coinItem.Count)
				{

					buttons[i].gameObject.SetActive(false);	
				}
				else
				{
					CoinItem masterData = (CoinItem)coinItem[i];

					// These child paths must exist under each button for the price and count text
					// to be found.
					Text textPrice = buttons[i].transform.FindChild("ImageBuyPriceBackground/TextPrice").GetComponent<Text>();
					Text textBuyCount = buttons[i].transform.FindChild("TextBuyCount").GetComponent<Text>();
					
					textPrice.text = masterData.coin_price.ToString();
					textBuyCount.text = L10n.Format("{0}こ", masterData.num);

					AddButtonEvent(buttons[i], masterData.id);
				}
			}
		}
	}
}
