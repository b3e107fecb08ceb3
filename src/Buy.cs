/*
 * Fills a purchase dialog with the player's paid and free coin balances, localizes its labels, and
 * routes button clicks to the option, log or offer-wall screens. The option and log buttons open
 * their dialog under the PanelMenu object, then close this one.
 */
using UnityEngine;
using QuaveRio.Tapjoy;

public class Buy : DialogBase {
	private QuaveRio.Tapjoy.TapjoyOfferWall tapjoyOfferWall;

	protected override void Awake()
	{
		// The "#,0" format adds group separators, so 12345 shows as 12,345 in a culture that
		// groups with commas.
		transform.Find ("Coin/PurchaseAmount").GetComponent<UILabel> ().text = GameData.userData.GetInt (Api.Key.CoinPurchase).ToString ("#,0");
		transform.Find ("Coin/GiveAmount").GetComponent<UILabel> ().text = GameData.userData.GetInt (Api.Key.CoinGive).ToString ("#,0");

		GameObject FreeItemButton = transform.FindChild ("Button/freeItemGet").gameObject;
		FreeItemButton.SetActive (false);

		//L10N
		UILabel cLabel = transform.FindChild ("Coin/Purchase").GetComponent<UILabel> ();
		UILabel cLabel2 = transform.FindChild ("Coin/Give").GetComponent<UILabel> ();
		cLabel.text = L10n.Get ("有償：");
		cLabel2.text = L10n.Get ("無償：");

		// Added here in Awake so that OnClickFreeItemGet has an offer-wall instance to call.
		tapjoyOfferWall = gameObject.AddComponent<QuaveRio.Tapjoy.TapjoyOfferWall>();
	}
	
	public void OnClickOptionButton () {		//設定ボタン
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Option);
		
		GameObject tmpCanvas = GameObject.Find ("PanelMenu");
		DialogController.Open (tmpCanvas, "Option/Option", false);
		
		Close (gameObject);		//以前のダイアログを閉じる
	}
	
	public void OnClickLogButton () {			//ログボタン
		AudioPlayer.PlaySingleSE ("Select");
		
		GameObject tmpCanvas = GameObject.Find ("PanelMenu");
		DialogController.Open (tmpCanvas, "Option/Log", false);
		
		Close (gameObject);
		
	}

	public override void Close(GameObject go)
	{
		base.Close (go);
	}

	public void OnClickClose(){
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Close);
		base.Close (gameObject);
	}

	public void OnClickFreeItemGet()
	{
		tapjoyOfferWall.OfferWall(TapjoyManager.PlacementManu());
	}
}
