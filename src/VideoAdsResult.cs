/*
 * Shows the reward-received dialog. Awake sets its two labels and closes on OK. SetReward, called
 * by the opener after the reward request, lays out up to three rewards in slots Reward1 to
 * Reward3. Then, if a MenuController is in the scene, it hands that controller the new ad list and
 * remaining count.
 */
using System.Collections.Generic;

using UnityEngine;

using Kuchen;

public class VideoAdsResult : DialogBase
{
	protected override void Awake() {
		/*文言設定2行まで*/
		UILabel message1 = transform.FindChild ("BG/innerBG/Label1").GetComponent<UILabel> ();
		UILabel message2 = transform.FindChild ("BG/innerBG/Label2").GetComponent<UILabel> ();
		message1.text = L10n.Get("プレゼントをゲットしたゾ！");
		message2.text = L10n.Get ("※じゅしん箱におくられたゾ");

		GameObject buttonOk = base.gameObject.transform.FindChild ("BG/ButtonOk").gameObject;
		UIEventListener.Get (buttonOk).onClick = this.Close;
	}

	public void SetReward(List<object> listRewards, List<object> videoAdList, int videoAdLimit)
	{
		var list = Util.ConvertListObjectToDictionary(listRewards);
		if (0 < list.Count) {
			var itemsCount = (list.Count > 3) ? 3 : list.Count;
			var parentReward = transform.FindChild ("BG/innerBG/Reward").gameObject;
			var rewardGrid = transform.FindChild ("BG/innerBG/Reward/Grid").GetComponent<UIGrid> ();
			var pos = rewardGrid.gameObject.transform.localPosition;
			// Centres the filled slots: 1 reward gives x 0, 2 give -100, and 3 or more give -200.
			pos.x = (itemsCount - 1) * -100;
			rewardGrid.gameObject.transform.localPosition = pos;

			int i = 1;
			foreach (var e in list) {
				GameObject rewardObj = rewardGrid.transform.FindChild (string.Format("Reward{0}", i)).gameObject;
				var rewardView = new RewardView (
					e ["item_id"].ToInt (),
					e ["kind"].ToInt (),
					e ["item_num"].ToInt ());
				rewardView.SetImageToItemSize (rewardObj, RewardView.ImageType.Enable, "l");
				rewardObj.transform.FindChild ("list/LabelAmount").GetComponent<UILabel> ().text = string.Format ("{0:#,0}", e ["item_num"].ToInt ());
				rewardObj.SetActive (true);
				if (++i > 3) {
					break;
				}
			}
			rewardGrid.repositionNow = true;
			parentReward.SetActive (true);

		}

		var menuController = GameObject.Find ("MenuController");
		if (menuController != null) {
			// The ad list for the Menu zone is stored before the refresh, and both steps are
			// skipped when no MenuController exists.
			AdVideoManager.SetAdTypeList(AdVideoManager.Zone.Menu, videoAdList);
			menuController.GetComponent<MenuController> ().RefreshVideoAds (videoAdLimit);
		}

	}

	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
}
