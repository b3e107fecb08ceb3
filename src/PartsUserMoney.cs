/*
 * Shows the gold and medal totals from the user data and opens the gold shop from its button.
 * Refresh caps gold at 9999999 and medals at 99999999 so the labels stay within those digit
 * counts.
 */
using UnityEngine;

public class PartsUserMoney : MonoBehaviour
{
	public GameObject parentObj = null;
	public IsModalOpen isModalOpen = null;

	private bool	isInitialize	= false;
	private UILabel labelGold		= null;
	private UILabel labelMedal		= null;

	private void Initialize ()
	{
		if (isInitialize) {
			return;
		}

		labelGold = transform.FindChild ("LabelGold").GetComponent <UILabel>();
		labelMedal = transform.FindChild ("LabelMedal").GetComponent <UILabel>();

		GameObject buttonPay = transform.FindChild("ButtonPay").gameObject;
		// The click handler is bound once, since Initialize returns early after the first call.
		UIEventListener.Get(buttonPay).onClick = OnClickGoldShop;

		isInitialize = true;
	}

	/// <summary>
	/// 所持金額を更新
	/// </summary>
	public void Refresh ()
	{
		Initialize ();

		labelGold.text = Mathf.Min (GameData.userData.GetInt (Api.Key.CoinSum), 9999999).ToString ();
		labelMedal.text = Mathf.Min (GameData.userData.GetInt (Api.Key.Medal), 99999999).ToString ();
	}

	/// <summary>
	/// ゴールドボタンを押した
	/// </summary>
	public void OnClickGoldShop (GameObject go)
	{
		// If the optional gate delegate returns false, the shop is not opened.
		if (isModalOpen != null && !isModalOpen ()) {
			return;
		}
		AudioUtil.RandomPlayVoice (AudioUtil.Words.GoldBall);
		DialogController.Open (parentObj, "Gold/GoldShop");
	}
}
