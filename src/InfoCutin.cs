/*
 * Shows a queue of notice pages one at a time in a WebView. ShowNotice receives the queue of ids
 * and a Type, then shows the first page. Each button press shows the next id, or hides the view
 * and closes once the queue is empty. Every shown id is saved as the last seen one under a pref
 * key chosen by Type. After each page, presses are ignored for one second. Links sent from the
 * page are handled as in Info: placeholders are filled and the URL opens externally.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Kuchen;

public class InfoCutin : DialogBase
{
	public enum Type{
		Normal = 0,
		Extra = 1
	}
	
	private GameObject buttonRight;
	private GameObject buttonLeft;
	/// <summary>
	/// Replaced by the queue passed to ShowNotice and consumed by Dequeue, so the caller's queue
	/// empties as notices are shown.
	/// </summary>
	private Queue<int> queueNotice = new Queue<int> ();
	
	WebViewController webViewController;
	string baseUrl;
	Type noticeType;
	/// <summary>
	/// Gates NextShowOrClose: it is false for one second after each page is shown and true
	/// otherwise.
	/// </summary>
	bool isCloseButton;
	
	protected override void Awake ()
	{
		buttonRight = transform.FindChild ("BG/Button").gameObject;
		buttonLeft = transform.FindChild ("BG/ButtonLeft").gameObject;
		webViewController = transform.Find ("WebView").GetComponent<WebViewController> ();
		// The base URL is captured once, because ShowNotice overwrites webViewController.url;
		// without this, each page would append its query to the previous page's URL.
		baseUrl = webViewController.url;
		
		UIEventListener.Get (buttonRight).onClick = NextShowOrClose;
		UIEventListener.Get (buttonLeft).onClick = NextShowOrClose;
		
		buttonRight.SetActive (false);
		buttonLeft.SetActive (false);
		
		SetSubscribe ();
	}
	
	void ShowNotice (string url)
	{
		webViewController.url = url;
		webViewController.Show ();
	}
	
	public void ShowNotice (Queue<int> queueNotice_, Type noticeType_)
	{
		queueNotice = queueNotice_;
		noticeType = noticeType_;
		
		// Opens the gate so the first page appears at once. For example, queue {5, 7} with Normal
		// shows baseUrl?id=5 and saves "5"; a press one second later shows id=7; the next press
		// finds the queue empty and closes.
		isCloseButton = true;
		NextShowOrClose (gameObject);
	}
	
	public void NextShowOrClose (GameObject go)
	{
		if (!isCloseButton) {
			return;
		}
		
		if (queueNotice.Count > 0) {
			isCloseButton = false;
	
			var id = queueNotice.Dequeue ();
			
			string infoURL;
			string lastIdSaveKey;
			// Normal pages use the id query and the right button, Extra pages use extraId and the
			// left button; the default case behaves like Normal.
			switch (noticeType) {
			case Type.Normal:
				infoURL = string.Format ("{0}?id={1}", baseUrl, id);
				lastIdSaveKey = GamePlayerPrefs.LastNoticeId;

				buttonLeft.SetActive (false);
				buttonRight.SetActive (true);
					
				break;
			case Type.Extra:
				infoURL = string.Format ("{0}?extraId={1}", baseUrl, id);
				lastIdSaveKey = GamePlayerPrefs.LastNoticeExtraId;

				buttonRight.SetActive (false);
				buttonLeft.SetActive (true);
					
				break;
			default:
				infoURL = string.Format ("{0}?id={1}", baseUrl, id);
				lastIdSaveKey = GamePlayerPrefs.LastNoticeId;

				buttonLeft.SetActive (false);
				buttonRight.SetActive (true);
					
				break;
			}
			
			ShowNotice (infoURL);
			
			//最後に表示したものを保存
			GamePlayerPrefs.Save (lastIdSaveKey, id.ToString ());
			// Started by name; it reopens the gate after one second so a fast double press cannot
			// skip a notice.
			StartCoroutine ("CloseButtonEnable");
		} else {
			// An empty queue, including one passed in empty, hides the WebView and closes this
			// dialog.
			webViewController.HideView ();
			Close (go);
		}
	}
	
	IEnumerator CloseButtonEnable ()
	{
		yield return new WaitForSeconds (1);
		isCloseButton = true;
	}
	
	private void SetSubscribe ()
	{
		this.Subscribe<string> ("WebViewer.Response", (message) => {
			MessageFromWebViewer (message);
		});
	}
	
	private void MessageFromWebViewer (string message)
	{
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
