/*
 * Runs the gold shop dialog, which lists one purchase button per payment_coin master record and
 * links to the medal, bag and starter-set shops. Start lays out the buttons, fills each one's
 * name, price and bonus text and wires the click handlers. Update shows the shop-switch buttons on
 * the first frame and keeps the coin-bonus countdown current until the bonus ends. A purchase
 * click first asks the server for the purchase maintenance status and only then opens a confirm
 * dialog. isOnClick blocks further clicks and closing while that check runs. isMutated hides the
 * shop-switch buttons and moves opened dialogs onto the NGUIPanel layer.
 */
using UnityEngine;
using QuaveRio.Tapjoy;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゴールドショップ
/// </summary>
public class GoldShop : DialogBase
{
	/// <summary>
	/// ボタンを表示したかどうか
	/// </summary>
	public bool		isButtonView		= false;
	/// <summary>
	/// フリーアイテム獲得ボタンを表示したか
	/// </summary>
	public bool		freeItemGetButtonView = false;

	/// <summary>
	/// 変異メニューかどうか
	/// </summary>
	public bool		isMutated = false;

	/// <summary>
	/// ダイヤル閉じたときの呼び出す処理
	/// </summary>
	public ClickCloseEvent			clickCloseEvent;
	
	/// <summary>
	/// フリーアイテム獲得ボタンのGameObject
	/// </summary>
	private GameObject				freeItemGetButtonObj;

	/// <summary>
	/// コイン加算残り時間表示用ラベル
	/// </summary>
	private UILabel					uiRemaintime;

	/// <summary>
	/// コイン加算があるかどうか
	/// </summary>
	private bool					isCoinAddition		= false;

	/// <summary>
	/// クリック可能かどうか
	/// </summary>
	private bool					isOnClick;

	/// <summary>
	/// Tapjoyのオファーウォール
	/// </summary>
	private QuaveRio.Tapjoy.TapjoyOfferWall				tapjoyOfferWall;

	/// <summary>
	/// Hides the legal-notice icon and adds the offer-wall component that OnClickFreeItemGetButton
	/// uses later.
	/// </summary>
	protected override void Awake() {
		// 法律表示のアイコン非表示
		var regal = transform.FindChild("regal").gameObject;
		regal.SetActive(false);

		// Tapjoy
		tapjoyOfferWall = gameObject.AddComponent<QuaveRio.Tapjoy.TapjoyOfferWall>();
	}

