/*
 * Button that publishes Ad.Open.OfferWall with its serialized placement, which AdWallOpenManager
 * receives; its click skips the base loading check and PostOnClick.
 */
using Kuchen;
using QuaveRio.Tapjoy;
using UnityEngine;

public class ButtonOfferWall : ButtonBase
{
    /// <summary>
    /// プレースメント名
    /// </summary>
    public TapjoyPlacement.Placement placement;

    protected override string onClickTopic
    {
        get
        {
            return "Ad.Open.OfferWall";
        }
    }

    protected override void OnClick()
    {
        this.Publish(onClickTopic,placement);
    }
}
