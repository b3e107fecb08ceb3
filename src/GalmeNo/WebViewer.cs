/*
 * Shows a native web view inside this RectTransform's screen area. Start sets up the WebViewObject
 * with a callback, loads currentURL and shows the view half a second later. Every load prefixes
 * the configured API URL and appends a lang query parameter. Show fits the view's margins to the
 * rect's corners, Hide and OnDisable make it invisible, and page messages are republished on the
 * WebViewer.Response topic.
 */
using UnityEngine;
using Kuchen;
using GalmeNo.Topic;

namespace GalmeNo
{
	/// <summary>
	/// Web viewer.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(WebViewObject))]
	public class WebViewer : MonoBehaviour
	{
		[SerializeField]
		string currentURL;
		WebViewObject viewer;
		bool isEnableViewer;
		/// <summary>
		/// The value is read from Config on every access and becomes the prefix of every loaded
		/// URL.
		/// </summary>
		string apiURL { get { return Config.Get("Url", "Api"); } }
		System.Collections.IEnumerator RenderDelay(float secconds)
		{
			var wait = new WaitForSeconds(secconds);
			yield return wait;
			
			Show ();
		}
		
		/// <summary>
		/// The separator depends on currentURL alone: "news?id=3" gives api +
		/// "news?id=3&amp;lang=…", and "news" gives api + "news?lang=…".
		/// </summary>
		string format
		{
			get
			{
				// すでにクエリーが入っている場合
				return (currentURL.IndexOf ("?") >= 0) ? "{0}{1}&lang={2}" : "{0}{1}?lang={2}";
			}
		}
		
		string language
		{
			get
			{
				// "999" is sent when no language preference has been saved.
				return GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language) ? GamePlayerPrefs.Get (GamePlayerPrefs.Language) : "999";
			}
		}

		void Awake()
		{
			isEnableViewer = false;
		}
		
		// Use this for initialization
		void Start ()
		{
			// Viewerを作成&初期化する
			viewer = GetComponent<WebViewObject> ();
			// CallFromWebView is registered here as the receiver of messages from the page.
			viewer.Init (CallFromWebView, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53", null, null, false);

			OpenURL (currentURL);
			// Show runs 0.5 seconds after the load request, once the coroutine's wait ends.
			StartCoroutine (RenderDelay (0.5f));
		}

		void OnDisable()
		{
			Hide();
		}

		/// <summary>
		/// URLを開く
		/// </summary>
		/// <param name="url">URL.</param>
		public void OpenURL(string url)
		{
			// A null or empty URL is ignored, and the previous currentURL is kept.
			if (string.IsNullOrEmpty (url)) { return; }

			currentURL = url;
			// Load uses the viewer assigned in Start, so OpenURL needs Start to have run first.
			Load ();
		}
		
		/// <summary>
		/// Viewerの表示
		/// </summary>
		public void Show()
		{
			// Show may run before Start sets the viewer; UpdatePosition needs it set.
			if (viewer == null) { return; }
			UpdatePosition ();
			viewer.SetVisibility (true);
		}

		public void Hide()
		{
			if (viewer == null) { return; }
			viewer.SetVisibility (false);
		}

		/// <summary>
		/// 表示領域を設定する
		/// </summary>
		void UpdatePosition()
		{
			var rectTransform = GetComponent<RectTransform>();

			Vector3[] corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);

			// The world corners are treated as screen pixels and rounded up, so an x of 99.2
			// becomes 100.
			var l = Mathf.CeilToInt(Mathf.Min(
				corners[0].x,
				corners[1].x,
				corners[2].x,
				corners[3].x));
			
			var r = Mathf.CeilToInt(Mathf.Max(
				corners[0].x,
				corners[1].x,
				corners[2].x,
				corners[3].x));
			
			var t = Mathf.CeilToInt(Mathf.Min(
				corners[0].y,
				corners[1].y,
				corners[2].y,
				corners[3].y));
			
			var b = Mathf.CeilToInt(Mathf.Max(
				corners[0].y,
				corners[1].y,
				corners[2].y,
				corners[3].y));

			var left   = l;
			// For example, a rect spanning x 100 to 980 on a 1080-wide screen gives left 100 and
			// right 100.
			var right  = Screen.width - r;
			var bottom = Screen.height - b;
			var top    = t;

			viewer.SetMargins(left, bottom, right, top);
			// The viewer counts as enabled only after its first positioning, which happens in
			// Show.
			isEnableViewer = true;
		}

		public bool IsEnableViewer()
		{
			if (viewer == null) { return false; }
			return isEnableViewer;
		}

		/// <summary>
		/// URLの読み込み
		/// </summary>
		void Load()
		{
			viewer.LoadURL (string.Format(format, apiURL, currentURL, language));
		}

		void CallFromWebView(string message)
		{
			this.Publish(Topic.WebViewer.Response, message);
		}
	}
}