	/// <summary>
	/// Shows the purchase maintenance overlay first, if purchase maintenance is on, before the
	/// buttons are set up.
	/// </summary>
	protected override void Start() {
		MaintePurchase();

		// スターターセットが無い場合はボタンを詰めて表示
		if (!GameData.userData.additionalStore.ContainsKey("isStarterSet") || !bool.Parse(GameData.userData.additionalStore["isStarterSet"].ToString()))
		{
			// Without the starter set, the other three shop buttons move into a single row and the
			// set button is hidden.
			transform.Find("goldButton").localPosition = new Vector3(-230f, 178f, 0f);
			transform.Find("medalButton").localPosition = new Vector3(0f, 178f, 0f);
			transform.Find("bagButton").localPosition = new Vector3(230f, 178f, 0f);
			transform.Find("setButton").gameObject.SetActive(false);
		}

		// The countdown label is kept only while the isCoinAddition flag is present and true.
		// Update then relies on uiRemaintime being set.
		if (!GameData.userData.additionalStore.ContainsKey("isCoinAddition") || !bool.Parse(GameData.userData.additionalStore["isCoinAddition"].ToString())){
			var obj = transform.FindChild("Remaintime").gameObject;
			obj.SetActive(false);
		}
		else{
			var obj = transform.FindChild("Remaintime/Label").gameObject;
			uiRemaintime = obj.GetComponent<UILabel>();
			isCoinAddition = true;
		}
		
		PaymentCoin record;
		// Each master record's id picks its button by name, so the record with id 3 fills
		// button3/label, button3/description and button3/price.
		foreach (Dictionary<string, string> obj in GameData.masterData.GetList("payment_coin"))
		{
			record = (PaymentCoin)obj;

			var wineNameLabel = transform.FindChild(string.Format("button{0}/label", record.id)).gameObject.GetComponent<UILabel>();
			var wineDescLabel = transform.FindChild(string.Format("button{0}/description", record.id)).gameObject.GetComponent<UILabel>();
			var winePriceLabel = transform.FindChild(string.Format("button{0}/price", record.id)).gameObject.GetComponent<UILabel>();

			wineNameLabel.text = record.name;
			wineDescLabel.text = string.Empty;
			winePriceLabel.text = record.price;

			if(!isCoinAddition){
				transform.FindChild(string.Format("button{0}/addition", record.id)).gameObject.SetActive(false);
			}
			else{
				var state = false;
				// Looks for a bonus entry whose payment_coin_id equals this record's id. If one is
				// found, its amount becomes the description: an amount of 10 is passed to
				// L10n.Format as "(+{0}こ)", giving "(+10こ)" before localisation.
				List<object> listObj = GameData.userData.additionalStore["CoinAdditionAmount"] as List<object>;
				foreach (Dictionary<string, object> rec in listObj)
				{
					if(int.Parse(rec["payment_coin_id"].ToString()) == record.id){
						state = true;
						wineDescLabel.text = L10n.Format("(+{0}こ)", rec["amount"].ToString());
					}
				}

				// Records without a matching bonus entry have their bonus badge hidden.
				if(!state){
					transform.FindChild(string.Format("button{0}/addition", record.id)).gameObject.SetActive(false);
				}
			}
		}
			
		// フリーアイテムボタン
		freeItemGetButtonObj = transform.FindChild("freeItemGet").gameObject;
		// Sets freeItemGetButtonView only when Tapjoy is on, the button exists and the shop is not
		// in mutated mode. The button itself is left inactive either way.
		if (GameData.adData.tapjoy && freeItemGetButtonObj && !isMutated) 
		{
			freeItemGetButtonView = true;
			freeItemGetButtonObj.SetActive(false);
		}
		freeItemGetButtonObj.SetActive(false);

		GameObject bg = transform.FindChild("BG/Button").gameObject;

		// A click on the background closes the shop through the overridden Close, so the isOnClick
		// guard applies.
		UIEventListener.Get(bg).onClick = Close;
		
		GameObject button1 = transform.FindChild("button1").gameObject;
		GameObject button2 = transform.FindChild("button2").gameObject;
		GameObject button3 = transform.FindChild("button3").gameObject;
		GameObject button4 = transform.FindChild("button4").gameObject;
		GameObject button5 = transform.FindChild("button5").gameObject;
		
		UIEventListener.Get(button1).onClick = OnClickButton1;
		UIEventListener.Get(button2).onClick = OnClickButton2;
		UIEventListener.Get(button3).onClick = OnClickButton3;
		UIEventListener.Get(button4).onClick = OnClickButton4;
		UIEventListener.Get(button5).onClick = OnClickButton5;

		// Clicks are accepted only from here on; Close and the purchase checks ignore input until
		// then.
		isOnClick = true;
	}


