/*
 * Shows a shortage message for coins, paid coins, medals or bags and offers to jump to the
 * matching shop. OnAwake plays the error sound and subscribes to two temp results. Start then
 * requests "ModalItemShortage", and that reply sets the kind, fills the view and in turn requests
 * "ModalShopTab". The second reply sets isTab, which OpenShop uses to choose between the tabbed
 * and the plain shop. The shop classes store the kind under "ModalItemShortage" before opening
 * this modal.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

namespace Modal
{
    public class ModalItemShortage : ModalBase
    {
        // メッセージ
        public Text textShortage;
        public Text textShortageWarning;
        public Text textShopInduction;

        // ボタン
        public Button buttonOk;

        // アイテム画像
        public ItemImageChanger imageChange;

        // 不足種別
        public enum ShortageKind
        {
            /// <summary>
            /// Coin and CoinPurchase show the same image and lead to the same shop; only their
            /// first message differs.
            /// </summary>
            Coin,
            CoinPurchase,
            Medal,
            Bag
        };
        private ShortageKind shortageKind;

        // TAB処理分岐フラグ
        private bool isTab;

        protected override void OnAwake()
        {
            // 不足モーダルSE演奏
            this.Publish("Audio.Play.Single.SE", "Error");

            // パラメータを取得
            this.Subscribe<ModalItemShortage.ShortageKind>("Topic.Temp.Result.ModalItemShortage", (ModalItemShortage.ShortageKind kind) =>
            {
                this.shortageKind = kind;

                SetView();

                // TABフラグ判定
                this.Publish("Topic.Temp.Request", "ModalShopTab");
            });
            this.Subscribe<bool>("Topic.Temp.Result.ModalShopTab", (bool flg) =>
            {
                this.isTab = flg;
            });
        }

        private void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalItemShortage");
        }

        private void SetView()
        {
            // Medal and Bag hide the warning line, while the two coin kinds fill it. A kind
            // outside these cases leaves the texts as they are in the prefab.
            switch (this.shortageKind)
            {
                case ShortageKind.CoinPurchase:
                    textShortage.text = L10n.Get("有償きんのたまが足りません。");
                    textShortageWarning.text = L10n.Get("※13さいみまん\nゲーム内できんのたまの購入はできません。");
                    textShopInduction.text = L10n.Get("きんのたまショップへ行く？");
                    imageChange.SetParam(ItemType.Kind.GoldBall, ItemImage.Size.XL);
                    break;
                case ShortageKind.Coin:
                    textShortage.text = L10n.Get("きんのたまが足りません。");
                    textShortageWarning.text = L10n.Get("※13さいみまん\nゲーム内できんのたまの購入はできません。");
                    textShopInduction.text = L10n.Get("きんのたまショップへ行く？");
                    imageChange.SetParam(ItemType.Kind.GoldBall, ItemImage.Size.XL);
                    break;
                case ShortageKind.Medal:
                    textShortage.text = L10n.Get("メダルが足りません。");
                    textShortageWarning.gameObject.SetActive(false);
                    textShopInduction.text = L10n.Get("メダルショップへ行く？");
                    imageChange.SetParam(ItemType.Kind.Medal, ItemImage.Size.XL);
                    break;
                case ShortageKind.Bag:
                    textShortage.text = L10n.Get("バッグが足りません。");
                    textShortageWarning.gameObject.SetActive(false);
                    textShopInduction.text = L10n.Get("バッグショップへ行く？");
                    imageChange.SetParam(ItemType.Kind.Bag, ItemImage.Size.XL);
                    break;
            }

            // The listener is added here, so the OK button does nothing until a kind has arrived.
            buttonOk.onClick.AddListener(OpenShop);
        }

        private void OpenShop()
        {
            string modalName = string.Empty;
            switch (this.shortageKind)
            {
                case ShortageKind.Coin:
                case ShortageKind.CoinPurchase:
                    // Example: Medal with isTab true opens ModalItemShopMedalWithTab, and with
                    // false it opens ModalItemShopMedal.
                    if (isTab)
                    {
                        modalName = ButtonModalOpen.Modal.ModalItemShopCoinWithTab.ToString();
                    }
                    else
                    {
                        modalName = ButtonModalOpen.Modal.ModalItemShopCoin.ToString();
                    }
                    break;
                case ShortageKind.Medal:
                    if (isTab)
                    {
                        modalName = ButtonModalOpen.Modal.ModalItemShopMedalWithTab.ToString();
                    }
                    else
                    {
                        modalName = ButtonModalOpen.Modal.ModalItemShopMedal.ToString();
                    }
                    break;
                case ShortageKind.Bag:
                    if (isTab)
                    {
                        modalName = ButtonModalOpen.Modal.ModalItemShopBagWithTab.ToString();
                    }
                    else
                    {
                        modalName = ButtonModalOpen.Modal.ModalItemShopBag.ToString();
                    }
                    break;
            }

            // A kind that matches no case leaves the name empty, so this modal stays open and
            // nothing else opens.
            if (string.IsNullOrEmpty(modalName))
            {
                return;
            }

            // モーダル閉じる
            this.Publish("Modal.Close");

            // ショップモーダルが展開する
            this.Publish("Modal.Open", modalName);
        }

    }
}
