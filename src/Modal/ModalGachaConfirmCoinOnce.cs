/*
 * Fills the coin confirm texts for a single draw. It shows two description lines with a fixed
 * count of 1 and gachaPrice, and shows the player's coin total.
 */
namespace Modal {
	using UnityEngine;

	[RequireComponent (typeof (ModalGachaConfirmCoin))]
	public class ModalGachaConfirmCoinOnce : MonoBehaviour
	{
        private ModalGachaConfirmCoin parents;

		/// <summary>
		/// Caches the parent confirm component whose Text fields SetView fills.
		/// </summary>
		void Awake()
        {
            parents = (ModalGachaConfirmCoin)GetComponent<ModalGachaConfirmCoin>();
		}

        public void SetView(GachaUserData gachaUserData)
        {
            parents.gachaDescriptoin1.gameObject.SetActive (true);
            parents.gachaDescriptoin2.gameObject.SetActive (true);
            parents.gachaDescriptoin3.gameObject.SetActive (false);
            parents.gachaDescriptoin1.text = L10n.Format ("{0}を回しますか？", gachaUserData.gachaTitle);
            // The count is fixed at 1 and the price is the single-draw gachaPrice, each wrapped in
            // color tags.
            parents.gachaDescriptoin2.text = L10nuGUI.Format ("<color=#ffd605>{0}</color> かい きんのたま <color=#ffd605>{1}</color> こ", 1, gachaUserData.gachaPrice);
            parents.amountDescription.text = L10n.Get ("きんのたま所持数");
            parents.amount.text = GameData.userData.GetCoin ().ToString ();
        }
	}
}
