/*
 * Takes a serial code and redeems it through the same code request that invites use. Awake
 * collapses the free-item button as Invite does. Start wires the close, invite and news buttons
 * and, unless codeClear is set, shows the input and send button. InputCode rejects empty input
 * with the error label and otherwise starts InputCodeExec, guarded by isInputExec. InputCodeExec
 * turns API failure codes into specific error messages and sends transport failures back to the
 * Menu scene. On success it opens the present dialog and refreshes the menu before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// シリアルコードを入力するダイアログ
/// </summary>
public class Serial : DialogBase
{
	/// <summary>
	/// trueなら完了画面
	/// </summary>
	public bool codeClear = false;
	
	/// <summary>
	/// Zero combined with the strict comparison in InputCode means any non-empty trimmed code is
	/// sent.
	/// </summary>
	private int codeMinLength = 0;

	private UIInput inputLabel = null;
	private GameObject inputError = null;

	private GameObject labelCp = null;
	
	private bool isInputExec;
	
	protected override void Awake()
	{
		GameObject freeItemGet = transform.Find("BG/ButtonFreeItemGet").gameObject;
		GameObject buttonInvite = transform.Find("BG/ButtonInvite").gameObject;
		GameObject buttonSerial = transform.Find("BG/ButtonSerial").gameObject;

		// Same layout change as in Invite: the invite and serial buttons move 170 units right when
		// the free-item button is hidden.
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
		
		GameObject buttonInvite = gameObject.transform.FindChild("BG/ButtonInvite").gameObject;
		UIEventListener.Get(buttonInvite).onClick = Invite;
		
		GameObject buttonNews = gameObject.transform.FindChild("BG/ButtonNews").gameObject;
		UIEventListener.Get(buttonNews).onClick = News;
		
		GameObject inputObj = gameObject.transform.FindChild("BG/Input").gameObject;
		GameObject buttonSend = gameObject.transform.FindChild("BG/ButtonSend").gameObject;
		GameObject buttonSendGray = gameObject.transform.FindChild("BG/ButtonSendGr").gameObject;

		labelCp = gameObject.transform.FindChild("BG/LabelCp").gameObject;
		labelCp.SetActive(true);

		inputError = gameObject.transform.FindChild("BG/InputError").gameObject;
		inputError.SetActive(false);
		
		// When codeClear is set, only the greyed send button is activated and no send handler is
		// attached.
		if (codeClear) {
			buttonSendGray.SetActive(true);
		} else {
			inputObj.SetActive(true);
			buttonSend.SetActive(true);
			
			UIEventListener.Get(buttonSend).onClick = InputCode;
			
			inputLabel = gameObject.transform.FindChild("BG/Input").GetComponent<UIInput>();
		}

		UILabel label0 = transform.FindChild("BG/LabelCp2").GetComponent<UILabel>();
		UILabel label1 = transform.FindChild("BG/Input/Label").GetComponent<UILabel>();

		labelCp.GetComponent<UILabel>().text = L10n.Get("詳しくはこちら！");
		label0.text = L10n.Get("※既にレベルMAXのコスプレ報酬は無効となります。ご了承下さい。");
		label1.text = L10n.Get("ここにシリアルコードを入力してね");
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
	/// 招待ダイアログを表示
	/// </summary>
	/// <param name="go">Go.</param>
	public void Invite(GameObject go)
	{
		// Closes through base.Close, which bypasses the override, so no close voice plays when
		// switching to the invite dialog.
		GameObject parent = GameObject.Find("PanelMenu").gameObject;
		DialogController.Open(parent, "Invite/Invite", false);
		// 現在のダイアログは閉じる
		base.Close(go);
	}

	/// <summary>
	/// お知らせを表示
	/// </summary>
	/// <param name="go">Go.</param>
	public void News(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Notice);

		GameObject parent = GameObject.Find("PanelMenu");
		// Unlike Invite, this leaves the serial dialog open; the info dialog is opened under
		// PanelMenu.
		DialogController.Open(parent, "Option/Info", false);
	}
	
	/// <summary>
	/// シリアルコードを送信する
	/// </summary>
	/// <param name="go">Go.</param>
	public void InputCode(GameObject go)
	{
		string value = inputLabel.value;
		value = Util.Trim(value);
		
		if(value.Length > codeMinLength) {
			
			// 二重処理防止
			if (isInputExec) {
				return;
			}
			isInputExec = true;

			StartCoroutine("InputCodeExec", value);
		} else {
			// An empty code swaps the notice label for the error label without contacting the
			// server. The error label keeps whatever text it currently holds.
			labelCp.SetActive(false);
			inputError.SetActive(true);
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
		if (req.error) {
			// 通信エラー時はメニュー画面に戻る処理を行う
			SceneLoader.LoadLevel("Menu", false);
			yield break;
		}
		
		Dictionary<string, string> dataSet = new Dictionary<string, string>()
		{
			{ "code", inputValue }
		};
		req = RequestController.Create(Api.RequestApi.InviteCode, dataSet);
		req.errorDialogParent = gameObject;
		// The automatic API error dialog is off so the failure codes can be mapped to messages
		// below.
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());
		
		if (req.error) {
			if (req.errorType == RequestError.Type.ApiFailed) {
				UILabel errorLabel = inputError.GetComponent<UILabel>();
				switch(req.apiFailedCode)
				{
				// Each pair of failure codes shares one message, and any other code falls through
				// to the invalid-code message.
				case Api.FailedCode.InviteCodeCpOverLimit:
				case Api.FailedCode.InviteCodeSerialAlwaysReceive:
					errorLabel.text = L10n.Get("※シリアルコードは既に入力済みです");
					break;
				case Api.FailedCode.InviteCodeCpAlwaysUse:
				case Api.FailedCode.InviteCodeSerialAlwaysUse:
					errorLabel.text = L10n.Get("※使用済みのシリアルコードです");
					break;
				default:
					errorLabel.text = L10n.Get("※このシリアルコードは無効です");
					break;
				}

				labelCp.SetActive(false);
				inputError.SetActive(true);
			} else {
				// 通信エラー時はメニュー画面に戻る処理を行う
				SceneLoader.LoadLevel("Menu", false);
			}
			// Cleared after both API and transport failures, so another code can be tried.
			isInputExec = false;
			yield break;
		}

		// プレゼントダイアログを表示する
		GameObject parent = gameObject.transform.parent.gameObject.transform.parent.gameObject;
		GameObject dialog = DialogController.Open(parent, "Invite/PresentCommon", false);
		// userId stays 0, so PresentCommon.Accept only closes without opening a friend view.
		PresentCommon pc = dialog.transform.FindChild(childName).GetComponent<PresentCommon>();
		pc.Draw();

		// メニューの情報を更新する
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
