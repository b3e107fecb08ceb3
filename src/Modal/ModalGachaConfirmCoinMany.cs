/*
 * Fills the coin confirm texts for a multi-draw. It shows the first two description lines, hides
 * the third, and shows the remaining count, the multi-draw price and the player's coin total.
 */
namespace Modal {
    using UnityEngine;

    /// <summary>
    /// This attribute keeps a ModalGachaConfirmCoin on the object, which Awake reads.
    /// </summary>
    [RequireComponent (typeof (ModalGachaConfirmCoin))]
    public class ModalGachaConfirmCoinMany : MonoBehaviour
    {
        private ModalGachaConfirmCoin parents;

        void Awake()
        {
            // The parent's public Text fields are the only views this helper writes to.
            parents = (ModalGachaConfirmCoin)GetComponent<ModalGachaConfirmCoin>();
        }

        public void SetView(GachaUserData gachaUserData)
        {
            parents.gachaDescriptoin1.gameObject.SetActive (true);
            parents.gachaDescriptoin2.gameObject.SetActive (true);
            parents.gachaDescriptoin3.gameObject.SetActive (false);
            parents.gachaDescriptoin1.text = L10n.Format("{0}を回しますか？", gachaUserData.gachaTitle);
            // The count comes from gachaManyLastCount, and the color tags highlight the two
            // numbers.
            parents.gachaDescriptoin2.text = L10nuGUI.Format("<color=#ffd605>{0}</color> かい きんのたま <color=#ffd605>{1}</color> こ", gachaUserData.gachaManyLastCount, gachaUserData.gachaManyPrice);
            parents.amountDescription.text = L10n.Get("きんのたま所持数");
            parents.amount.text = GameData.userData.GetCoin().ToString();
        }
    }
}
