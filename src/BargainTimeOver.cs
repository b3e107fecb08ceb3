/*
 * Dialog with two localized notice lines and a close button. Closing it runs the bargainRefresh
 * callback when one is set, then plays the select sound and closes through DialogBase.
 */
using UnityEngine;

public class BargainTimeOver : DialogBase
{
	public BargainRefresh bargainRefresh;

	public void Draw()
	{
		var buttonClose = transform.FindChild("btn1").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;

		transform.FindChild("Label1").GetComponent<UILabel>().text = L10n.Get("ただいま商品を入れかえています。");
		transform.FindChild("Label2").GetComponent<UILabel>().text = L10n.Get("この画面を閉じると、こうしんされるよ！");
	}

	public override void Close(GameObject go)
	{
		if (bargainRefresh!=null)
		{
			// BargainTop supplies its Refresh here, so closing schedules a condition reload.
			bargainRefresh();
		}

		AudioPlayer.PlaySingleSE("Select");
		base.Close(gameObject);
	}
}
