/*
 * Creates a native web view next to this object, sized by margins converted from UI units to
 * screen pixels. It loads a page under the configured API base with a language query added.
 * DrawWebView initializes the view hidden, loads the page and applies the margins. It then starts
 * a coroutine that signals the page through JavaScript and shows the view after a short delay.
 * Messages from the page are republished as "WebViewer.Response" events, and subclasses override
 * SetMargins and Start.
 */
using UnityEngine;
using System.Collections;
using Kuchen;

public class WebViewController : MonoBehaviour
{
    WebViewObject webViewObject;
    public Margins margins;
    /// <summary>
    /// These are the pixel margins actually passed to the web view, filled in by SetMargins from
    /// the UI-space margins field.
    /// </summary>
    protected Margins margins__ = new Margins();
    float scale;
    float heightOffset;
    public string url = string.Empty;

    string apiURL
    {
        get
        {
            return Config.Get("Url", "Api");
        }
    }

    protected virtual void Start()
    {
        DrawWebView();
    }

    protected void DrawWebView()
    {
        GameObject obj = new GameObject("WebViewObject");
        webViewObject = obj.AddComponent<WebViewObject>();
        // Parenting it to this object's parent makes it a sibling of this object.
        webViewObject.transform.parent = this.transform.parent;
        webViewObject.transform.localPosition = Vector3.zero;
        webViewObject.Init(
            cb: CallFromWebView,
            transparent: false,
            ua: "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
            err: null,
            ld: null,
            enableWKWebView: false);
        webViewObject.SetVisibility(false);
        // Show must run after webViewObject is assigned, because it returns early while that is
        // null.
        Show();
        SetMargins();
        webViewObject.SetMargins(margins__.left, margins__.top, margins__.right, margins__.bottom);
        StartCoroutine("Visibility");
    }

    protected virtual void SetMargins()
    {
        GameObject uiRootObject = GameObject.Find("UI Root");
        UIRoot uiRoot = uiRootObject.GetComponent<UIRoot>();
        UIRootScale uiRootScale = uiRootObject.GetComponent<UIRootScale>();
        // For example, a 1280-pixel-high screen with manualHeight 640 gives scale 2. Half the gap
        // between the two manual heights is added to the top and bottom margins.
        scale = (float)Screen.height / uiRoot.manualHeight;
        heightOffset = (uiRoot.manualHeight - uiRootScale.manualHeight) / 2f;

        // Each side is rounded down to whole pixels after scaling.
        int left = Mathf.FloorToInt(margins.left * scale);
        int top = Mathf.FloorToInt((margins.top + heightOffset) * scale);
        int right = Mathf.FloorToInt(margins.right * scale);
        int bottom = Mathf.FloorToInt((margins.bottom + heightOffset) * scale);

        margins__.left = left;
        margins__.top = top;
        margins__.right = right;
        margins__.bottom = bottom;
    }

    public void Show()
    {
        if (string.IsNullOrEmpty(url)) { return; }

        if (webViewObject == null) { return; }
        

        // The base and url are joined with no separator. lang is joined with & when url already
        // has a query, e.g. "page?id=1" becomes base + "page?id=1&lang=2".
        string queryPattern = url.IndexOf("?") >= 0 ? "{0}{1}&lang={2}" : "{0}{1}?lang={2}";
        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))
        {
            webViewObject.LoadURL(string.Format(queryPattern, apiURL, url, GamePlayerPrefs.Get(GamePlayerPrefs.Language)));
        }
        else
        {
            // When no language is stored, lang is sent as 999.
            webViewObject.LoadURL(string.Format(queryPattern, apiURL, url, 999));
        }
    }

    public void HideView()
    {
        if (webViewObject == null) { return; }

        webViewObject.SetVisibility(false);
    }

    public void OpenView()
    {
        if (webViewObject == null) { return; }

        webViewObject.SetVisibility(true);
    }

    private void CallFromWebView(string message)
    {
        this.Publish<string>("WebViewer.Response", message);
    }

    private IEnumerator Visibility()
    {
        if (webViewObject == null) { yield break; }

        // The page is notified first, and the view is shown only after a 0.1 second wait.
        webViewObject.EvaluateJS("Unity.webviewStandbyOk();");
        yield return new WaitForSeconds(0.1f);
        webViewObject.SetVisibility(true);
    }

    [System.Serializable]
    public class Margins
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
