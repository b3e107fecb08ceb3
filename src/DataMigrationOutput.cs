/*
 * Shows the player a transfer code for moving their data to another device. Awake fills the two
 * fixed labels with localized text and wires the OK button to Close. Start then runs a coroutine
 * that asks the server for a code. The code is kept in GameData.checkAuthCode, saved to player
 * prefs and shown with its remaining lifetime. If the request fails, the error dialog opens and
 * the code and time labels keep whatever text the prefab had.
 */
using UnityEngine;
using System.Collections;

public class DataMigrationOutput : DialogBase
{
	protected override void Awake ()
	{
		//テキストを取得
		var dataMigrationDesctiptionText = transform.FindChild ("BG/inner/Label1").GetComponent<UILabel> ();
		var dataMigrationExplanationText = transform.FindChild ("BG/inner/Label2").GetComponent<UILabel> ();
		dataMigrationDesctiptionText.text = L10n.Get ("あなたのひきつぎコード");
		dataMigrationExplanationText.text = L10n.Get ("※ひきつぎコードは、必ずメモやスクショをとってね！\n" +
			"※他の人にはぜったいに教えないでね！\n" +
			"※期限をすぎると使えなくなってしまうので、注意してね！");

		//閉じるボタンを取得
		var dataMigrationCloseButton = transform.FindChild ("BG/BtnOK").gameObject;
		UIEventListener.Get (dataMigrationCloseButton).onClick = Close;
	}

	protected override void Start ()
	{
		// The coroutine is started by its name, so renaming SetAuthorizationCode without changing
		// this string stops the request from ever being sent.
		StartCoroutine ("SetAuthorizationCode");
	}

	IEnumerator SetAuthorizationCode ()
	{
		var request = RequestController.Create (Api.RequestApi.GetAuthorizationCode);

		yield return StartCoroutine (request.SendRequest ());

		if (request.error) {
			request.OpenErrorDailog ();
			yield break;
		}
		
		var result = request.apiResult;

		//認証コードを表示
		{
			var dataMigrationIdText = transform.FindChild ("BG/inner/Code/LabelCode").GetComponent<UILabel> ();
			// The code is stored in memory and in prefs before it is displayed, so the saved value
			// always matches what the player sees.
			GameData.checkAuthCode = result ["auth_code"].ToString ();
			GamePlayerPrefs.Save (GamePlayerPrefs.CheckAuthCode, GameData.checkAuthCode);
			dataMigrationIdText.text = GameData.checkAuthCode;
		}

		//日時の表示
		{
			//時間ラベル
			var remainText = transform.FindChild ("BG/inner/Time/Label").GetComponent<UILabel> ();
			// life_time must parse as an int, and int.Parse throws otherwise;
			// Util.LastTimestampText turns that number into the text placed in the validity
			// message.
			remainText.text = L10n.Format ("あと {0} 有効", Util.LastTimestampText (int.Parse (result ["life_time"].ToString ())));
		}
	}
}