	// ボタンの表示
	private void SetViewButton() {
		var goldButton = transform.FindChild("goldButton").gameObject;
		var medalButton = transform.FindChild("medalButton").gameObject;
		var bagButton = transform.FindChild("bagButton").gameObject;
		var setButton = transform.FindChild("setButton").gameObject;
		
		// Mutated mode hides all four shop-switch buttons. Otherwise the gold, medal and bag
		// buttons are shown, and the set button only when the starter-set flag is true.
		if (isMutated) {
			goldButton.SetActive(false);
			medalButton.SetActive(false);
			bagButton.SetActive(false);
			setButton.SetActive(false);
		} else {
			goldButton.SetActive(true);
			medalButton.SetActive(true);
			bagButton.SetActive(true);
			if (GameData.userData.additionalStore.ContainsKey("isStarterSet") && bool.Parse(GameData.userData.additionalStore["isStarterSet"].ToString())) {
				setButton.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// isButtonView makes SetViewButton run only once, on the first frame after it was false.
	/// </summary>
	protected override void Update() {
		//ボタンを表示
		if (!isButtonView) {
			isButtonView = true;
			
			SetViewButton();
		}

		//コイン加算の表示をリセット
		if(isCoinAddition){
			// Once the coin-bonus flag is gone or false, every button's bonus text and badge are
			// cleared. isCoinAddition is then set false, so this reset runs once and the countdown
			// stops.
			if (!GameData.userData.additionalStore.ContainsKey("isCoinAddition") || !bool.Parse(GameData.userData.additionalStore["isCoinAddition"].ToString())){
				var obj = transform.FindChild("Remaintime").gameObject;
				obj.SetActive(false);
				
				foreach (Dictionary<string, string> datapack in GameData.masterData.GetList("payment_coin"))
				{
					PaymentCoin record = (PaymentCoin)datapack;
					
					var wineDescLabel = transform.FindChild(string.Format("button{0}/description", record.id)).gameObject.GetComponent<UILabel>();
					wineDescLabel.text = String.Empty;
					
					transform.FindChild(string.Format("button{0}/addition", record.id)).gameObject.SetActive(false);
				}
				
				isCoinAddition = false;
			} else {
				// While the bonus lasts, the label is refreshed every frame from the
				// CoinAdditionLimit timestamp.
				uiRemaintime.text = Util.LastTimestampText(int.Parse(GameData.userData.additionalStore["CoinAdditionLimit"].ToString()));
			}
		}
	}
	
	private void OnDestroy(){
	}
	
	public override void Close(GameObject go)
	{
		// Ignored while a purchase check is running or before Start has finished.
		if (!isOnClick) { return; }
		
		// 閉じる時のイベント呼び出し.
		if (clickCloseEvent != null) {
			clickCloseEvent();
		}
		
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		
		base.Close(go);
	}

	/// <summary>
	/// 各ボタン（1）クリック時の挙動
	/// </summary>
	/// <param name="go">クリックされたGameObject</param>
	public void OnClickButton1(GameObject go)
	{
		// Each button number is passed on as the payment_coin id that PurchaseStatusCheck looks
		// up.
		OpenConfirm(1);
	}

	/// <summary>
	/// 各ボタン（2）クリック時の挙動
	/// </summary>
	/// <param name="go">クリックされたGameObject</param>
	public void OnClickButton2(GameObject go)
	{
		OpenConfirm(2);
	}

	/// <summary>
	/// 各ボタン（3）クリック時の挙動
	/// </summary>
	/// <param name="go">クリックされたGameObject</param>
	public void OnClickButton3(GameObject go)
	{
		OpenConfirm(3);
	}

	/// <summary>
	/// 各ボタン（4）クリック時の挙動
	/// </summary>
	/// <param name="go">クリックされたGameObject</param>
	public void OnClickButton4(GameObject go)
	{
		OpenConfirm(4);
	}

	/// <summary>
	/// 各ボタン（5）クリック時の挙動
	/// </summary>
	/// <param name="go">クリックされたGameObject</param>
	public void OnClickButton5(GameObject go)
	{
		OpenConfirm(5);
	}

	public void OnClickButton6()
	{

	}

	public void OnClickButton7()
	{

	}
	
	/// <summary>
	/// TapjoyのオファーウォールをTapjoyOfferWall.OfferWallで表示する
	/// </summary>
	public void OnClickFreeItemGetButton() {
		// Opens the offer wall through the component added in Awake.
		tapjoyOfferWall.OfferWall(TapjoyManager.PlacementManu());
	}

	/// <summary>
	/// Finds the object that the next shop dialog is opened under. Outside mutated mode it tries
	/// PanelMenu and then LoginPanel. If neither is found, this shop closes itself and null is
	/// returned.
	/// </summary>
	private GameObject GetModalParent() {
		if (isMutated) {
			return GameObject.Find("MutateMode");
		}
		
		var modalParent = GameObject.Find("PanelMenu");
		
		if (modalParent == null) {
			modalParent = GameObject.Find("LoginPanel");
		}

		if (modalParent == null) {
			Close(gameObject);
		}

		return modalParent;
	}

	/// <summary>
	/// メダルボタンクリック時の挙動
	/// </summary>
	public void OnClickMedalButton() {
		if (!isOnClick) { return; }
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Medal);

		GameObject modalParent = GetModalParent();
		DialogController.Open(modalParent, "Medal/MedalShop", false);
		// Calls base.Close directly, so switching shops skips clickCloseEvent and the close voice.
		base.Close(gameObject);
	}

	/// <summary>
	/// バッグボタンクリック時の挙動
	/// </summary>
	public void OnClickBagButton() {
		if (!isOnClick) { return; }
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Bag);

		GameObject modalParent = GetModalParent();
		DialogController.Open(modalParent, "Bag/BagShop", false);
		base.Close(gameObject);
	}

	/// <summary>
	/// スターターセットボタンクリック時の挙動
	/// </summary>
	public void OnClickSetButton() {
		if (!isOnClick) { return; }

		// The starter-set flag is checked again here, so a click does nothing unless the flag is
		// true.
		if (GameData.userData.additionalStore.ContainsKey("isStarterSet") && bool.Parse(GameData.userData.additionalStore["isStarterSet"].ToString())) {
			GameObject modalParent = GetModalParent();
			DialogController.Open(modalParent, "Set/SetShop", false);
			base.Close(gameObject);
		}
	}

	/// <summary>
	/// 購入確認を開く
	/// </summary>
	private void OpenConfirm(int num) {
		StartCoroutine(PurchaseStatusCheck(num));
	}

	/// <summary>
	/// 購入メンテナンス状態を確認してから購入確認を開く
	/// </summary>
	private IEnumerator PurchaseStatusCheck(int num) {
		// Clearing isOnClick before the request blocks other purchase buttons, shop switching and
		// Close until the check ends.
		if (!isOnClick) yield break;
		isOnClick = false;
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Asks for maintenance pattern 1. An empty message in the reply means purchases are
		// allowed.
		data["pattern"] = 1.ToString();
		
		RequestController req = RequestController.Create(Api.RequestApi.MaintenanceStatus, data);
		req.errorDialogParent = this.gameObject;
		// Automatic error dialogs are turned off so this code can open one itself and then restore
		// isOnClick. Without that restore, clicks would stay blocked after a failed request.
		req.openErrorDialogHttp = false;
		req.openErrorDialogApi = false;
		
		yield return StartCoroutine(req.SendRequest());
		
		if (req.error) {
			req.OpenErrorDailog();
			isOnClick = true;
			yield break;
		}
		
		string mainteMessage = req.apiResult["message"].ToString();
		
		yield return null;
		GameObject openDialog = null;
		if (String.IsNullOrEmpty(mainteMessage)) {
			foreach (Dictionary<string, string> data2 in GameData.masterData.GetList("payment_coin"))
			{
				PaymentCoin record = (PaymentCoin)data2;
				// Only the record whose id equals the button number opens GoldBuyConfirm. If no
				// record matches, openDialog stays null and no layer change follows.
				if (record.id == num)
				{
					openDialog = DialogController.Open(gameObject, "Gold/GoldBuyConfirm", false);
					GoldBuyConfirm dialog = openDialog.transform.Find(DialogBase.childName).GetComponent<GoldBuyConfirm>();
					dialog.recordId = record.id;
					dialog.isMutated = isMutated;
					dialog.Display();
					break;
				}
			}

		} else {
			// A non-empty message means purchases are under maintenance. The message is shown,
			// stored in GameData, and MaintePurchase is run again to show the overlay.
			openDialog = DialogController.Open(gameObject, "Common", false);
			openDialog.transform.FindChild(DialogBase.childName).GetComponent<DialogCommon>().Display(mainteMessage);
			GameData.mainteMessagePurchase = mainteMessage;
			MaintePurchase();			
		}
		
		yield return null;
		
		// Mutated mode needs the new dialog on the NGUIPanel layer. This is done one frame after
		// opening it.
		if (isMutated && openDialog != null) {
			Util.ChangeLayersRecursively(openDialog.transform, "NGUIPanel");
		}
		
		yield return null;
		// Clicks are re-enabled only after another frame and 0.1 seconds, which keeps a quick
		// second tap from reaching the dialog that just opened.
		yield return new WaitForSeconds(0.1f);
		isOnClick = true;
	}

	/// <summary>
	/// 法律表示クリック時の挙動
	/// </summary>
	public void regal()
	{
		AudioPlayer.PlaySingleSE("Select");
		// Opens the legal-notice dialog under this shop, moving it to the NGUIPanel layer in
		// mutated mode.
		GameObject result = DialogController.Open(gameObject, "Houritu", false);
		if (isMutated) {
			Util.ChangeLayersRecursively(result.transform, "NGUIPanel");
		}
	}

	/// <summary>
	/// 購入メンテナンス中の表示
	/// </summary>
	void MaintePurchase() {
		// Only turns the overlay and its label on. Nothing in this method turns them off.
		if (GameData.IsMaintenance(GameData.MaintePattern.Purchase)) {
			var objClose = transform.FindChild("BG/InnerOn").gameObject;
			var objLabel = transform.FindChild("BG/InnerOnLabel").gameObject;
			
			objLabel.GetComponent<UILabel>().text = GameData.MainteMessase(GameData.MaintePattern.Purchase);

			objClose.SetActive(true);
			objLabel.SetActive(true);
		}
	}
}
