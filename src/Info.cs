/*
 * News dialog. Awake picks a localized title sprite and subscribes to WebViewer.Response messages.
 * When a message contains a URL, its player placeholders are filled in and it is opened in the
 * system browser. The dialog closes either with a voice clip or after hiding its WebView.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Kuchen;

public class Info : DialogBase
{
	protected override void Awake ()
	{
		var spriteTtl = gameObject.transform.FindChild ("Title/TtlSpriteJp").GetComponent<UISprite> ();
		spriteTtl.spriteName = GetTitleL10nSpriteName ();

		SetSubscribe ();
	}
	
	private string GetTitleL10nSpriteName ()
	{
		if (!GamePlayerPrefs.KeyExists (GamePlayerPrefs.Language)) {
			// 言語未選択は英語
			return "ttl_news_en";
		}
		// The saved language is an int of the Lang enum; int.Parse throws if the stored text is
		// not a number.
		LanguageSelectBase.Lang value = (LanguageSelectBase.Lang)int.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.Language));
		// Ja and Es have their own sprites; every other language, like the unset case, uses the
		// English one.
		switch (value) {
		case LanguageSelectBase.Lang.Ja:
			return "ttl_news_jp";
		case LanguageSelectBase.Lang.Es:
			return "ttl_news_es";
		default:
			return "ttl_news_en";
		}
	}

	public void CloseWithWebView ()
	{
		transform.Find ("WebView").GetComponent<WebViewController> ().HideView ();
		CloseWindow ();
	}
	
	public void OnClickClose ()
	{
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Close);
		Close (gameObject);
	}

	private void SetSubscribe ()
	{
		this.Subscribe<string> ("WebViewer.Response", (message) => {
			MessageFromWebViewer (message);
		});
	}
	
	private void MessageFromWebViewer (string message)
	{
		// The regex only checks that a URL appears somewhere in the message, but the whole message
		// is then passed to System.Uri, which throws if it is not a single valid URI.
		var r = new Regex ("http(s)?://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?");
		var m = r.Match (message);
		if (m.Success) {
			message = ReplaceMessage (message);
			var uri = new System.Uri (message);
			Application.OpenURL (uri.AbsoluteUri);
		}
	}
	
	private string ReplaceMessage (string message)
	{
		message = message.Replace ("#PLAYER_ID#", GameData.appPlayerId.ToString ());
		message = message.Replace ("#NICKNAME#", GameData.userData.GetString (Api.Key.Nickname));
		return message;
	}
}
