/*
 * Runs new-user registration. It clears any stored player id and auth code, and sends players
 * without a language setting to LanguageSelect. It then requests the terms text and shows it.
 * Agree appears only after ScrollViewController flags that the terms were scrolled to the end. The
 * trimmed name is checked by an NgWord request and, if accepted, handed with the terms version to
 * the UserRegistConfirm dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Kuchen;

public class UserRegistController : MonoBehaviour
{
	public GameObject panelMain, Kiyaku, Regist;
	private GameObject Agree, nonAgree, ngWordAlert;
	private bool isRegist, isInitialize, isAgree;
	private string terms;
	private int termsVersion;

	void Awake ()
	{
		// The flag is static, so it is reset to avoid carrying over from an earlier visit.
		ScrollViewController.scrollEnd = false;

		if (GamePlayerPrefs.KeyExists (GamePlayerPrefs.PlayerId)) {
			GamePlayerPrefs.Delete( GamePlayerPrefs.PlayerId );
		}
		if (GamePlayerPrefs.KeyExists (GamePlayerPrefs.CheckAuthCode)) {
			GamePlayerPrefs.Delete( GamePlayerPrefs.CheckAuthCode );
		}

		gameObject.AddComponent<UserRegistAtlasSettings>();

		StartCoroutine ("LanguageSelectCheck");
	}

	IEnumerator LanguageSelectCheck ()
	{
		// Waits while a scene change is under way: LoadLevel is ignored until it ends.
		while (SceneLoader.isLoading) yield return null;
		
		//未設定の場合は言語設定へ
		if (!GamePlayerPrefs.KeyExists (GamePlayerPrefs.Language)) {
			SceneLoader.LoadLevel ("LanguageSelect", false);
			yield break;
		}

		// Subscribes one frame before the request is published, so the response reaches
		// ApiResponse.
		this.Subscribe<Dictionary<string, object>> ("Respose.Terms", ApiResponse);
		yield return null;
		this.Publish ("Request.Terms");
	}

	void ApiResponse (Dictionary<string, object> param)
	{
		// Both keys must be present; a missing key makes the dictionary indexer throw before
		// Initialize runs.
		termsVersion	= param ["terms_version"].ToInt();
		terms			= param ["terms"].ToString ();
		
		Initialize ();
	}

	void Initialize ()
	{
		Regist.SetActive (false);

		UILabel label0 = Kiyaku.transform.FindChild ("BG/2D Sprite/ScrollView/LabelTitle").GetComponent<UILabel> ();
		UILabel label1 = Kiyaku.transform.FindChild ("BG/2D Sprite/ScrollView/LabelBody").GetComponent<UILabel> ();
		label0.text = L10n.Get ("利用規約");
		label1.text = terms;
		//改行
		label1.text = ExternalTools.HyphenationJpn.HyphenationJpn_NGUI.m_ConvWrapText(label1, label1.text);
		
		UILabel label2 = Regist.transform.FindChild ("BG/2D Sprite/InputName/Label").GetComponent<UILabel> ();
		UILabel label3 = Regist.transform.FindChild ("BG/Label").GetComponent<UILabel> ();
		label2.text = L10n.Get ("全角最大１０文字まで");
		label3.text = L10n.Get ("※なまえはあとからでも変えられるゾ");

		AudioPlayer.muteBGM		= (0 == GameData.soundSetting);
		AudioPlayer.muteSE		= (0 == GameData.seSetting);
		AudioPlayer.muteVOICE	= (0 == GameData.voiceSetting);

		AudioPlayer.PlayBGM("Menu");

		var obj = GameObject.Find ("UI Root/Camera/Anchor/PanelMain/Sprite").gameObject;
		obj.SetActive (false);
		// The sprite stays visible only when GameData.ralbenorId is empty.
		if (GameData.ralbenorId == string.Empty) {
			obj.SetActive (true);
		}

		panelMain.SetActive (true);
		Kiyaku.SetActive (true);

		// Stretches the label collider to at least the scroll view's clip height, and turns off
		// auto-resize so it keeps that size. For example, a clip height of 400 and a collider
		// height of 250 give a 400-tall collider centred at y = -200.
		UIWidget widget = label1.GetComponent<UIWidget> ();
		widget.ResizeCollider ();
		widget.autoResizeBoxCollider = false;
		BoxCollider col = label1.GetComponent<BoxCollider> ();
		Vector4 baseClip = Kiyaku.transform.FindChild ("BG/2D Sprite/ScrollView").GetComponent<UIPanel> ().baseClipRegion;
		if (baseClip.w > col.size.y) {
			col.center = new Vector3 (col.center.x, baseClip.w / 2 * -1, col.center.z);
			col.size = new Vector3 (col.size.x, baseClip.w, col.size.z);
		}

		Agree = Kiyaku.transform.FindChild ("BG/ButtonAgree").gameObject;
		nonAgree = Kiyaku.transform.FindChild ("BG/ButtonNonAgree").gameObject;
		// Agree stays hidden until Update sees the scroll-end flag.
		Agree.SetActive (false);
		nonAgree.SetActive (true);
		isInitialize = true;
	}

	void Update ()
	{
		// Checks stop once Agree has been shown.
		if (isAgree)
			return;
		if (!isInitialize)
			return;
		if (ScrollViewController.scrollEnd) {
			nonAgree.SetActive (false);
			Agree.SetActive (true);
			isAgree = true;
		}
	}

	public void OnClickAgree ()
	{
		Kiyaku.SetActive (false);
		Regist.SetActive (true);

		AudioPlayer.PlaySingleSE ("Select");
				
		// The alert is looked up once and kept. GameObject.Find only returns active objects, so
		// the lookup succeeds only while the alert is still active.
		if (!ngWordAlert)
			ngWordAlert = GameObject.Find ("NgWordAlert");
		
		if (ngWordAlert) {
			ngWordAlert.SetActive (false);
		}
	}
	
	public void OnSubmitRegist ()
	{
		// isRegist blocks double submission. It is cleared on every path except a request error
		// that returns to Title.
		if (isRegist)
			return;
		
		isRegist = true;
		
		GameObject input = GameObject.Find ("InputName");
		string inputName = input.GetComponent<UIInput> ().value;

		inputName = Util.Trim (inputName);
		
		// The length is checked after Util.Trim. An empty result plays Error and shows the
		// empty-name alert when it exists.
		if (inputName.Length > 0) {
			AudioPlayer.PlaySingleSE ("Select");
			StartCoroutine ("Load", inputName);
		} else {
			AudioPlayer.PlaySingleSE ("Error");
			// The alert object is found and kept when Agree is first pressed; it may be absent.
			if (ngWordAlert) {
				ngWordAlert.GetComponent<UILabel> ().text = L10n.Get ("※なまえがはいってないゾ！");
				ngWordAlert.SetActive (true);
			}
			isRegist = false;
		}
	}
	
	public void OnClickBack ()
	{
		// Back repeats the Agree step: it shows Regist again and hides the alert.
		OnClickAgree ();
	}

	public void OnClickRalbenorLoginButton ()
	{
		var base_obj = GameObject.Find ("PanelMain");
		DialogController.Open (base_obj, "Option/DataMigration/DataMigrationInput", false);
	}
	
	IEnumerator Load (string inputName)
	{
		Dictionary<string, string> dataSet = new Dictionary<string, string>();
		dataSet ["word"] = inputName;
		RequestController req = RequestController.Create (Api.RequestApi.NgWord, dataSet);
		// The default error dialog is suppressed so an NgWordReject can be shown inline. Any other
		// error returns to Title.
		req.openErrorDialogApi = false;
		req.errorDialogParent = GameObject.Find ("PanelMain");

		yield return StartCoroutine (req.SendRequest ());

		if (req.error) {
			if (req.errorType == RequestError.Type.ApiFailed && req.apiFailedCode == Api.FailedCode.NgWordReject) {
				if (ngWordAlert) {
					ngWordAlert.GetComponent<UILabel> ().text = L10n.Get ("※そのなまえはつかえないゾ！");
					ngWordAlert.SetActive (true);
				}
				isRegist = false;
			} else {
				SceneLoader.LoadLevel ("Title", false);
			}
			yield break;
		}
				
		if (ngWordAlert) {
			ngWordAlert.SetActive (false);
		}
		
		OpenConfirm (inputName);
		isRegist = false;
	}
	
	void OpenConfirm (string inputName)
	{
		var base_obj = GameObject.Find ("PanelMain");
		var confirmObj = DialogController.Open (base_obj, "UserRegist/Confirm", false);
		// The confirm script sits on the child named by DialogBase.childName. Its fields are set
		// right after Open, and its Update then reads inputName.
		var confirmController = confirmObj.transform.FindChild (DialogBase.childName).GetComponent<UserRegistConfirm> ();
		confirmController.inputName = inputName;
		confirmController.termVersion = termsVersion;
	}

}
