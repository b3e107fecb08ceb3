/*
 * Opens the purchase confirmation and hands the work for each shop type to a component added at
 * run time. ModalItemBuyConfirm receives shopType and shopItemNo from the stored
 * ModalItemBuyConfirm parameters, adds the component for that shop type and shows the coin total.
 * The bag variant writes its prompt from master data. On OK it checks the coin balance, calls the
 * master server and then its own purchase request. Finally it refreshes the header and opens the
 * completion modal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Api;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

namespace Modal
{

    public class ModalItemBuyConfirm : ModalBase
    {

        /// <summary>
        /// Set only from the parameters, and the added components read both through their confirm
        /// reference.
        /// </summary>
        public ModalItemShop.ShopType shopType { get; private set; }
        public int shopItemNo { get; private set; }


        /** inspector */
        public Text textConfirm;
        public Button buttonOk;
        public Button buttonDebugBuy;
        public Text textAmount;
        public GameObject main, purchaseTransactionBack;

        protected override void OnAwake()
        {
            this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.ModalItemBuyConfirm", (param) =>
            {
                shopType = (ModalItemShop.ShopType)param["shopType"].ToInt();
                shopItemNo = param["shopItemNo"].ToInt();
                SetView();
            });

            // Outside debug builds the debug button is destroyed and the field is nulled, so later
            // code finds no button.
            if (!Debug.isDebugBuild)
            {
                Destroy(buttonDebugBuy.gameObject);
                buttonDebugBuy = null;
            }
        }

        private void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalItemBuyConfirm");
        }

        private void SetView()
        {
            switch (shopType)
            {
                case ModalItemShop.ShopType.Coin:
                    // AddComponent runs the new component's Awake at once, which caches confirm.
                    // Its Start comes later, after shopType and shopItemNo are already set.
                    gameObject.AddComponent<ModalItemBuyConfirmCoin>();
                    break;
                case ModalItemShop.ShopType.Medal:
                    gameObject.AddComponent<ModalItemBuyConfirmMedal>();
                    break;
                case ModalItemShop.ShopType.Bag:
                    gameObject.AddComponent<ModalItemBuyConfirmBag>();
                    break;
                case ModalItemShop.ShopType.Set:
                    gameObject.AddComponent<ModalItemBuyConfirmSet>();
                    break;

            }

            //アイテム取得
            textAmount.text = GameData.userData.GetCoinFull().ToString();

        }
    }

    #region かんたん課金
    [RequireComponent(typeof(ModalItemBuyConfirm))]
    public class ModalItemBuyConfirmBag : ModalItemBuyConfirmBase
    {
        CoinItem masterData;

        private void Start()
        {
            // Bags are coin_item rows with shop_id 2000, picked by the confirm modal's shopItemNo.
            var coinbag = GameData.masterData.GetList("coin_item").FindAll(d => d["shop_id"].ToInt() == 2000);
            var masterbag = coinbag.Find(d => d["id"].ToInt() == confirm.shopItemNo);

            SetSubscribe();
            masterData = (CoinItem)masterbag;
            SetView();
        }

        private void SetSubscribe()
        {
            // Step two of the purchase: once the master server answers, the bag request is sent
            // with the master row's id.
            this.Subscribe("Shop.Api.Result.MasterServer", () =>
            {
                this.Publish("Shop.Api.Request.ModalItemBuyConfirmBag", new Dictionary<string, object>
                {
                    {"id",masterData.id}
                });
            });

            this.Subscribe("Shop.Api.Result.ModalItemBuyConfirmBag", () =>
            {
                StartCoroutine("RequestComplete");
            }).Once();
        }

        private void SetView()
        {
            confirm.textConfirm.text = L10nuGUI.Format("きんのたま <color=#ffd800>{0}</color>こで\nバッグ <color=#ffd800>{1}</color>こを購入しますか？"
                                                     , masterData.coin_price, masterData.num);

            confirm.buttonOk.onClick.AddListener(OnClickOk);
        }

        private bool IsValidate()
        {
            // Example: a coin_price of 50 with a CoinSum of 49 fails, and OnClickOk returns
            // without any request or message.
            if (GameData.userData.GetInt(Key.CoinSum) >= masterData.coin_price)
            {
                return true;
            }
            return false;
        }


        private void OnClickOk()
        {
            if (!IsValidate())
            {
                return;
            }
            //購入ボタン中に押せなくする
            confirm.buttonOk.enabled = false;
            // Button.SetEnabled false is paired with the true that RequestComplete publishes.
            this.Publish("Button.SetEnabled", false);
            this.Publish("Shop.Api.Request.MasterServer");
        }

        IEnumerator RequestComplete()
        {
            // Completion is announced first, then the header refresh and the button re-enable
            // follow one frame apart each.
            this.Publish("Item.Event.Result.Complete");
            yield return null; //ヘッダメニューリフレッシュ
            this.Publish("HeaderMenu.Refresh");
            yield return null;
            confirm.buttonOk.enabled = true;
            this.Publish("Button.SetEnabled", true);
            ReflectParameter();
            OpenComplete();
        }
    }
    #endregion
}
