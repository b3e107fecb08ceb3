/*
 * Shared confirm dialog. Awake wires the back and OK buttons, and SetLanguage records the choice
 * and swaps the sprites and labels for it. Subclasses implement ConfirmOk, set downLoadStart when
 * they begin, and run their own save coroutine. Once downLoadStart is set, both further OK presses
 * and Close are ignored, so the dialog can't be dismissed mid-load.
 */
using UnityEngine;

public abstract class LanguageSelectConfirmBase : DialogBase
{
	/// <summary>
	/// Set by subclasses on the first OK, and never cleared after Awake.
	/// </summary>
	protected bool downLoadStart;
	/// <summary>
	/// Stays None until SetLanguage is called, and the save coroutines do nothing while it is None.
	/// </summary>
	protected LanguageSelectBase.Lang selectLang = LanguageSelectBase.Lang.None;

	protected LanguageSelectConfirmBase() {}

	// 初期化
	protected override void Awake()
	{
		downLoadStart = false;

		GameObject resetBtn = this.gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(resetBtn).onClick = Close;

		GameObject doneBtn = this.gameObject.transform.FindChild("BG/ButtonOk").gameObject;
		UIEventListener.Get(doneBtn).onClick = ConfirmOk;
	}

	// 確定
	protected abstract void ConfirmOk(GameObject go);

	// 言語をセット
	public void SetLanguage(LanguageSelectBase.Lang lang)
	{
		selectLang = lang;

		// Every value other than Es, including Ja and None, falls to the English assets and text.
		switch (lang)
		{
		case LanguageSelectBase.Lang.Es:
			SetLanguageImgName("esp_jp");
			SetLanguageConfirmImgName("ok_language_es");
			SetLanguageBackImgName("back_m_es");
			SetLanguageConfirmLabel("*¡Dale a \"Atrás\" si quieres cambiar el idioma!");
			SetFirstLanguageExplain("*¡Puedes cambiar los ajustes en \"Opciones\"!");
			break;
		default:
			SetLanguageImgName("eng_jp");
			SetLanguageConfirmImgName("ok_language_en");
			SetLanguageBackImgName("back_m_en");
			SetLanguageConfirmLabel("*Tap \"Return\" if you want to choose a different language!");
			SetFirstLanguageExplain("*This setting can still be changed later on from the \"Options\" menu!");
			break;
		}
	}

	// 決定ボタンの画像をセット
	void SetLanguageImgName(string languageImgName)
	{
		UISprite img_obj = transform.FindChild("BG/innerBG/Language/BtnSpriteJp").GetComponent<UISprite>();
		img_obj.spriteName = languageImgName;
	}

	// もどるボタンの画像をセット
	void SetLanguageBackImgName(string languageImgName)
	{
		UISprite img_obj = transform.FindChild("BG/ButtonClose/Background/BtnSpriteJp").GetComponent<UISprite>();
		img_obj.spriteName = languageImgName;
	}

	// 言語確認文言画像をセット
	void SetLanguageConfirmImgName(string confirmImgName)
	{
		UISprite img_obj = transform.FindChild("BG/innerBG/ConfirmTextImg").GetComponent<UISprite>();
		img_obj.spriteName = confirmImgName;
	}

	// 言語確認文言をセット
	void SetLanguageConfirmLabel(string confirmMessage)
	{
	    UILabel label = transform.FindChild("BG/innerBG/Label").GetComponent<UILabel>();
	    label.text = confirmMessage;
	}

	// 最初に選択する言語を変更できますよ、という文言をセット
	public void SetFirstLanguageExplain(string message)
	{
	    UILabel label = this.gameObject.transform.FindChild("BG/innerBG/Label2").GetComponent<UILabel>();
		label.text = message;
	}

	// 閉じるボタン押下イベント
	public override void Close(GameObject go)
	{
		// Once loading has started, Close does nothing.
		if (!downLoadStart)
		{
			AudioUtil.PlayVoice("say_back");
			base.Close(go);
		}
	}
}
