/*
 * Gacha dialog for the bargain store. Start prepares the web view and a gauge instance, then runs
 * the BargainCondition coroutine. That coroutine requests the condition API, stores the result in
 * BargainStatus and calls Draw, which validates the bargain, publishes its id, wires the buttons
 * and starts the countdown label. isExec acts as a busy flag checked by Update and every click
 * handler. When the bargain turns disabled, ValidateBargain closes child dialogs and either shows
 * the time-over dialog or schedules another reload, with refreshCnt bounding the retries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BargainTop : GachaDialog
{
	/// <summary>
	/// Once more than this many counted reloads still find the bargain disabled, ValidateBargain
	/// closes this dialog.
	/// </summary>
	private int REFRESH_ERROR_LIMIT = 3;

	public GameObject tentionGagePrefab;
	public Vector3 postionTentionGage = new Vector3 (150.0f, -100.0f, 1.0f);

	private bool isExec = false;
	private bool isRefresh = false;
	private bool isLabelLastTime = false;

	// 無限ループ防止.
	private int refreshCnt = 0;

	private WebViewSettingController webViewController;

	private BargainStatus bargainStatus;
	private BargainSetting bargainSetting;
	private UILabel LabelRemainTime;

	private BargainTentionGage bargainTentionGage;

	/// <summary>
	/// Id the web view was last loaded for; -1 forces the first load.
	/// </summary>
	private int bargain_id_now = -1;

	protected override void Awake() {
		UILabel labelIn = transform.FindChild("BG/CloseStore/Label").GetComponent<UILabel>();
		labelIn.text = L10n.Get("本日のバーゲンは終了しました。\nまた明日きてね！");
	}

	protected override void Start()
	{
		var webView = transform.FindChild("BG/WebView").gameObject;
		webViewController = webView.GetComponent<WebViewSettingController>();
		webViewController.Draw();
		webViewController.HideView();

		GameObject tentionGage = Instantiate<GameObject>(tentionGagePrefab);
		// The gauge is parented under BG with its local transform reset, so postionTentionGage
		// places it exactly.
		tentionGage.transform.parent = transform.FindChild("BG").gameObject.transform;
		tentionGage.transform.localPosition = postionTentionGage;
		tentionGage.transform.localRotation = Quaternion.identity;
		tentionGage.transform.localScale = new Vector3(1f,1f,1f);

		bargainTentionGage = tentionGage.GetComponent<BargainTentionGage>();

		RefreshBargainCondition();
	}

	protected override void Update() {
		if (isExec) return;

		if (isRefresh) {
			// Reloads triggered by Refresh run with a count of at least 1, so a still-disabled
			// bargain makes ValidateBargain reload again instead of reopening the time-over
			// dialog.
			refreshCnt++;
			RefreshBargainCondition();
			isRefresh = false;
		}

		if (isLabelLastTime) {
			var lastTime = bargainSetting.LastDatetime();
			// An empty string means the time is up. The label then shows a localized notice, stops
			// updating and resets the counter, so ValidateBargain shows the time-over dialog.
			if (lastTime != string.Empty)
			{
				LabelRemainTime.text = lastTime;
			}
			else
			{
				LabelRemainTime.text = L10n.Get("開店準備中");
				isLabelLastTime = false;
				refreshCnt = 0;
				ValidateBargain();
			}
		}
	}

	/// <summary>
	/// Reads the status again. If validation fails, only the close button has been wired.
	/// </summary>
	private void Draw() {
		var ButtonClose = transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(ButtonClose).onClick = Close;

		bargainStatus = new BargainStatus();
		bargainSetting = bargainStatus.GetBargainSetting();

		if (ValidateBargain() == false)
		{
			return;
		}

		// このバーゲンのrefreshが有効か判定する用
		GameData.userData.additionalStore["bargain_id"] = bargainSetting.bargain_id;

		var ButtonBargainHowto = transform.FindChild("BG/BtnHowTo").gameObject;
		var ButtonBargainList = transform.FindChild("BG/BtnList").gameObject;
		UIEventListener.Get(ButtonBargainHowto).onClick = OnClickBargainHowTo;
		UIEventListener.Get(ButtonBargainList).onClick = OnClickBargainList;

		// ガチャボタン
		ViewButtonBargainNormal(bargainStatus.GetGachaSilver());
		ViewButtonBargainPremium(bargainStatus.GetGachaGold());

		LabelRemainTime = transform.FindChild("BG/Remaintime/Label").GetComponent<UILabel>();
		isLabelLastTime = true;

		isExec = false;

		bargainTentionGage.Draw();

		ViewMainViewer();
	}

	// バーゲンステータス確認
	private bool ValidateBargain()
	{
		webViewController.HideView();

		if (bargainStatus.IsBargainEnable())
		{
			return true;
		}

		if (refreshCnt>REFRESH_ERROR_LIMIT){
			Close(gameObject);
		}

		// GetComponentsInChildren also returns components on this object itself, which is why the
		// one from GetComponent is skipped. Exceptions thrown while closing a child are swallowed.
		var dialogCh = gameObject.transform.GetComponentsInChildren<DialogBase>();
		var dialogM =  gameObject.GetComponent<DialogBase>();

		// 自分以外を閉じる
		if (dialogCh.Length > 0)
		{
			foreach (var dialog in dialogCh)
			{
				if (dialog==dialogM)
				{
					continue;
				}

				try
				{
					dialog.CloseAllWindow();
				}
				catch
				{
				}
			}
		}

		if (refreshCnt>0){
			Refresh();
		}else{
			// 商品切れダイアログ表示
			var dialog = DialogController.Open(gameObject, "Bargain/BargainTimeOver");
			var timeOver=((BargainTimeOver)dialog.transform.FindChild(DialogBase.childName).GetComponent<BargainTimeOver>());
			timeOver.bargainRefresh = new BargainRefresh(Refresh);
			timeOver.Draw();
		}

		return false;
	}

	/// <summary>
	/// Shows the web view only while the store is open, and rebuilds its URL only when the bargain
	/// id changes. The how-to and list dialogs receive this method as their callback.
	/// </summary>
	private void ViewMainViewer()
	{
		if (isOpenStore())
		{
			// バーゲンIDが変わった時だけWebViewを再生成する
			if (bargain_id_now != bargainSetting.bargain_id)
			{
				bargain_id_now = bargainSetting.bargain_id;

				webViewController.HideView();
				webViewController.url = "webview/bargain/top?id=" + bargain_id_now;
				webViewController.Show();
			}

			webViewController.OpenView();
		}
	}

	public void Reload() {
		Draw();
	}

	/// <summary>
	/// Deferred so that Update performs the reload on a later frame and counts it.
	/// </summary>
	private void Refresh() {
		isRefresh = true;
	}

	private void preOpenDialog() {
		if (webViewController != null) {
			webViewController.HideView();
		}
	}
	
	// 開店中
	private bool isOpenStore()
	{
		var obj = transform.FindChild("BG/CloseStore").gameObject;
		var sprite= transform.FindChild("BG/Chara").GetComponent<UISprite>();

		obj.SetActive(false);
		sprite.spriteName = "bargain_cha1";

		if (bargainStatus.isOpenStore())
		{
			return true;
		}else{
			
		sprite.spriteName = "bargain_cha3";
		}

		obj.SetActive(true);

		return false;
	}

	// 通常ガチャ
	private void ViewButtonBargainNormal(GachaMaster gachaMaster)
	{
		if (gachaMaster == null) {
			return;
		}

		var obj  = transform.FindChild("BG/BtnNormal").gameObject;
		var objOn  = obj.transform.FindChild("On").gameObject;
		var objOff = obj.transform.FindChild("Off").gameObject;
		var objActive = objOn;

		objOn.SetActive(false);
		objOff.SetActive(false);

		// An affordable gacha shows its price. Otherwise the remaining points are shown (price 300
		// with 120 held shows 180). The off button stays clickable only while isOpenGacha holds;
		// otherwise its listener component is destroyed.
		if (bargainStatus.isUserGachaExec(gachaMaster))
		{
			var labelPoint = objOn.transform.FindChild("LabelPoint").GetComponent<UILabel>();
			labelPoint.text = L10n.Format("{0}pt", gachaMaster.price);

			var uie = UIEventListener.Get(objOn);
			uie.onClick = OnClickGachaNormal;
		}
		else
		{
			var labelPoint = objOff.transform.FindChild("LabelPoint").GetComponent<UILabel>();
			labelPoint.text = L10n.Format("あと{0}pt", gachaMaster.price - bargainStatus.GetUserBargainPoint());
			objActive = objOff;

			if (bargainStatus.isOpenGacha(gachaMaster))
			{
				UIEventListener.Get(objOff).onClick = OnClickGachaNormal;
			}
			else
			{
				UnityEngine.Object.Destroy(objOff.GetComponent<UIEventListener>());
			}
		}

		objActive.SetActive(true);
		obj.SetActive(true);
	}

	// プレミアムガチャ
	private void ViewButtonBargainPremium(GachaMaster gachaMaster)
	{
		if (gachaMaster == null) {
			return;
		}

		var obj  = transform.FindChild("BG/BtnPremium").gameObject;
		var objOn  = obj.transform.FindChild("On").gameObject;
		var objOff = obj.transform.FindChild("Off").gameObject;
		var objActive = objOn;

		objOn.SetActive(false);
		objOff.SetActive(false);

		if (bargainStatus.isUserGachaExec(gachaMaster))
		{
			var labelPoint = objOn.transform.FindChild("LabelPoint").GetComponent<UILabel>();
			labelPoint.text = L10n.Format("{0}pt", gachaMaster.price);

			var uie = UIEventListener.Get(objOn);
			uie.onClick = OnClickGachaPremium;
		}
		else
		{
			var labelPoint = objOff.transform.FindChild("LabelPoint").GetComponent<UILabel>();
			labelPoint.text = L10n.Format("あと{0}pt", gachaMaster.price - bargainStatus.GetUserBargainPoint());
			objActive = objOff;

			if (bargainStatus.isOpenGacha(gachaMaster))
			{
				UIEventListener.Get(objOff).onClick = OnClickGachaPremium;
			}
			else
			{
				UnityEngine.Object.Destroy(objOff.GetComponent<UIEventListener>());
			}
		}

		// プレミアムチケット表示
		bool isPremiumGacha = false;
		List <Dictionary<string, string>> gachaBoxList = gachaMaster.GetListGachaBoxPrize();
		foreach(GachaBoxPrize gachaBox in gachaBoxList){

			if(gachaBox.kind != 5){
				isPremiumGacha = false;
				break;
			}
			else{
				if(gachaBox.rare != 4){
					isPremiumGacha = false;
					break;
				}
				else{
					isPremiumGacha = true;
				}
			}

		}

		UISprite objOnSprite  = objOn.GetComponent<UISprite>();
		UISprite objOffSprite = objOff.GetComponent<UISprite>();
		if (isPremiumGacha) {
			objOnSprite.spriteName = "pre2_on_jp";
			objOffSprite.spriteName = "pre2_off_jp";
		}
		else {
			objOnSprite.spriteName = "pre_on_jp";
			objOffSprite.spriteName = "pre_off_jp";
		}


		objActive.SetActive(true);
		obj.SetActive(true);
	}

	// 通常ガチャ
	public void OnClickGachaNormal(GameObject go)
	{
		// The flag is cleared before returning, so it mainly blocks taps while BargainCondition's
		// request is in flight.
		if (isExec) return;
		isExec = true;

		if (ValidateBargain())
		{
			preOpenDialog ();
			OpenDialogGachaConfirm(gameObject, bargainStatus.GetGachaSilver(), 1);
		}
		isExec = false;
	}

	// プレミアムガチャ
	public void OnClickGachaPremium(GameObject go)
	{
		if (isExec) return;
		isExec = true;

		if (ValidateBargain())
		{
			preOpenDialog ();
			OpenDialogGachaConfirm(gameObject, bargainStatus.GetGachaGold(), 1);
		}
		isExec = false;
	}

	// ほしいものについて
	public void OnClickBargainHowTo(GameObject go)
	{
		if (isExec) return;
		isExec = true;

		if (ValidateBargain())
		{
			preOpenDialog ();
			var dialog = DialogController.Open(gameObject, "Bargain/BargainHowTo");
			var howto=((BargainHowTo)dialog.transform.FindChild(DialogBase.childName).GetComponent<BargainHowTo>());
			// Handed ViewMainViewer so the dialog can restore the web view that preOpenDialog hid.
			howto.bargainRefresh = new BargainRefresh(ViewMainViewer);
			AudioPlayer.PlaySE("Select");
			howto.Draw();

		}

		isExec = false;
	}

	// ほしいもの一覧（詳細）
	public void OnClickBargainList(GameObject go)
	{
		if (isExec) return;
		isExec = true;

		if (ValidateBargain())
		{
			preOpenDialog ();
			var dialog = DialogController.Open(gameObject, "Bargain/BargainList");
			var list=((BargainList)dialog.transform.FindChild(DialogBase.childName).GetComponent<BargainList>());
			list.bargainRefresh = new BargainRefresh(ViewMainViewer);
			AudioPlayer.PlaySE("Select");
			list.Draw();
		}

		isExec = false;
	}

	/// <summary>
	/// Opens the main gacha dialog under PanelMenu, then uses base.Close, which skips this class's
	/// close voice.
	/// </summary>
	public void CloseAndGacha()
	{
		var PanelMenu = GameObject.Find("PanelMenu").gameObject;
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.GachaCall);
		DialogController.Open(PanelMenu, "Gacha/Gacha");
		base.Close(gameObject);
	}

	private void RefreshBargainCondition()
	{
		StartCoroutine("BargainCondition");
	}

	/// <summary>
	/// A request error sends the player to the Title scene.
	/// </summary>
	private IEnumerator BargainCondition()
	{
		if (isExec) yield break;
		isExec = true;

		var request = RequestController.Create(Api.RequestApi.BargainCondition2);
		request.errorDialogParent = gameObject;
		yield return StartCoroutine(request.SendRequest());

		if (request.error)
		{
			SceneLoader.LoadLevel("Title");
			yield break;
		}

		BargainStatus.UpdateBargainStatusFromApiResult(request.apiResult);
		Draw();

		isExec = false;
	}

	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}

	/// <summary>
	/// Returns the first enabled master row of the given gacha_type, or null when none is enabled.
	/// </summary>
	private GachaMaster FindGachaMaster(string gachaType)
	{
		List<Dictionary<string, string>> gachaList = GameData.masterData.GetList("gacha_master");
		List<Dictionary<string, string>> gachaListFilter = gachaList.FindAll (delegate(Dictionary<string, string> d) {
			return (d["gacha_type"] == gachaType);
		});
		
		foreach(GachaMaster gachaMaster in gachaListFilter)
		{
			if (gachaMaster.isEnable()) {
				return gachaMaster;
			}
		}
		return null;
	}
}
