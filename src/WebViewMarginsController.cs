/*
 * Fits the web view to the rectangle of an assigned UI widget instead of the configured margins.
 * When no widget is set, it falls back to the base calculation.
 */
using UnityEngine;

public class WebViewMarginsController : WebViewController
{
    public UIWidget uiWidget;

    protected override void SetMargins()
    {
        if(uiWidget == null)
        {
            base.SetMargins();
            return;
        }

        float width = Screen.width * uiWidget.root.pixelSizeAdjustment;
        float height = Screen.height * uiWidget.root.pixelSizeAdjustment;

        // Each margin is half the free space around the widget, shifted by the widget's offset
        // from center. For example, width 1000 and a 600-wide widget at x 50 give left 250 and
        // right 150 in UI units.
        var x = ((width - uiWidget.localSize.x) / 2f) + uiWidget.transform.localPosition.x;
        var x_ = ((width - uiWidget.localSize.x) / 2f) - uiWidget.transform.localPosition.x;
        // The top margin subtracts y because a widget placed higher has a positive y and leaves
        // less space above it.
        var y = ((height - uiWidget.localSize.y) / 2f) - uiWidget.transform.localPosition.y;
        var y_ = ((height - uiWidget.localSize.y) / 2f) + uiWidget.transform.localPosition.y;

        // The screen-to-manual height ratio converts UI units to pixels, and each side is rounded
        // up.
        var offsetWidth = (float)Screen.height / uiWidget.root.manualHeight;

        margins__.left = Mathf.CeilToInt(x * offsetWidth);
        margins__.right = Mathf.CeilToInt(x_ * offsetWidth);
        margins__.top = Mathf.CeilToInt(y * offsetWidth);
        margins__.bottom = Mathf.CeilToInt(y_ * offsetWidth);
    }
}
