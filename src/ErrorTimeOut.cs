/*
 * Timeout dialog offering both retry and close. Awake reuses the inherited localized title and
 * message without calling the parent Awake, and wires ButtonRetry to OnClickRetry and ButtonClose
 * to OnClickClose, each with its own localized button sprite.
 */
using UnityEngine;

public class ErrorTimeOut : ErrorApiFaild
{
	protected override void Awake()
	{
		SEPlay("Error");
		transform.FindChild("ErrorCodeTitle").GetComponent<UILabel>().text = textErrorTitle();
		transform.FindChild("ErrorString").GetComponent<UILabel>().text = textErrorString();
		GameObject retry = transform.FindChild("ButtonRetry").gameObject;
		UIEventListener.Get(retry).onClick = OnClickRetry;
		GameObject close = transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(close).onClick = OnClickClose;
		UISprite okSprite =retry.transform.FindChild("Background/BtnSpriteJp").GetComponent<UISprite>();
		UISprite closeSprite =close.transform.FindChild("Background/BtnSpriteJp").GetComponent<UISprite>();
		okSprite.spriteName = Util.L10nSpriteNameAddSuffix("ok_m{0}");
		closeSprite.spriteName = Util.L10nSpriteNameAddSuffix("close_m{0}");
	}
}
