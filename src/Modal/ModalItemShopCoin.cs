/*
 * Fills the coin shop's purchase buttons from the "payment_coin" master list sorted by its sort
 * value, shows a maintenance panel while purchases are in maintenance, and overlays campaign bonus
 * counts. OnStart publishes a request for campaign data, and the subscription made in OnAwake
 * stores the returned controller and calls CoinAddition. CoinAddition shows the countdown and the
 * per-button bonuses. SetButton and CoinAddition both map button i to the i-th sorted row, so they
 * depend on the same ordering. Choosing a purchase waits for a maintenance-check flag and then
 * either reports the maintenance message or moves on to age verification. When the campaign ends,
 * the countdown coroutine replaces this modal with the tabbed coin shop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kuchen;

namespace Modal
{
    public class ModalItemShopCoin : ModalItemShopBase
    {
        // メンテナンス用オブジェクト
        public GameObject mainteObj;
        public Text textMainte;

        // 残り時間
        public Text textRemainTime;

        // きんのたまきゃんぺーん
        CoinAdditionController coinAdditionController;

        protected override ModalItemShop.ShopType selectedShopType
        {
            get { return ModalItemShop.ShopType.Coin; }
        }

        protected override void OnAwake()
        {
            // Hidden first; MainteStatus in OnStart decides whether the panel is shown.
            mainteObj.SetActive(false);

            // きんのたまキャンペーン情報
            this.Subscribe<CoinAdditionController>("Shop.Api.Result.CoinAdditionController", (CoinAdditionController controller) =>
            {
                coinAdditionController = controller;

                CoinAddition();
            });
        }

        protected override void OnStart()
        {
            this.Publish("Shop.Api.Request.CoinAdditionController");

            MainteStatus();
            // ボタンの活性化・非活性化
            SetButton();
        }

        /// <summary>
        /// Polls every 0.5 s until isCheckMainteStatus is true, then refreshes the maintenance
        /// panel and runs postEnd if one was given.
        /// </summary>
        private IEnumerator CheckMainteStatus(System.Action postEnd)
        {
            // APIリクエスト完了を待つ
            while (!isCheckMainteStatus)
            {
                yield return new WaitForSeconds(0.5f);
            }

            MainteStatus();

            if (postEnd != null)
            {
                postEnd();
            }
        }

        private void MainteStatus()
        {
            if (GameData.IsMaintenance(GameData.MaintePattern.Purchase))
            {
                mainteObj.SetActive(true);
                textMainte.text = GameData.MainteMessase(GameData.MaintePattern.Purchase);
            }
            else
            {
                mainteObj.SetActive(false);
            }
        }

        private void CoinAddition()
        {
            // With no controller yet or an inactive campaign, the timer area and the bonus labels
            // stay untouched.
            if (coinAdditionController == null || !coinAdditionController.IsActive())
            {
                return;
            }

            // タイマー表示領域
            textRemainTime.gameObject.transform.parent.gameObject.SetActive(true);

            // 残り時間
            StartCoroutine("UpdateRemainTime");


            // きんのたまマスタデータをソートして配列で取得
            List<Dictionary<string, string>> coinItemList = GameData.masterData.GetList("payment_coin").OrderBy(d => d["sort"].ToInt()).ToList();


            // Buttons past the end of the list are skipped here; SetButton is what hides them.
            for (int i = 0; i < buttons.Count; i++)
            {
                if (i >= coinItemList.Count)
                {
                    continue;
                }

                PaymentCoin paymentCoin = (PaymentCoin)(coinItemList[i]);

                Text textCountAddition = buttons[i].transform.FindChild("TextBuyCount").GetComponent<Text>();

                int additionAmuont = coinAdditionController.AdditionAmount(paymentCoin.id);
                GameObject additionObj = buttons[i].transform.FindChild("Addition").gameObject;
                // A bonus of 5, for example, makes the label read "(+5こ)" and lifts the base count
                // to y=110, with the bonus line below it at y=85. With no bonus the Addition
                // object is hidden and the label positions stay as they were.
                if (additionAmuont > 0)
                {
                    Text textAdditionCountAddition = additionObj.transform.FindChild("TextBuyCountAddition").GetComponent<Text>();
                    textAdditionCountAddition.text = L10n.Format("(+{0}こ)", additionAmuont.ToString());

                    textCountAddition.transform.localPosition = new Vector2(0, 110f);
                    textAdditionCountAddition.transform.localPosition = new Vector2(0, 85f);
                }
                additionObj.SetActive(additionAmuont > 0);
            }

        }


        private void SetButton()
        {
            // きんのたまマスタデータをソートして配列で取得
            List<Dictionary<string, string>> coinItemList = GameData.masterData.GetList("payment_coin").OrderBy(d => d["sort"].ToInt()).ToList();
            // Example: with 6 buttons and 4 rows, buttons 0–3 get the rows in sort order and
            // buttons 4–5 are hidden. The row id becomes the button's number for AddButtonEvent.
            for (int i = 0; i < buttons.Count; i++)
            {
                if (i >= coinItemList.Count)
                {
                    //非表示なボタンを非表示にする
                    buttons[i].gameObject.SetActive(false);
                }
                else
                {
                    PaymentCoin paymentCoin = (PaymentCoin)(coinItemList[i]);

                    Text textPrice = buttons[i].transform.FindChild("ImageBuyPriceBackground/TextPrice").GetComponent<Text>();
                    Text textCount = buttons[i].transform.FindChild("TextBuyCount").GetComponent<Text>();
                    textPrice.text = paymentCoin.price;
                    textCount.text = paymentCoin.name;

                    AddButtonEvent(buttons[i], paymentCoin.id);
                }
            }
        }

        protected override void OpenNextModal()
        {
            // メンテナンス情報をチェック
            MaintePurchase();
            // MaintePurchase is called first, and CheckMainteStatus then waits for
            // isCheckMainteStatus before NextModal decides.
            StartCoroutine(CheckMainteStatus(NextModal));
        }

        private void NextModal()
        {
            // Maintenance that starts while the modal is open still blocks the purchase here,
            // because the error message is shown instead of age verification.
            if (GameData.IsMaintenance(GameData.MaintePattern.Purchase))
            {
                this.Publish("Error.WithMessage", GameData.MainteMessase(GameData.MaintePattern.Purchase));
            }
            else
            {
                OpenNextModalAgeVerification();
            }

        }

        /// <summary>
        /// Refreshes the countdown every 0.5 s while the campaign stays active and waits one more
        /// tick after it ends. It then swaps this modal for the tabbed coin shop. If isActive is
        /// false at the start, it goes straight to the swap.
        /// </summary>
        private IEnumerator UpdateRemainTime()
        {
            if (coinAdditionController.isActive)
            {
                WaitForSeconds wait = new WaitForSeconds(0.5f);
                while (true)
                {
                    if (!coinAdditionController.IsActive())
                    {
                        break;
                    }

                    textRemainTime.text = Util.LastTimestampText(coinAdditionController.limitTime);

                    yield return wait;
                }

                yield return wait;
            }

            // モーダル閉じる
            this.Publish("Modal.Close");

            // 「きんのたまタブあり」が展開する
            this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalItemShopCoinWithTab.ToString());

        }


    }
}
