/*
 * Confirm dialog for gachas paid in coins. The price check reads the flags that gachaUserData
 * holds for each exec type. SetView adds the helper component for the current exec type to this
 * object, lets it fill the shared texts, and then wires the OK button to the base ButtonOk.
 */
namespace Modal {
	using UnityEngine;
	using UnityEngine.UI;
	
    public class ModalGachaConfirmCoin : ModalGachaConfirmBase
    {
        public Text gachaDescriptoin1;
        public Text gachaDescriptoin2;
        public Text gachaDescriptoin3;
        public Text amountDescription;
        public Text amount;

        /// <summary>
        /// Each exec type has its own precomputed affordability flag; an unlisted type counts as
        /// unaffordable.
        /// </summary>
        protected override bool IsValidatePrice()
        {
            switch(gachaTypeExec)
            {
                case GachaController.GachaTypeExec.Purchase:
                    return gachaUserData.isGachaPurchasePriceExec;
                case GachaController.GachaTypeExec.Once:
                    return gachaUserData.isGachaPriceExec;
                case GachaController.GachaTypeExec.Many:
                    return gachaUserData.isGachaManyPriceExec;
            }
            return false;
        }
        
        protected override void SetView()
        {
            switch(gachaTypeExec)
            {
                case GachaController.GachaTypeExec.Once:
                    // On an active object, AddComponent runs the helper's Awake at once, so its
                    // parents reference is set before SetView is called.
                    ModalGachaConfirmCoinOnce onceCom = gameObject.AddComponent<ModalGachaConfirmCoinOnce>();
                    onceCom.SetView(gachaUserData);
                    break;
                case GachaController.GachaTypeExec.Purchase:
                    ModalGachaConfirmCoinPurchase purchaseCom = gameObject.AddComponent<ModalGachaConfirmCoinPurchase>();
                    purchaseCom.SetView(gachaUserData);
                    break;
                case GachaController.GachaTypeExec.Many:
                    ModalGachaConfirmCoinMany manyCom = gameObject.AddComponent<ModalGachaConfirmCoinMany>();
                    manyCom.SetView(gachaUserData);
                    break;
            }
            // The OK button is found by path relative to this object and wired after the texts are
            // filled.
            Button buttonOk = transform.FindChild("ImageBackground/ButtonOk").GetComponent<Button>();
            buttonOk.onClick.AddListener(ButtonOk);
        }
    }
}
