/*
 * Builds a connection-failure dialog. Awake plays the error sound, fills the title and message
 * labels with text for the current language, hooks the retry button to the inherited retry handler
 * and sets a localized OK sprite. View later copies errorCode into an optional label, and
 * subclasses reuse the two text helpers.
 */
using UnityEngine;

public class ErrorApiFaild : ErrorBase
{
	protected override void Awake()
	{
		SEPlay("Error");
		transform.FindChild("ErrorCodeTitle").GetComponent<UILabel>().text = textErrorTitle();
		transform.FindChild("ErrorString").GetComponent<UILabel>().text = textErrorString();
		GameObject retry = gameObject.transform.FindChild("ButtonRetry").gameObject;
		UIEventListener.Get(retry).onClick = OnClickRetry;
		UISprite okSprite = retry.transform.FindChild("Background/BtnSpriteJp").GetComponent<UISprite>();
		okSprite.spriteName = Util.L10nSpriteNameAddSuffix("ok_m{0}");
	}

	protected string textErrorTitle()
	{
		// Any language other than Japanese and Spanish falls to the English default.
		switch (Util.L10nLangCode())
		{
			default:
				return "Error code:";
			case LanguageSelectBase.Lang.Ja:
				return "エラーコード：";
			case LanguageSelectBase.Lang.Es:
				return "Codigo de error:";
		}
	}

	protected string textErrorString()
	{
		switch (Util.L10nLangCode())
		{
			default:
				return "Data Connection Failure";
			case LanguageSelectBase.Lang.Ja:
				return "通信に失敗しました";
			case LanguageSelectBase.Lang.Es:
				return "Error de comunicación";
		}
	}

	public override void View()
	{
		Transform c = transform.FindChild("ErrorCode");
		// The ErrorCode child is optional; Unity's bool conversion leaves the text alone when the
		// child is missing.
		if ((bool)c)
		{
			UILabel lbl = c.GetComponent<UILabel>();
			lbl.text = errorCode;
		}
	}
}
