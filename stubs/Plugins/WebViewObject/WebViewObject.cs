// Stand-in for WebViewObject (the native web view plug-in, gree unity-webview). This machine
// has no web view: it shows nothing, prints each URL it is asked to load, and no page ever
// calls back.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool v)
    {
    }

    public void LoadURL(string url)
    {
        Debug.Log("WebViewObject: LoadURL " + url);
    }

    public void EvaluateJS(string js)
    {
    }
}
