/*
 * Confirm dialog for the first-launch picker. OK saves the language, loads the localization
 * dictionary from the server, then goes to UserRegist when no player id exists, or to Title
 * otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LanguageSelectConfirm : LanguageSelectConfirmBase
{
	public LanguageSelectConfirm() {}

	// 確定
	protected override void ConfirmOk(GameObject go)
	{
		if(!downLoadStart)
		{
			//多重決定をガード
			downLoadStart = true;

			AudioPlayer.PlaySE("Select");
			StartCoroutine("LanguageExec");
		}
	}

	// 言語設定実行
	IEnumerator LanguageExec()
	{
		if(selectLang == LanguageSelectBase.Lang.None)
		{
			yield break;
		}

		// The enum's int is saved, so Es is stored as "3".
		GamePlayerPrefs.Save(GamePlayerPrefs.Language, ((int)selectLang).ToString());

		// 辞書
		RequestController req = RequestController.Create(Api.RequestApi.LocalizeDictionary);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine(req.SendRequest());
		// If the dictionary request fails, the game returns to Title, and L10n and the master data
		// are not updated.
		if(req.error)
		{
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}
		L10n.Initialize((Dictionary<string, object>)req.apiResult["dictionary"]);
		GameData.masterData.UpdateMasterData("asset_bundle_version", req.apiResult["asset_bundle_version"]);

		// An appPlayerId of 0 leads to registration.
		if(GameData.appPlayerId == 0)
		{
			SceneLoader.LoadLevel("UserRegist", false);
		}
		else
		{
			SceneLoader.LoadLevel("Title", false);
		}
	}
}
