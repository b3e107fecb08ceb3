/*
 * Shows a package offer. OnStart publishes a request, and when the StarterSetController reply
 * arrives the code picks the confirm image by view type, starts the countdown and web view
 * coroutines, and binds the confirm button with number 1. The purchase check compares CoinSum with
 * the package price. OnEnable restarts both coroutines once data has arrived, and OnDisable stops
 * them. When the limit goes negative, the modal is replaced with the tabbed coin shop.
 */
using GalmeNo;
using System.Collections;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

namespace Modal
{
    public class ModalItemShopSet : ModalItemShopBase
    {
        public WebViewer webViewer;
        public Button buttonConfirm;
        public Text textRemainTime;
        public Image imageConfirm;
        public Sprite imageCofirm1;
        public Sprite imageCofirm2;
        public Sprite imageCofirm3;

        // きんのたまパック情報
        private StarterSetController starterSetController;

        protected override ModalItemShop.ShopType selectedShopType
        {
            get { return ModalItemShop.ShopType.Set; }
        }
        protected override void OnAwake()
        {
            // お得パック情報
            this.Subscribe<StarterSetController>("Shop.Api.Result.StarterSetController", (StarterSetController controller) =>
            {
                starterSetController = controller;

                SetView();

                // Bound only here, after starterSetController is set, because
                // IsValidateButtonEvent reads its price.
                AddButtonEvent(buttonConfirm, 1);
            });
        }

        protected override void OnStart()
        {
            this.Publish("Shop.Api.Request.StarterSetController");
        }

        protected override bool IsValidateButtonEvent(int buttonNo)
        {
            if (GameData.userData.GetInt(Api.Key.CoinSum) >= (starterSetController.price))
            {
                return true;
            }
            else
            {
                this.Publish("Topic.Temp.Set", "ModalItemShortage", ModalItemShortage.ShortageKind.Coin);
                this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalItemShortage.ToString());
                return false;
            }
        }

        private void SetView()
        {

            // 画像
            switch (starterSetController.viewType)
            {
                // Fukubukuro uses the third sprite and Otoku the second; any other view type falls
                // back to the first.
                case StarterSetController.PackageViewType.FukubukuroSet:
                    imageConfirm.sprite = imageCofirm3;
                    break;
                case StarterSetController.PackageViewType.OtokuSet:
                    imageConfirm.sprite = imageCofirm2;
                    break;

                default:
                    imageConfirm.sprite = imageCofirm1;
                    break;
            }
            imageConfirm.enabled = true;
            // Resizes the image to the chosen sprite's native size.
            imageConfirm.SetNativeSize();

            // 残り時間
            StartCoroutine("UpdateRemainTime");

            // Webview起動
            StartCoroutine("OpenWebView");
        }

        private IEnumerator UpdateRemainTime()
        {
            if (starterSetController.isActive)
            {
                WaitForSeconds wait = new WaitForSeconds(0.5f);
                while (true)
                {
                    // limitTime is read again on every tick, and a negative value ends the loop
                    // and leads to the shop swap below.
                    int limit = starterSetController.limitTime;
                    if (limit < 0)
                    {
                        break;
                    }

                    textRemainTime.text = Util.LastTimestampText(limit);

                    yield return wait;
                }

                yield return wait;
            }

            // モーダル閉じる
            this.Publish("Modal.Close");

            this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalItemShopCoinWithTab.ToString());
        }

        private void OnEnable()
        {
            // Before the reply arrives there is nothing to show; the subscription starts the
            // coroutines at that point.
            if (starterSetController == null)
            {
                return;
            }
            // Stopping by name first keeps a re-enable from leaving two countdowns running.
            StopCoroutine("UpdateRemainTime");
            StartCoroutine("UpdateRemainTime");

            if (webViewer == null)
            {
                return;
            }
            StopCoroutine("OpenWebView");
            StartCoroutine("OpenWebView");
        }

        private void OnDisable()
        {
            StopCoroutine("UpdateRemainTime");
            StopCoroutine("OpenWebView");
        }

        /// <summary>
        /// Waits a frame, polls every 0.5 s until the viewer reports it is usable, and waits one
        /// more frame. It then opens a relative page with the package id as img_id.
        /// </summary>
        private IEnumerator OpenWebView()
        {
            yield return null;
            while (!webViewer.IsEnableViewer())
            {
                yield return new WaitForSeconds(0.5f);
            }
            yield return null;

            webViewer.OpenURL(
                string.Format("package_deal.php?img_id={0}", starterSetController.id)
            );
        }
    }
}
