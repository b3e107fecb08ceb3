/*
 * Builds the medal shop from the "coin_item" master rows whose shop_id is 1000, sorted by sort.
 * Each row is bound to the button at the same index, and spare buttons are hidden. Before a
 * purchase goes ahead, IsValidateButtonEvent compares the user's CoinSum with the item's coin
 * price and opens the shortage modal with kind Coin when it falls short.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Kuchen;
using UnityEngine.UI;

namespace Modal
{
    public class ModalItemShopMedal : ModalItemShopBase
    {
        List<Dictionary<string, string>> coinItem;

        protected override ModalItemShop.ShopType selectedShopType
        {
            get { return ModalItemShop.ShopType.Medal; }
        }

        protected override void OnStart()
        {
            coinItem = GameData.masterData.GetList("coin_item").FindAll(d => d["shop_id"].ToInt() == 1000);
            if (coinItem.Count > 0)
            {
                // 表示の調整
                coinItem = coinItem.OrderBy(d => d["sort"].ToInt()).ToList();
            }

            // ボタンの活性化・非活性化
            SetButton();
        }

        /// <summary>
        /// buttonNo is the row id passed to AddButtonEvent in SetButton, so the lookup is by id and
        /// not by index. Example: 100 coins against a price of 120 fails and opens the shortage
        /// modal, while 120 passes.
        /// </summary>
        protected override bool IsValidateButtonEvent(int buttonNo)
        {
            CoinItem itemParam = (CoinItem)coinItem.Find(d => d["id"].ToInt() == buttonNo);

            if (GameData.userData.GetInt(Api.Key.CoinSum) >= itemParam.coin_price)
            {
                return true;
            }
            else
            {
                // The kind is stored before the modal opens, because ModalItemShortage requests it
                // from this temp topic in its Start.
                this.Publish("Topic.Temp.Set", "ModalItemShortage", ModalItemShortage.ShortageKind.Coin);
                this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalItemShortage.ToString());
                return false;
            }

        }


        private void SetButton()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (i >= coinItem.Count)
                {
                    //非表示なボタンを非表示にする
                    buttons[i].gameObject.SetActive(false);
                }
                else
                {
                    CoinItem itemParam = (CoinItem)coinItem[i];

                    Text textPrice = buttons[i].transform.FindChild("ImageBuyPriceBackground/TextPrice").GetComponent<Text>();
                    Text textCount = buttons[i].transform.FindChild("TextBuyCount").GetComponent<Text>();
                    textPrice.text = itemParam.coin_price.ToString();
                    textCount.text = L10n.Format("{0}枚", itemParam.num);

                    AddButtonEvent(buttons[i], itemParam.id);

                }
            }
        }

    }
}
