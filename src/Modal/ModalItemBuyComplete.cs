/*
 * Shows the result of a purchase. On start it requests the parameters stored under
 * ModalItemBuyComplete, which ModalItemBuyConfirmBase.OpenComplete fills with shopType and
 * shopItemNo. Coin, medal and bag purchases are rendered at once from master data. A starter set
 * first requests its controller, renders from it and then requests the package deal offer.
 */
using System;
using System.Collections.Generic;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

namespace Modal
{
    public class ModalItemBuyComplete : ModalBase
    {
        public ItemImageChanger imageChanger;
        public Text textResult;
        public Text textAmount;

        private ModalItemShop.ShopType shopType;
        private int shopItemNo;

        protected override void OnAwake()
        {
            this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.ModalItemBuyComplete", (param) =>
            {
                // Both values arrive as ints, and shopType is cast back from the int that
                // OpenComplete stored.
                shopType = (ModalItemShop.ShopType)param["shopType"].ToInt();
                shopItemNo = param["shopItemNo"].ToInt();

                if (shopType == ModalItemShop.ShopType.Set)
                {
                    //セットの場合は、セットコントローラーの内容を反映する必要があるため、それを要求するリクエストを先に送る。
                    this.Publish("Shop.Api.Request.StarterSetController");
                }
                else
                {
                    SetView();
                }
            });
            //スターターセットコントローラー取得
            this.Subscribe<StarterSetController>("Shop.Api.Result.StarterSetController", (controller) =>
            {
                // Runs only after the StarterSetController request, which is sent for Set
                // purchases, returns.
                SetViewStarterSet(controller);
                //スターターセット課金完了表示した後にお買い得パッケージを表示するためのリクエストを送る。
                this.Publish("Shop.Api.Request.PackageDeal");
            });

        }

        private void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalItemBuyComplete");
        }

        private void SetView()
        {
            // Item results sit 90 units lower than the starter set text, which SetViewStarterSet
            // puts back at 0.
            textResult.transform.localPosition = new Vector2(0, -90f);
            // Shop types without a case, including Set, which never reaches here, leave the text
            // as it was, but the coin total below is still refreshed.
            switch (shopType)
            {
                case ModalItemShop.ShopType.Coin:
                    //イメージ
                    imageChanger.SetParam(ItemType.Kind.GoldBall, ItemImage.Size.XL);
                    //テキスト
                    PaymentCoin masterCoin = (PaymentCoin)GameData.masterData.GetList("payment_coin").Find(d => d["id"].ToInt() == shopItemNo);
                    // Coin purchases use the payment_coin list and match its id to shopItemNo.
                    textResult.text = L10nuGUI.Format("きんのたま <color=#ffd800>{0}</color>こを購入しました！", masterCoin.coin_num);
                    break;
                case ModalItemShop.ShopType.Medal:
                    //イメージ
                    imageChanger.SetParam(ItemType.Kind.Medal, ItemImage.Size.XL);
                    //テキスト
                    var coinMedal = GameData.masterData.GetList("coin_item").FindAll(d => d["shop_id"].ToInt() == 1000);
                    // Medal rows are coin_item entries with shop_id 1000, and the id among them
                    // must equal shopItemNo.
                    CoinItem masterMedal = (CoinItem)coinMedal.Find(d => d["id"].ToInt() == shopItemNo);
                    textResult.text = L10nuGUI.Format("メダル <color=#ffd800>{0}</color>枚を購入しました！", masterMedal.num);
                    break;
                case ModalItemShop.ShopType.Bag:
                    //イメージ
                    imageChanger.SetParam(ItemType.Kind.Bag, ItemImage.Size.XL);
                    //テキスト
                    var coinbag = GameData.masterData.GetList("coin_item").FindAll(d => d["shop_id"].ToInt() == 2000);
                    // Bag rows are coin_item entries with shop_id 2000, the same filter that
                    // ModalItemBuyConfirmBag uses.
                    CoinItem masterBag = (CoinItem)coinbag.Find(d => d["id"].ToInt() == shopItemNo);
                    textResult.text = L10nuGUI.Format("バッグ <color=#ffd800>{0}</color>こを購入しました！", masterBag.num);
                    break;
            }
            //アイテム取得
            textAmount.text = GameData.userData.GetCoinFull().ToString();
        }

        private void SetViewStarterSet(StarterSetController controller)
        {
            //テキスト
            textResult.transform.localPosition = new Vector2(0, 0f);
            // The starter set name comes from the controller, not from master data.
            textResult.text = L10n.Format("{0}を購入しました！", controller.starterSetName);
            //アイテム取得
            textAmount.text = GameData.userData.GetCoinFull().ToString();
        }
    }
}
