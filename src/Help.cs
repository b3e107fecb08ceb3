/*
 * Help dialog that shows its Inquiry child only when Util.IsInquiryPermit is true. The inquiry
 * button opens the URL configured under Url/Inquiry in the system browser. It closes either with a
 * voice clip or after hiding its WebView.
 */
using UnityEngine;

public class Help : DialogBase
{
	protected override void Awake ()
	{
		// Inquiryボタンの表示制御
		var inquiryGameObject = transform.FindChild ("Inquiry").gameObject;

		if (Util.IsInquiryPermit ()) {
			inquiryGameObject.SetActive (true);
		} else {
			inquiryGameObject.SetActive (false);
		}
	}

	public void OnClickInquiry ()
	{
		// System.Uri throws if the configured value is not a valid absolute URI.
		var uri = new System.Uri (Config.Get ("Url", "Inquiry"));
		Application.OpenURL (uri.AbsoluteUri);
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
}
