/*
 * Defers creating the web view until Draw is called, and creates it at most once.
 */
using UnityEngine;

public class WebViewSettingController : WebViewMarginsController
{
    private bool isDraw = false;

    /// <summary>
    /// This empty override stops drawing from happening on start.
    /// </summary>
    protected override void Start()
    {

    }

    public void Draw()
    {
        if (isDraw)
        {
            return;
        }
        isDraw = true;
        DrawWebView();
    }
}
