/*
 * Language picker shown on first launch. It opens the confirm dialog under PanelMain and adds
 * LanguageSelectAtlasSettings before the base Awake wires the language buttons.
 */
using UnityEngine;

public class LanguageSelect : LanguageSelectBase
{
	// 言語確認画面を開く
	protected override void OpenLanguageConfirm(Lang lang)
	{
		GameObject panelObj = GameObject.Find("PanelMain");
		GameObject targetObj = DialogController.Open(panelObj, "LanguageSelect/LanguageSelectConfirm", false);
		LanguageSelectConfirm script = targetObj.transform.FindChild(childName).GetComponent<LanguageSelectConfirm>();
		script.SetLanguage(lang);
	}

	protected override void Awake()
	{
		this.gameObject.AddComponent<LanguageSelectAtlasSettings>();
		base.Awake();
	}
}
