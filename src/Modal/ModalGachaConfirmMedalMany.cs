/*
 * Fills the medal confirm texts for a multi-draw. It shows the remaining count, gachaManyPrice and
 * the player's medal total.
 */
namespace Modal {
    using UnityEngine;

    /// <summary>
    /// Keeps a ModalGachaConfirmMedal on the object, which Awake casts and caches.
    /// </summary>
    [RequireComponent (typeof (ModalGachaConfirmMedal))]
    public class ModalGachaConfirmMedalMany : MonoBehaviour
    {
        private ModalGachaConfirmMedal parents;

        void Awake()
        {
            parents = (ModalGachaConfirmMedal)GetComponent<ModalGachaConfirmMedal>();
        }

        public void SetView(GachaUserData gachaUserData)
        {
            parents.gachaDescriptoin1.gameObject.SetActive(true);
            parents.gachaDescriptoin2.gameObject.SetActive(true);
            parents.gachaDescriptoin1.text = L10n.Format("{0}を回しますか？", gachaUserData.gachaTitle);
            // The count is gachaManyLastCount and the price is gachaManyPrice, both highlighted
            // with color tags.
            parents.gachaDescriptoin2.text = L10nuGUI.Format("<color=#ffd605>{0}</color> かい メダル <color=#ffd605>{1}</color> 枚", gachaUserData.gachaManyLastCount, gachaUserData.gachaManyPrice);
            parents.amountDescription.text = L10n.Get("メダル所持数");
            // GetMedal supplies the medal balance shown beside the price.
            parents.amount.text = GameData.userData.GetMedal().ToString();
        }
    }
}
