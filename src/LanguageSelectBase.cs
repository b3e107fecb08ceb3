/*
 * Shared base for the language pickers. Awake binds the English and Spanish buttons, and each
 * button plays a select sound and hands its Lang value to the subclass's OpenLanguageConfirm.
 */
using UnityEngine;

public abstract class LanguageSelectBase : DialogBase
{
	/// <summary>
	/// Ja is 1, so En is 2 and Es is 3. These int values are what the confirm dialogs save, and
	/// None (99) marks no choice yet.
	/// </summary>
	public enum Lang
	{
		Ja = 1,
		En,
		Es,
		None = 99
	}

	protected LanguageSelectBase () {}

	// 初期化
	protected override void Awake()
	{
		// Only English and Spanish get buttons here, and Ja has none.
		GameObject englishBtn = this.gameObject.transform.FindChild("BG/LanguageButton/EnglishBtn").gameObject;
		UIEventListener.Get(englishBtn).onClick = SelectEnglish;
		GameObject espanolBtn = this.gameObject.transform.FindChild("BG/LanguageButton/EspanolBtn").gameObject;
		UIEventListener.Get(espanolBtn).onClick = SelectEspanol;
	}

	// 英語選択時
	public void SelectEnglish(GameObject go)
	{
		AudioPlayer.PlaySE("Select");
		OpenLanguageConfirm(Lang.En);
	}

	// スペイン語選択時
	public void SelectEspanol(GameObject go)
	{
		AudioPlayer.PlaySE("Select");
		OpenLanguageConfirm(Lang.Es);
	}

	// 言語確認画面を開く
	protected abstract void OpenLanguageConfirm(Lang language);
}
