/*
 * Hosts the age-verification step that comes before purchase confirmation. It starts hidden,
 * fetches the pending purchase parameters stored for ModalItemBuyConfirm and lets
 * NextModalJudgement decide the next step. The panels drive it by publishing
 * Item.ModalItemAgeVerification with a VerifyType, which SetView turns into one visible panel.
 * Passing ends at Item.OpenConfirm, which stores the parameters back and swaps this modal for the
 * purchase confirmation modal.
 */
using Modal;
using System;
using System.Collections.Generic;
using Kuchen;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using static Api;

namespace Modal
{
    public class ModalItemAgeVerification : ModalBase
    {
        #region フィールド
        public GameObject top;
        public GameObject underAge;
        public GameObject calc;
        public GameObject calcError;
        public Button buttonClose;

        private /** キャッシュ */ Canvas canvas;

        private VerifyType selectedType;
        /// <summary>
        /// Each value selects one panel in SetView, and Calc skips its panel when the check was
        /// already passed.
        /// </summary>
        public enum VerifyType
        {
            Top,
            UnderAge,
            Calc,
            CalcError,
        }
        private Dictionary<string, object> confirmParam;
        /// <summary>
        /// GamePlayerPrefs key whose value "1" records a passed check.
        /// </summary>
        private const string AgeVerifyCulc = "AgeVerifyCulc";

        #endregion

        #region 初期化

        protected override void OnAwake()
        {
            canvas = GetComponent<Canvas>();
            // The canvas stays disabled until SetView runs, so nothing shows while parameters are
            // fetched or when the modal passes straight on.
            canvas.enabled = false;

            top.SetActive(false);
            underAge.SetActive(false);
            calc.SetActive(false);
            calcError.SetActive(false);

            SetSubScribe();
        }

        private void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalItemBuyConfirm");
        }

        #endregion

        #region Publish,Subscribe

        private void SetSubScribe()
        {
            // confirmParam must be set here before Item.OpenConfirm fires, because that handler
            // republishes it for the confirm modal.
            this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.ModalItemBuyConfirm", (param) =>
            {
                confirmParam = param;
                var shopType = (ModalItemShop.ShopType)confirmParam["shopType"].ToInt();
                NextModalJudgement(shopType);
            });

            this.Subscribe<ModalItemAgeVerification.VerifyType>("Item.ModalItemAgeVerification", (verifyType) =>
            {
                this.selectedType = verifyType;
                SetView();
            });

            this.Subscribe("Item.AgeVerifyCulcSucceed", () =>
            {
                // AgeVerificationCalc publishes this on a correct answer, and the saved flag lets
                // later Calc requests skip the problem.
                GamePlayerPrefs.Save(AgeVerifyCulc, "1");
            });
            this.Subscribe("Item.OpenConfirm", () =>
            {
                this.Publish("Topic.Temp.Set", "ModalItemBuyConfirm", confirmParam);
                // The coroutine is started by its method name, so renaming OpenModal breaks this
                // call without a compile error.
                StartCoroutine("OpenModal");
            });
        }
        IEnumerator OpenModal()
        {
            yield return null;
            this.Publish("Modal.Close");
            this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalItemBuyConfirm.ToString());

        }
        #endregion

        #region 画面制御

        private bool IsNeedAgeVerification(ModalItemShop.ShopType shopType)
        {
            // Returns false for every shop type, so NextModalJudgement always publishes
            // Item.OpenConfirm.
            return false;
        }

        /// <summary>
        /// 次に提示する画面を判定
        /// </summary>
        /// <param name="shopType"></param>
        private void NextModalJudgement(ModalItemShop.ShopType shopType)
        {
            if (IsNeedAgeVerification(shopType))
            {
                this.Publish("Item.ModalItemAgeVerification", VerifyType.Top);
            }
            else
            {
                this.Publish("Item.OpenConfirm");
            }
        }

        private bool IsAgeVerifyCulc()
        {
            // Passes when the saved flag is "1" or when the user's CoinPurchase count is above
            // zero. The second case writes the flag, so later calls stop at the first test.
            if (GamePlayerPrefs.KeyExists(AgeVerifyCulc) && GamePlayerPrefs.Get(AgeVerifyCulc) == "1")
            {
                return true;
            }
            if (GameData.userData.GetInt(Key.CoinPurchase) > 0)
            {
                GamePlayerPrefs.Save(AgeVerifyCulc, "1");
                return true;
            }
            return false;
        }

        private void SetView()
        {
            canvas.enabled = true;
            // Hiding every panel first leaves only the selected one visible. Disabling calc here
            // also means that showing it again fires AgeVerificationCalc.OnEnable, which builds a
            // new problem after a wrong answer.
            this.top.SetActive(false);
            this.underAge.SetActive(false);
            this.calc.SetActive(false);
            this.calcError.SetActive(false);

            switch (selectedType)
            {
                case VerifyType.Top:
                    this.top.SetActive(true);
                    break;
                case VerifyType.UnderAge:
                    this.underAge.SetActive(true);
                    break;
                case VerifyType.Calc:
                    if (IsAgeVerifyCulc())
                    {
                        this.Publish("Item.OpenConfirm");
                    }
                    else
                    {
                        this.calc.SetActive(true);
                    }
                    break;
                case VerifyType.CalcError:
                    this.calcError.SetActive(true);
                    // The close button's ButtonModalClose is disabled and a ButtonModalCloseAll
                    // component is added in its place.
                    buttonClose.gameObject.GetComponent<ButtonModalClose>().enabled = false;
                    buttonClose.gameObject.AddComponent<ButtonModalCloseAll>();
                    break;
            }
        }
        #endregion
    }
}
