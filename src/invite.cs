/*
 * Shows the player's own ID with share and copy actions, and takes another player's ID as an
 * invite code. Awake adjusts the layout for the review build and ad settings, and sets codeClear
 * when user data already holds an invite time. Start reads codeClear to show either the live input
 * and send button or their greyed copies. InputCode checks the trimmed length and uses isInputExec
 * as a guard before starting InputCodeExec. That coroutine sends the code, records the invite
 * time, refreshes friend data and the menu, and opens a present dialog that carries the entered
 * ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 招待ダイアログ
/// </summary>
public class Invite : DialogBase
{
	/// <summary>
	/// trueなら完了画面
	/// </summary>
	public bool codeClear = false;
	
	private UIInput inputLabel = null;
	private GameObject inputError = null;

	private GameObject labelCp = null;
	
	/// <summary>
	/// Inclusive bounds on the trimmed code length, checked in InputCode.
	/// </summary>
	private int codeMinLength = 1;
	private int codeMaxLength = 8;
	private bool isInputExec;
	
	protected override void Awake()
	{
		transform.Find("BG/Grid/04_AppStore/Background").transform.GetComponent<UISprite>().spriteName = "share_googleplay";
		
		// レビュー用のアプリバージョンは特別対応
		if (GameData.isReviewAppVersion) {
			transform.Find("BG/Grid/04_AppStore").gameObject.SetActive(false);
			transform.Find("BG/Grid").transform.localPosition += new Vector3(50f, 0f, 0f);

			transform.FindChild("BG/InviteOff").gameObject.SetActive(true);
			transform.FindChild("BG/InviteOn").gameObject.SetActive(false);
		}

		// すでに入力済みの場合は完了拡張画面
		if (GameData.userData.GetString(Api.Key.InvitedAt) != null) {
			codeClear = true;
		}

		GameObject freeItemGet = transform.Find("BG/ButtonFreeItemGet").gameObject;
		GameObject buttonInvite = transform.Find("BG/ButtonInvite").gameObject;
		GameObject buttonSerial = transform.Find("BG/ButtonSerial").gameObject;

		// Without the free-item button, the invite and serial buttons each move 170 units right.
		if ( ! GameData.adData.free_item_metaps) {
			freeItemGet.SetActive(false);
			buttonInvite.transform.localPosition += new Vector3(170, 0, 0);
			buttonSerial.transform.localPosition += new Vector3(170, 0, 0);
		}
	}
	
	/// <summary>
	/// Start is called on frame
	/// </summary>
	protected override void Start ()
	{
		GameObject buttonClose = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;

		// シリアルコード入力ボタン
		GameObject buttonSerial = gameObject.transform.FindChild("BG/ButtonSerial").gameObject;
		UIEventListener.Get(buttonSerial).onClick = Serial;

		// ID表示
		UILabel labelCode = gameObject.transform.FindChild("BG/LabelCode").GetComponent<UILabel>();
		labelCode.text = GameData.userData.GetString(Api.Key.PlayerID);
		
		GameObject inputObj = gameObject.transform.FindChild("BG/Input").gameObject;
		GameObject inputGrayObj = gameObject.transform.FindChild("BG/InputGr").gameObject;
		GameObject buttonSend = gameObject.transform.FindChild("BG/ButtonSend").gameObject;
		GameObject buttonSendGray = gameObject.transform.FindChild("BG/ButtonSendGr").gameObject;

		labelCp = gameObject.transform.FindChild("BG/LabelCp").gameObject;
		
		inputError = gameObject.transform.FindChild("BG/InputError").gameObject;
		inputError.SetActive(false);
		
		if (codeClear) {
			inputObj.SetActive(false);
			buttonSend.SetActive(false);
			labelCp.SetActive(false);
			
			inputGrayObj.SetActive(true);
			buttonSendGray.SetActive(true);
		} else {
			labelCp.SetActive(true);
			
			inputObj.SetActive(true);
			buttonSend.SetActive(true);
			
			// The send handler is attached only in this branch, the same one that assigns
			// inputLabel, which InputCode reads.
			UIEventListener.Get(buttonSend).onClick = InputCode;
			
			inputLabel = gameObject.transform.FindChild("BG/Input").GetComponent<UIInput>();
		}

		UILabel label0 = transform.FindChild("BG/LabelCp1").GetComponent<UILabel>();
		UILabel label1 = transform.FindChild("BG/LabelCp2").GetComponent<UILabel>();
		UILabel label2 = transform.FindChild("BG/LabelCp3").GetComponent<UILabel>();
		UILabel label3 = transform.FindChild("BG/Input/Label").GetComponent<UILabel>();
		UILabel label4 = transform.FindChild("BG/InputGr").GetComponent<UILabel>();
		UILabel label5 = transform.FindChild("BG/InputError").GetComponent<UILabel>();

		label0.text = L10n.Format("※招待できるのは{0}人までです", GameData.textData.invite_limit);
		label1.text = L10n.Get("忘れずにメモしておこう！");
		label2.text = L10n.Get("あなたのプレイヤーID");
		label3.text = L10n.Get("ここに相手のプレイヤーIDを入力してね");
		label4.text = L10n.Get("プレイヤーIDを入力済みです");
		label5.text = L10n.Get("※プレイヤーIDに誤りがあります");
		labelCp.GetComponent<UILabel>().text = L10n.Get("※プレイヤーIDの入力は1回のみ有効です");
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	/// <param name="go">Object.</param>
	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);

		base.Close(go);
	}
	
	/// <summary>
	/// LINE起動
	/// </summary>
	public void OnClickLine()
	{
		SnsPlugin.LineStart(SNSMessage.GetInviteSNSMessage(SNSMessage.SNSType.Line));
	}



	/// <summary>
	/// Twitter起動
	/// </summary>
	public void OnClickTwitter()
	{
		SnsPlugin.TwitterStart(SNSMessage.GetInviteSNSMessage(SNSMessage.SNSType.Twitter));
	}

	/// <summary>
	/// Facebook起動
	/// </summary>
	public void OnClickFacebook()
	{
		SnsPlugin.FacebookStart(SNSMessage.GetInviteSNSMessage(SNSMessage.SNSType.Facebook));
	}

	/// <summary>
	/// Googleストア起動
	/// </summary>
	public void OnClickStore()
	{
		Util.OpenStoreURL();
	}

	/// <summary>
	/// コード送信
	/// </summary>
	public void SendCodeToClipBoard()
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Copy);

		// Copies the same ID that Start shows in LabelCode.
		ClipBoard.SendClipBoard(GameData.userData.GetString(Api.Key.PlayerID));
	}
	
	/// <summary>
	/// シリアルコードを表示
	/// </summary>
	/// <param name="go">Go.</param>
	public void Serial(GameObject go)
	{
		// Closes through base.Close, which bypasses this class's Close override, so the close
		// voice does not play when switching to the serial dialog.
		GameObject parent = GameObject.Find("PanelMenu").gameObject;
		DialogController.Open(parent, "Invite/Serial", false);
		// 現在のダイアログは閉じる
		base.Close(go);
	}
	
	/// <summary>
	/// プレイヤーIDを申請するボタンをクリック
	/// </summary>
	/// <param name="go">Go.</param>
	public void InputCode(GameObject go)
	{
		string value = inputLabel.value;
		value = Util.Trim(value);
		
		// For example, a 9-character code is ignored with no error shown, while an 8-character
		// code starts the request.
		if(value.Length >= codeMinLength && value.Length <= codeMaxLength) {
			
			// 二重処理防止
			if (isInputExec) {
				return;
			}
			isInputExec = true;

			StartCoroutine("InputCodeExec", value);
		}
	}
	
	/// <summary>
	/// コードを入力して申請する
	/// </summary>
	/// <param name="inputValue">Input value.</param>
	IEnumerator InputCodeExec(string inputValue)
	{
		// マスターデータ初期化
		RequestController req = RequestController.Create(Api.RequestApi.MasterServer);
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());
		if (req.error)
		{
			SceneLoader.LoadLevel("Menu", false);
			yield break;
		}
		
		Dictionary<string, string> dataSet = new Dictionary<string, string>()
		{
			{ "code", inputValue }
		};
		req = RequestController.Create(Api.RequestApi.InviteCode, dataSet);
		req.errorDialogParent = gameObject;
		// Turning off the automatic API error dialog lets the failure codes be handled below.
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());
		
		if (req.error) {
			if(req.errorType == RequestError.Type.ApiFailed)
			{
				// This failure code is treated as success: the flag is cleared and the flow goes
				// on to record the invite time as usual.
				if (req.apiFailedCode == Api.FailedCode.InviteCodeLimitOrAlwaysRegist) {
					// リクエスト成功時と同じ処理を進める
				} else {
					// Any other API failure shows the error label in place of the one-time notice
					// and allows another attempt.
					labelCp.SetActive(false);
					inputError.SetActive(true);
					isInputExec = false;
					yield break;
				}
			} else {
				// 通信エラー時はメニュー画面に戻る処理を行う
				SceneLoader.LoadLevel("Menu", false);
				yield break;
			}
			isInputExec = false;
		}		
		// Storing the local time here is what makes Awake set codeClear on the next open.
		GameData.userData.Set(Api.Key.InvitedAt, Util.DateTimeNow());

		BargainStatus.UpdateBargainStatusFromApiResult(req.apiResult);
		
		// フレンド情報取得
		req = RequestController.Create(Api.RequestApi.FriendInquiry);
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());
		if (req.error)
		{
			SceneLoader.LoadLevel("Menu", false);
			yield break;
		}
		
		Dictionary<string, object> apiResult = req.apiResult;
		
		GameData.userData.SetFriendInfo(apiResult);
		
		//MenuInfoの再更新を行う
		MenuController mc = GameObject.Find("MenuController").GetComponent<MenuController>();
		mc.FriendInfoReload(true);

		//プレゼントをお贈りしますのダイアログを開く
		// 親ダイアログ取得
		GameObject parent = gameObject.transform.parent.gameObject.transform.parent.gameObject;
		
		GameObject dialog = DialogController.Open(parent, "Invite/PresentCommon", false);
		PresentCommon pc = dialog.transform.FindChild(childName).GetComponent<PresentCommon>();
		// The entered code is parsed as an integer player ID. PresentCommon.Accept opens that
		// player's friend details when the value is positive.
		pc.userId = int.Parse(inputValue);
		pc.Draw();
		
		// The guard is released only after the menu refresh finishes, so a second send cannot
		// start in the meantime.
		yield return StartCoroutine(GameObject.Find("MenuController").GetComponent<MenuController>().PreUpdate());
		
		// 二重処理防止解除
		isInputExec = false;
		
		Close(gameObject);
	}

	/// <summary>
	/// 無料アイテムGETボタンを押したら
	/// </summary>
	public void OnClickFreeItemGet()
	{
	}


}
