/*
 * Dialog whose SetRewardId appends the reward id to its child web view's URL as an id query
 * parameter, and whose CloseWithWebView hides that view before closing.
 */
using UnityEngine;

public class ComebackReward : DialogBase
{
    public void SetRewardId(int ComebackRewardId)
    {
        WebViewController webView = this.transform.Find("WebView").GetComponent<WebViewController>();
        webView.url = string.Format("{0}?id={1}", webView.url, ComebackRewardId);
    }

    public void CloseWithWebView()
    {
        this.transform.Find("WebView").GetComponent<WebViewController>().HideView();
        this.OnClickClose();
    }

    public void OnClickClose()
    {
        this.Close(this.gameObject);
    }
}
