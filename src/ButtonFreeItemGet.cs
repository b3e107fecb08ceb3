/*
 * Button that publishes Ad.Open.FreeItemGet on click, skipping the base loading check and the
 * PostOnClick hook.
 */
using Kuchen;
using UnityEngine;

public class ButtonFreeItemGet : ButtonBase
{
    protected override string onClickTopic
    {
        get
        {
            return "Ad.Open.FreeItemGet";
        }
    }

    protected override void OnClick()
    {
        this.Publish(onClickTopic);
    }
}
