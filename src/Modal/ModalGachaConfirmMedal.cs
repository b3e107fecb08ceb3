/*
 * Confirm dialog for gachas paid in medals. The price check compares the player's medals with the
 * price directly. Purchase has no case here, so it fails validation and leads to PriceShortage.
 * SetView adds the Once or Many helper and wires OK.
 */
namespace Modal {
	using UnityEngine;
	using UnityEngine.UI;
	
    public class ModalGachaConfirmMedal : ModalGachaConfirmBase
    {
        public Text gachaDescriptoin1;
        public Text gachaDescriptoin2;
        public Text amountDescription;
        public Text amount;

        protected override bool IsValidatePrice()
        {
            switch(gachaTypeExec)
            {
                case GachaController.GachaTypeExec.Once:
                    // Equal amounts pass; for example, 30 medals against a price of 30 is true,
                    // and 29 is false and leads to the shortage modal.
                    return GameData.userData.GetInt(Api.Key.Medal) >= gachaUserData.gachaPrice;
                case GachaController.GachaTypeExec.Many:
                    return GameData.userData.GetInt(Api.Key.Medal) >= gachaUserData.gachaManyPrice;
            }
            return false;
        }

		/// <summary>
		/// Only Once and Many get a helper component; the OK button is wired in every case.
		/// </summary>
		protected override void SetView()
        {
            switch(gachaTypeExec)
            {
                case GachaController.GachaTypeExec.Once:
                    ModalGachaConfirmMedalOnce onceCom = gameObject.AddComponent<ModalGachaConfirmMedalOnce>();
                    onceCom.SetView(gachaUserData);
                    break;
                case GachaController.GachaTypeExec.Many:
                    ModalGachaConfirmMedalMany manyCom = gameObject.AddComponent<ModalGachaConfirmMedalMany>();
                    manyCom.SetView(gachaUserData);
                    break;
            }
            Button buttonOk = transform.FindChild("ImageBackground/ButtonOk").GetComponent<Button>();
            buttonOk.onClick.AddListener(ButtonOk);
		}
    }
}
