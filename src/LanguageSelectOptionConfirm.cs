/*
 * Confirm dialog for the option-menu picker. OK saves the chosen language's int value and reloads
 * Title, without fetching a dictionary.
 */
using UnityEngine;
using System.Collections;

public class LanguageSelectOptionConfirm : LanguageSelectConfirmBase
{
	public LanguageSelectOptionConfirm() {}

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

		GamePlayerPrefs.Save(GamePlayerPrefs.Language, ((int)selectLang).ToString());

		SceneLoader.LoadLevel("Title", false);
	}
}
