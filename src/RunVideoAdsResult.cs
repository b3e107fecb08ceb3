/*
 * Shows the rewards granted by a video ad, read from "RunVideoAds.Rewards" in RefCache, with a bag
 * message in extra-rewards mode. OK advances the run dialog sequence and loads the Menu scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunVideoAdsResult : DialogBase
{
	protected override void Awake()
	{
		UILabel label = transform.FindChild("BG/innerBG/Label1").GetComponent<UILabel>();
		UILabel label2 = transform.FindChild("BG/innerBG/Label2").GetComponent<UILabel>();
		label.text = L10n.Get("プレゼントをゲットしたよ！");
		label2.text = L10n.Get("※じゅしん箱で受け取れます");
		// RunVideoAds stores this list just before queuing this dialog.
		SetReward(RefCache.Get<List<object>>("RunVideoAds.Rewards"));

		// Extra-rewards mode swaps the main label for the bag message.
		if (RefCache.Contains("RunVideoAds.ExtraRewards") && RefCache.Get<string>("RunVideoAds.ExtraRewards").ToBool())
		{
			UILabel label3 = transform.FindChild("BG/innerBG/BagLabel").GetComponent<UILabel>();
			label3.text = L10n.Get("ようちえんバッグをゲットしたよ!\nもう一回ランしよう!");
			gameObject.transform.FindChild("BG/innerBG/Label1").gameObject.SetActive(false);
			gameObject.transform.FindChild("BG/innerBG/BagLabel").gameObject.SetActive(true);
		}

		GameObject gObject = gameObject.transform.FindChild("BG/ButtonOk").gameObject;
		UIEventListener.Get(gObject).onClick = Close;
	}

	public void SetReward(List<object> listRewards)
	{
		List<Dictionary<string, object>> rewards = Util.ConvertListObjectToDictionary(listRewards);
		if (rewards.Count > 0)
		{
			// Same layout as RunVideoAds: at most 3 rewards, with the grid at x = (count - 1) ×
			// -100, e.g. -200 for three.
			int rewardDataCnt = (rewards.Count > 3) ? 3 : rewards.Count;

			GameObject rewardObj = transform.FindChild("BG/innerBG/Reward").gameObject;
			UIGrid rewardGrid = transform.FindChild("BG/innerBG/Reward/Grid").GetComponent<UIGrid>();
			Vector3 rePos = rewardGrid.gameObject.transform.localPosition;
			rePos.x = ((rewardDataCnt - 1) * -100);
			rewardGrid.gameObject.transform.localPosition = rePos;

			int num = 1;
			foreach (Dictionary<string, object> reward in rewards)
			{
				GameObject itemObj = rewardGrid.transform.FindChild(string.Format("Reward{0}", num)).gameObject;
				RewardView view = new RewardView(reward["item_id"].ToInt(), reward["kind"].ToInt(), reward["item_num"].ToInt());
				view.SetImageToItemSize(itemObj, RewardView.ImageType.Enable, "l");

				itemObj.transform.FindChild("list/LabelAmount").GetComponent<UILabel>().text = string.Format("{0:#,0}", reward["item_num"].ToInt());
				itemObj.SetActive(true);

				// Stops after the third reward, since only slots Reward1 to Reward3 are used.
				if (++num > 3)
				{
					break;
				}
			}
			rewardGrid.repositionNow = true;
			rewardObj.SetActive(true);
		}
	}

	public override void Close(GameObject go)
	{
		// ShowDialog(null) opens any pending dialog or runs the registered cleanup; then this
		// dialog is destroyed and the Menu scene loads.
		RunDialogController.ShowDialog(null);
		Destroy(this.gameObject);
		SceneLoader.LoadLevel("Menu", false);
	}
}
