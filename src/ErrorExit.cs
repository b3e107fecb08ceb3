/*
 * A connection-failure dialog with only a close button: Awake repeats the parent's labels and
 * sound, without calling the parent Awake, and wires ButtonClose to the finish handler instead of
 * retry.
 */
using UnityEngine;

public class ErrorExit : ErrorApiFaild
{
	protected override void Awake()
	{
		SEPlay("Error");
		transform.FindChild("ErrorCodeTitle").GetComponent<UILabel>().text = textErrorTitle();
		transform.FindChild("ErrorString").GetComponent<UILabel>().text = textErrorString();
		GameObject close = transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(close).onClick = OnClickClose;
		UISprite okSprite = close.transform.FindChild("Background/BtnSpriteJp").GetComponent<UISprite>();
		okSprite.spriteName = Util.L10nSpriteNameAddSuffix("ok_m{0}");
	}
}
