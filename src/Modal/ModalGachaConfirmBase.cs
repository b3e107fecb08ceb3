/*
 * Base for the gacha confirmation dialogs; subclasses supply the price check and the view. Start
 * asks whether gacha data needs updating. A true reply closes all modals, and a false one requests
 * the confirm parameters. When those parameters arrive, IsValidate runs the exec, date and price
 * checks in that order, and only when all pass does it play a sound and call SetView. ButtonOk
 * validates again, disables buttons and requests the draw, and the one-shot API result swaps the
 * dialogs for ModalGachaAni.
 */
namespace Modal
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Kuchen;
    
    public abstract class ModalGachaConfirmBase : ModalBase
    {
        //read data
        protected GachaUserData gachaUserData;
        /// <summary>
        /// Chooses which exec flag and which price apply: Purchase, Once or Many.
        /// </summary>
        protected GachaController.GachaTypeExec gachaTypeExec;

        //change view page
        protected abstract void SetView();

        //gacha execute block
        protected bool isGachaExec = false;

        protected override void OnAwake()
        {
            SetSubscribe();
        }

        void Start()
        {
            this.Publish("Topic.Temp.Request", "GachaDataUpdate");
        }

        private void SetSubscribe()
        {
            this.Subscribe<bool>("Topic.Temp.Result.GachaDataUpdate",
            (flag) =>
            {
                // True closes every modal; false goes on to fetch this dialog's parameters.
                if(flag)
                {
                	this.Publish("Modal.CloseAll");
                }
                else
                {
                    this.Publish("Topic.Temp.Request", "ModalGachaConfirm");
                }
            });

            this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.ModalGachaConfirm",
            (modalParam) =>
            {
                // The reply must hold "gachaTypeExec" as an int-convertible value and
                // "gachaUserData".
                gachaTypeExec = (GachaController.GachaTypeExec)modalParam["gachaTypeExec"].ToInt();
                gachaUserData = (GachaUserData)modalParam["gachaUserData"];
                if (IsValidate())
                {
                    this.Publish<string>("Audio.Play.Single.SE", "Select");
                    SetView();
                }
            });

            // Once makes only the first draw result close the dialogs and open the animation
            // modal.
            this.Subscribe("Gacha.Api.Result.GachaTypeExec", () =>
            {
                this.Publish("Modal.CloseAll");
                this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaAni.ToString());
            }).Once();
        }

        /// <summary>
        /// Needs isGachaEnable plus the flag for the current exec type; any other exec value falls
        /// through to false.
        /// </summary>
        protected virtual bool IsValidateGachaExec()
        {
            if(gachaUserData.isGachaEnable)
            {
                switch(gachaTypeExec)
                {
                    case GachaController.GachaTypeExec.Purchase:
                        return gachaUserData.isGachaPurchaseExec;
                    case GachaController.GachaTypeExec.Once:
                        return gachaUserData.isGachaExec;
                    case GachaController.GachaTypeExec.Many:
                        return gachaUserData.isGachaManyExec;
                }
            }
            return false;
        }

        /// <summary>
        /// The base returns false, so a subclass that does not override this always reaches
        /// PriceShortage.
        /// </summary>
        protected virtual bool IsValidatePrice()
        {
            return false;
        }


        //Validate dialog open or not
        private bool IsValidate()
        {
            // The order decides which reaction the user sees: a closed dialog, the data update
            // modal, or the shortage modal.
            if(!IsValidateGachaExec())
            {
                this.Publish("Modal.Close");
                return false;
            }
            if(!gachaUserData.IsDateEnable())
            {
                DataUpdate();
                return false;
            }
            if(!IsValidatePrice())
            {
                PriceShortage();
                return false;
            }
            return true;
        }

        private void PriceShortage()
        {
            ModalItemShortage.ShortageKind shortageKind;
            // Medal gachas are checked first, so a Medal gacha reports a medal shortage whatever
            // the exec type.
            if(gachaUserData.gachaType == GachaMaster.GachaType.Medal)
            {
                shortageKind = ModalItemShortage.ShortageKind.Medal;
            }
            else
            if(gachaTypeExec == GachaController.GachaTypeExec.Purchase)
            {
                shortageKind = ModalItemShortage.ShortageKind.CoinPurchase;
            }
            else
            {
                shortageKind = ModalItemShortage.ShortageKind.Coin;
            }
            // The shortage kind is stored before the shortage modal opens, so it is in place when
            // that modal starts.
            this.Publish<string, ModalItemShortage.ShortageKind>("Topic.Temp.Set", "ModalItemShortage", shortageKind);
            this.Publish("Modal.Close");
            this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalItemShortage.ToString());
        }

        private void DataUpdate()
        {
            this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
        }

        protected void ButtonOk()
        {
            // The flag is set before validation and is not cleared here, so every later tap
            // returns early, even after a failed check.
            if(isGachaExec)
            {
                return;
            }
            isGachaExec = true;

            if(!IsValidate())
            {
                return;
            }
            // Buttons stay disabled while the draw request is pending.
            this.Publish<bool>("Button.SetEnabled", false);
            GachaStart();
        }

        private void GachaStart()
        {
			this.Publish<GachaUserData, GachaController.GachaTypeExec>("Gacha.Api.Request.GachaTypeExec", gachaUserData, gachaTypeExec);
        }
    }
}
