/*
 * Video-ad reward dialog for runs. Awake fills the labels, wires Close and OK and registers
 * cleanup for when the last run dialog closes. It also requests the reward list from the server.
 * OK plays a video only after that request has shown its rewards. The ad result either returns to
 * the menu or claims the reward and queues the result dialog, which reads the rewards from
 * RefCache. Extra-rewards mode, read from RefCache, swaps the labels and is sent with both
 * requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunVideoAds : MonoBehaviour {
	private bool rewardSetFinished;
	private bool isExtraRewards;

	private static Action anp;

	void Awake()
	{
		UILabel label = transform.FindChild("BG/innerBG/Label").GetComponent<UILabel>();
		UILabel label3 = transform.FindChild("BG/innerBG/Label3").GetComponent<UILabel>();
		UILabel label4 = transform.FindChild("BG/innerBG/BagLabel1").GetComponent<UILabel>();
		UILabel label5 = transform.FindChild("BG/innerBG/BagLabel2").GetComponent<UILabel>();

		label.text = L10n.Get("どうがを見てプレゼントをゲットしよう！");
		label3.text = L10n.Get("※どうがを再生すると音声が流れますのでご注意下さい。\n※どうがが見れる回数は毎日AM6:00にリセットされます。\n※どうがが見れる回数は「ボーナス」とは別カウントになります。");
		label4.text = L10n.Get("ようちえんバッグがなくなったよ！");
		label5.text = L10n.Get("どうがを見てバッグをゲットしよう！");

		GameObject gObject = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(gObject).onClick = Close;

		GameObject gObject2 = gameObject.transform.FindChild("BG/ButtonOk").gameObject;
		UIEventListener.Get(gObject2).onClick = ShowVideo;

		// Runs only when RunDialogController finds no further dialog; it clears pooled objects and
		// the whole RefCache.
		RunDialogController.SetOnClosedLastDialog(() =>
		                                          {
			PoolContainer.DestroyUnusedObjects();
			RefCache.Clear();
		});

		// Extra-rewards mode replaces the main label with the two bag labels.
		if (RefCache.Contains("RunVideoAds.ExtraRewards") && RefCache.Get<string>("RunVideoAds.ExtraRewards").ToBool())
		{
			transform.FindChild("BG/innerBG/Label").gameObject.SetActive(false);
			transform.FindChild("BG/innerBG/BagLabel1").gameObject.SetActive(true);
			transform.FindChild("BG/innerBG/BagLabel2").gameObject.SetActive(true);
			this.isExtraRewards = true;
		}

		StartCoroutine("VideoRunRewardInfo");
	}

	private IEnumerator VideoRunRewardInfo()
	{
		Dictionary<string, string> sendParam = new Dictionary<string, string>
		{
			{ "is_extra_rewards", isExtraRewards.ToString() }
		};

		// Passed through to the server only when the key is present.
		if (RefCache.Contains("RunVideoAds.adsAvailableResult"))
		{
			sendParam.Add("ads_available_result", RefCache.Get<string>("RunVideoAds.adsAvailableResult"));
		}

		var req = RequestController.Create(Api.RequestApi.RunVideoRewardInfo, sendParam);
		req.errorDialogParent = gameObject;
		// API errors open no dialog from the request itself and are shown explicitly below; on
		// failure rewardSetFinished stays false, so OK does nothing.
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());

		if (req.error)
		{
			req.OpenErrorDailog();
			yield break;
		}

		SetReward((List<object>)req.apiResult["rewards"]);
		// Cached for reuse; RunVideoRewardGet later overwrites it with the rewards actually
		// granted.
		RefCache.Set("RunVideoAds.Rewards", (List<object>)req.apiResult["rewards"]);
		yield return null;
	}

	private void SetReward(List<object> listRewards)
	{
		List<Dictionary<string, object>> rewards = Util.ConvertListObjectToDictionary(listRewards);
		if (rewards.Count > 0)
		{
			// At most 3 rewards are shown.
			int rewardDataCnt = (rewards.Count > 3) ? 3 : rewards.Count;

			GameObject rewardObj = transform.FindChild("BG/innerBG/Reward").gameObject;
			UIGrid rewardGrid = transform.FindChild("BG/innerBG/Reward/Grid").GetComponent<UIGrid>();
			Vector3 rePos = rewardGrid.gameObject.transform.localPosition;
			// Offsets the grid for the count shown: 1 reward gives x = 0, 2 give -100, 3 give
			// -200.
			rePos.x = ((rewardDataCnt - 1) * -100);
			rewardGrid.gameObject.transform.localPosition = rePos;

			int num = 1;
			foreach (Dictionary<string, object> reward in rewards)
			{
				// Slots are named Reward1 to Reward3, matching num.
				GameObject itemObj = rewardGrid.transform.FindChild(string.Format("Reward{0}", num)).gameObject;
				RewardView view = new RewardView(reward["item_id"].ToInt(), reward["kind"].ToInt(), reward["item_num"].ToInt());
				view.SetImageToItemSize(itemObj, RewardView.ImageType.Enable, "l");

				itemObj.transform.FindChild("list/LabelAmount").GetComponent<UILabel>().text = string.Format("{0:#,0}", reward["item_num"].ToInt());
				itemObj.SetActive(true);

				// Stops after the third reward, matching the cap above.
				if (++num > 3)
				{
					break;
				}
			}
			rewardGrid.repositionNow = true;
			rewardObj.SetActive(true);
		}	
		// Set even for an empty list, so OK still works when there is nothing to show.
		this.rewardSetFinished = true;	
	}

	public void Close(GameObject go)
	{
		// ShowDialog(null) opens any pending dialog or runs the registered cleanup; then this
		// dialog is destroyed and the Menu scene loads.
		RunDialogController.ShowDialog(null);
		Destroy(this.gameObject);
		SceneLoader.LoadLevel("Menu", false);
	}

	private void ShowVideo(GameObject go)
	{
		if (!this.rewardSetFinished)
		{
			return;
		}
		AdVideoManager.AdShow(AdVideoManager.Zone.Run, AdResultCallback);
		GameObject BG = transform.FindChild("BG").gameObject;
		// Hides the dialog's background while the ad plays.
		BG.SetActive(false);
	}

	private void AdResultCallback(AdVideoManager.AdType adType, AdVideoManager.ShowResult showResult)
	{
		StartCoroutine(RunVideoRewardGet(adType, showResult));
	}

	private IEnumerator RunVideoRewardGet(AdVideoManager.AdType adType, AdVideoManager.ShowResult showResult)
	{
		// ムービーの再生が終了していなかったら遷移処理はせずにメニューに戻る
		if (showResult != AdVideoManager.ShowResult.Finished)
		{
			Close(gameObject);
			yield break;
		}

		Dictionary<string, string> sendParam = new Dictionary<string, string>
		{
			{ "ad_type", ((int)adType).ToString() },
			{ "is_extra_rewards", isExtraRewards.ToString() }
		};

		var req = RequestController.Create(Api.RequestApi.RunVideoRewardGet, sendParam);
		req.errorDialogParent = gameObject;
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());

		if (req.error)
		{
			req.OpenErrorDailog();
			yield break;
		}

		// Queued rather than pushed, so any stacked dialog paths still come first.
		RunDialogController.Enqueue ("RunDialog/VideoAdsResult");
		RefCache.Set("RunVideoAds.Rewards", (List<object>)req.apiResult["rewards"]);

		// Passing this object lets ShowDialog destroy this dialog once the result dialog opens.
		RunDialogController.ShowDialog(this.gameObject);
		yield return null;
	}
}
