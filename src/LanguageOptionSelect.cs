/*
 * Language picker for the option menu. Start wires and shows the close button, choosing a language
 * opens the option confirm dialog under PanelMenu, and closing plays a random close voice before
 * the base close.
 */
using UnityEngine;

public class LanguageOptionSelect : LanguageSelectBase
{
	public LanguageOptionSelect() {}

	// 初期化
	protected override void Start()
	{
		GameObject closeBtn = base.gameObject.transform.FindChild("BG/CloseBtn").gameObject;
		UIEventListener.Get(closeBtn).onClick = Close;
		closeBtn.SetActive(true);
	}

	// 言語確認画面を開く
	protected override void OpenLanguageConfirm(Lang lang)
	{
		GameObject panelObj = GameObject.Find("PanelMenu");
		GameObject targetObj = DialogController.Open(panelObj, "Option/LanguageSelectConfirm", false);
		// The confirm script is looked up on a child named childName inside the opened dialog.
		LanguageSelectOptionConfirm script = targetObj.transform.FindChild(childName).GetComponent<LanguageSelectOptionConfirm>();
		script.SetLanguage(lang);
	}

	// 閉じるボタン押下イベント
	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
}
