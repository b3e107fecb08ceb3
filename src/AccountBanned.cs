/*
 * Error screen for a banned account. The inquiry button is shown only when Util.IsInquiryPermit()
 * allows it, its label sprite follows the saved language, and clicking it opens the inquiry URL
 * from Config.
 */
using UnityEngine;

/// <summary>
/// オーサ禁止クラス
/// AmfUtilから呼ばれる
/// </summary>
public class AccountBanned : ErrorBase
{
	protected override void Awake()
	{
		// The button is looked up by its path in the hierarchy, so renaming inquiryButton in the
		// prefab breaks this lookup and the sprite lookup below.
		GameObject obj = transform.FindChild("inquiryButton").gameObject;
		if (Util.IsInquiryPermit()) {
			obj.SetActive(true);
		} else {
			obj.SetActive(false);
		}

		UISprite sprite = gameObject.transform.FindChild("inquiryButton/BtnSpriteJp").GetComponent<UISprite>();
		sprite.spriteName = GetInquiryL10nSpriteName();
	}

	/// <summary>
	/// 問い合わせをクリックした際
	/// </summary>
	public void OnClickInquiry()
	{
		Application.OpenURL(Config.Get("Url", "Inquiry"));
	}
	
	/// <summary>
	/// Maps the stored language number to a sprite: Ja gives inquiry_jp, Es gives inquiry_es, and
	/// any other value or no saved key gives inquiry_en.
	/// </summary>
	private string GetInquiryL10nSpriteName()
	{
		if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language)) {
			return "inquiry_en";
		}
		switch((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language))) {
			case LanguageSelectBase.Lang.Ja:
			return "inquiry_jp";
			
			case LanguageSelectBase.Lang.Es:
			return "inquiry_es";

			default:
			return "inquiry_en";
		}
	}

}
