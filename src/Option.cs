/*
 * Main options dialog. Awake sets up the language and data transfer buttons and the flag sprite
 * for the current language. It draws the push notification checkbox from GameData.pushSetting and
 * shows the app version. Most buttons open a child dialog on top of this one. Log and Buy open
 * under PanelMenu and close this dialog. Toggling push flips the setting, saves it and sends it to
 * the server. While that request is pending, isRequest blocks both another toggle and closing.
 */
using UnityEngine;
using System.Collections;

public class Option : DialogBase
{
	/// <summary>
	/// Set when a push update is sent and cleared only after a successful response, so after a
	/// failed request the toggle and Close stay blocked.
	/// </summary>
	bool isRequest = false;

	/// <summary>
	/// Name of the child that holds every button; each path below is built from it.
	/// </summary>
	private string buttonPathFormat;

	protected override void Awake ()
	{
		// 共通ボタンobjにセットしてるLを設定します
		buttonPathFormat = "ButtonL10n";
		// 言語の表示切り替え
		var langButton = transform.FindChild (string.Format ("{0}/langButton", buttonPathFormat)).gameObject;
		var migraButton = transform.FindChild (string.Format ("{0}/migraButton", buttonPathFormat)).gameObject;
		UIEventListener.Get (langButton).onClick = OnClickLangSelect;
		UIEventListener.Get (migraButton).onClick = OnClickDataMigration;
		
		var spriteLangType = langButton.transform.FindChild ("BtnSpriteJp").GetComponent<UISprite> ();
		// Only Es selects the esp_jp sprite; Ja and every other value fall through to eng_jp.
		// int.Parse throws if the stored language is missing or not numeric.
		LanguageSelectBase.Lang lang = (LanguageSelectBase.Lang)int.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.Language));
		switch (lang) {
		case LanguageSelectBase.Lang.Es:
			spriteLangType.spriteName = "esp_jp";
			break;
		default:
			spriteLangType.spriteName = "eng_jp";
			break;
		}
		
		var l10NButtons = transform.FindChild (buttonPathFormat).gameObject;
		l10NButtons.SetActive (true);
		
		// 通知
		initCheck ("pushCheck", GameData.pushSetting);

		var versionText = transform.Find (string.Format ("{0}/Version/versionNumber", buttonPathFormat)).GetComponent<UILabel> ();
		var captionText = transform.Find (string.Format ("{0}/Version/caption", buttonPathFormat)).GetComponent<UILabel> ();
		versionText.text = GameData.appVersion;
		captionText.text = L10n.Get ("現在のバージョン：");
	}

	public void OnClickLogButton ()
	{
		AudioPlayer.PlaySingleSE ("Select");
		var CanvasDialog = GameObject.Find ("PanelMenu");
		DialogController.Open (CanvasDialog, "Option/Log", false);
		// Calls base.Close directly, which skips the isRequest check in this class's Close
		// override.
		base.Close (gameObject);
	}	

	public void OnClickBuyButton ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.BuyInformation);
		var CanvasDialog = GameObject.Find ("PanelMenu");
		DialogController.Open (CanvasDialog, "Option/Buy", false);
		base.Close (gameObject);
	}

	public void OnClickPushCheck ()
	{
		if (isRequest) {
			return;
		}
		// The new value is applied and saved locally before the server call, so the checkbox and
		// prefs change even if the request later fails. The sound plays only when push is turned
		// on.
		ToggleCheck ("pushCheck", ref GameData.pushSetting);
		if(GameData.pushSetting == 1){
			SEPlay("Select");
		}
		isRequest = true;

		StartCoroutine ("UpdatePushStatus");
	}

	IEnumerator UpdatePushStatus ()
	{
		var dataSet = new System.Collections.Generic.Dictionary<string, string> ();
		// Sends the value just toggled, as "0" or "1".
		dataSet ["push_ok"] = GameData.pushSetting.ToString ();

		var request = RequestController.Create (Api.RequestApi.PushStatus, dataSet);
		request.errorDialogParent = gameObject;

		yield return StartCoroutine (request.SendRequest ());

		if (request.error) {
			request.OpenErrorDailog ();
			yield break;
		}

		isRequest = false;
		
		yield return null;
	}
	
	public void OnClickConfigurationButton ()
	{
		AudioPlayer.PlaySE("Select");
		DialogController.Open(gameObject, "Option/Configuration", false);
	}

	public void OnClickHelpButton ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Help);
		DialogController.Open (gameObject, "Option/Help", false);
	}

	public void OnClickTutorialButton ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Tutorial);
		if (GameData.battle_enable) {
			DialogController.Open (gameObject, "Option/SelectTutorial", false);
		} else {
			SceneLoader.LoadLevel ("Tutorial", false);
		}
	}

	public void OnClickRalbenorButton ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Ralbenor);

		// A null RalbenorID means the account is not yet linked, so the registration tab opens
		// instead.
		if (GameData.userData.GetString (Api.Key.RalbenorID) == null) {
			// Both dialogs open as children of this one.
			DialogController.Open (gameObject, "Option/RalbenorRegistTab", false);
		} else {
			DialogController.Open (gameObject, "Option/Ralbenor", false);
		}
	}

	public void OnClickInfoButton ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Notice);
		DialogController.Open (gameObject, "Option/Info", false);
	}

	public void OnClickCacheClearButton ()
	{
		AudioPlayer.PlaySE("Select");
		DialogController.Open (gameObject, "Option/Cacheclear", false);
	}

	public void OnClickClose ()
	{
		if (isRequest) {
			return;
		}
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Close);
		Close (gameObject);
	}

	/// <summary>
	/// Close is also the target of wired button clicks, so this check blocks every way of closing
	/// while the push request is pending.
	/// </summary>
	public override void Close (GameObject go)
	{
		if (isRequest) {
			return;
		}
		base.Close (go);
	}
	
	public void OnClickLangSelect (GameObject go)
	{
		DialogController.Open (gameObject, "Option/LanguageSelect", false);
	}
	
	public void OnClickDataMigration(GameObject go){
		DialogController.Open (gameObject, "Option/DataMigration/DataMigrationTop", false);
	}

	/// <summary>
	/// Flips the setting passed by ref and saves it under the ObjectName pref key. For example, a
	/// setting of 1 sets check_off, saves "0" under "pushCheck" and leaves the setting at 0.
	/// </summary>
	private void ToggleCheck (string ObjectName, ref int currentSetting)
	{
		var buttonImagePath = string.Format ("{0}/{1}/Button", buttonPathFormat, ObjectName);
		var image = transform.Find (buttonImagePath).GetComponent<UISprite> ();
		var button = transform.Find (buttonImagePath).GetComponent<UIButton> ();
		if (currentSetting == 1) {
			image.spriteName = "check_off";
			button.normalSprite = "check_off";
			GamePlayerPrefs.Save (ObjectName, "0");
			currentSetting = 0;
		} else {
			image.spriteName = "check_on";
			button.normalSprite = "check_on";
			GamePlayerPrefs.Save (ObjectName, "1");
			currentSetting = 1;
		}
	}

	/// <summary>
	/// Any value other than 1 is drawn as unchecked.
	/// </summary>
	private void initCheck (string ObjectName, int currentSetting)
	{
		var buttonImagePath = string.Format ("{0}/{1}/Button", buttonPathFormat, ObjectName);
		var image = transform.Find (buttonImagePath).GetComponent<UISprite> ();
		var button = transform.Find (buttonImagePath).GetComponent<UIButton> ();
		if (currentSetting == 1) {
			image.spriteName = "check_on";
			button.normalSprite = "check_on";
		} else {
			image.spriteName = "check_off";
			button.normalSprite = "check_off";
		}
	}
}
