/*
 * Fills the coin confirm text for a draw paid with purchased coins. It uses only the third
 * description line and shows the purchased coin balance instead of the total.
 */
namespace Modal {
	using UnityEngine;

	[RequireComponent (typeof (ModalGachaConfirmCoin))]
	public class ModalGachaConfirmCoinPurchase: MonoBehaviour
	{
        ModalGachaConfirmCoin parents;

		void Awake()
        {
            parents = (ModalGachaConfirmCoin)GetComponent<ModalGachaConfirmCoin>();
		}

        public void SetView(GachaUserData gachaUserData)
        {
            // The two standard lines are hidden because this message fits in the multi-line third
            // text.
            parents.gachaDescriptoin1.gameObject.SetActive (false);
            parents.gachaDescriptoin2.gameObject.SetActive (false);
            parents.gachaDescriptoin3.gameObject.SetActive (true);
            // The placeholders take the title, a fixed count of 1 and gachaPurchasePrice in that
            // order.
            parents.gachaDescriptoin3.text = L10nuGUI.Format ("有償きんのたまを消費して\n{0}を回しますか？\n1にち{1}かい 有償きんのたま {2}こ\n<color=#ffd605>※有償きんのたまとは、購入したきんのたまのことです。</color>", gachaUserData.gachaTitle, 1, gachaUserData.gachaPurchasePrice);
            parents.amountDescription.text = L10n.Get ("有償きんのたま所持数");
            // GetCoinPurchase supplies the purchased coin balance shown here.
            parents.amount.text = GameData.userData.GetCoinPurchase ().ToString ();
        }
    }
}
