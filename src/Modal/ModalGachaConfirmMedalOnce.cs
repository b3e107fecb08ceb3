/*
 * Fills the medal confirm texts for a single draw. It uses a fixed count of 1, gachaPrice and the
 * player's medal total.
 */
namespace Modal {
    using UnityEngine;

    [RequireComponent (typeof (ModalGachaConfirmMedal))]
    public class ModalGachaConfirmMedalOnce : MonoBehaviour
    {
        ModalGachaConfirmMedal parents;

        /// <summary>
        /// Caches the parent medal dialog whose public Text fields SetView writes.
        /// </summary>
        void Awake()
        {
            parents = (ModalGachaConfirmMedal)GetComponent<ModalGachaConfirmMedal>();
        }

        public void SetView(GachaUserData gachaUserData)
        {
            parents.gachaDescriptoin1.gameObject.SetActive(true);
            parents.gachaDescriptoin2.gameObject.SetActive(true);
            parents.gachaDescriptoin1.text = L10n.Format("{0}を回しますか？", gachaUserData.gachaTitle);
            // The count is fixed at 1 and the price is the single-draw gachaPrice.
            parents.gachaDescriptoin2.text = L10nuGUI.Format("<color=#ffd605>{0}</color> かい メダル <color=#ffd605>{1}</color> 枚", 1, gachaUserData.gachaPrice);
            parents.amountDescription.text = L10n.Get("メダル所持数");
            parents.amount.text = GameData.userData.GetMedal().ToString();
        }
    }
}
