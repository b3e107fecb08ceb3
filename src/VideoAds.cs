/*
 * Shows a video-ad dialog. On wake it fetches the remaining view count and up to three rewards
 * from the server. Once those are set, the OK button hides the dialog, plays an ad and polls for
 * its result. A finished ad triggers a reward request whose response updates the menu's presents,
 * opens the result dialog and closes this one; any other result refreshes the menu with the
 * unchanged count and closes. SetVideoAdsType supplies the ad list and type that the reward
 * request reports back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Api;
using Kuchen;
using UnityEngine;

public class VideoAds : DialogBase
{
	private AdVideoManager.AdType selectAdType;

	protected override void Awake()
	{
		/*文言設定3行まで*/
		UILabel message1 = transform.FindChild ("BG/innerBG/Label").GetComponent<UILabel> ();
		UILabel message3 = transform.FindChild("BG/innerBG/Label3").GetComponent<UILabel>();
		message1.text = L10n.Get ("どうがを見てプレゼントをゲットしよう！");
		message3.text = L10n.Get("※どうがを再生すると音声が流れますのでご注意下さい。\n※どうがが見れる回数は毎日AM6:00にリセットされます。\n※プレゼントはじゅしん箱で受け取れます。");

		GameObject buttonCancel = base.gameObject.transform.FindChild ("BG/ButtonClose").gameObject;
		GameObject buttonOk = base.gameObject.transform.FindChild ("BG/ButtonOk").gameObject;

		UIEventListener.Get (buttonCancel).onClick = this.Close;
		UIEventListener.Get (buttonOk).onClick = this.ShowVideo;

		// Coroutines here are started by name, so renaming VideoRewardInfo, VideoWaitFinish or
		// VideoRewardGet breaks them without a compile error.
		StartCoroutine("VideoRewardInfo");
	}


	private List<object> videoAdList = new List<object>();

	public void SetVideoAdsType(AdVideoManager.AdType selectAdType, List<object> videoAdList__)
	{
		this.selectAdType = selectAdType;
		this.videoAdList = videoAdList__;
	}


	private List<object> videoRewards = new List<object>();
	private int videoLimitNum;
	private bool rewardSetFinished;


	//---get status
	private IEnumerator VideoRewardInfo()
	{
		var req = RequestController.Create(RequestApi.VideoRewardInfo);

		req.errorDialogParent = gameObject;
		// The automatic error dialog is turned off and opened by hand below; on error
		// rewardSetFinished stays false, so the OK button does nothing.
		req.openErrorDialogApi = false;

		yield return StartCoroutine(req.SendRequest());

		if (req.error)
		{
			req.OpenErrorDailog();
			yield break;
		}

		this.videoLimitNum = req.apiResult["video_ad_limit"].ToInt();
		videoRewards = (List<object>)req.apiResult["rewards"];


		SetLimitText();
		SetReward();

		yield return null;
	}


	private void SetReward()
	{
		var list = Util.ConvertListObjectToDictionary(videoRewards);
		if (0 < list.Count) {
			var itemsCount = (list.Count > 3) ? 3 : list.Count;
			var transformReward = transform.FindChild ("BG/innerBG/Reward").gameObject;
			var rewardGrid = transform.FindChild("BG/innerBG/Reward/Grid").GetComponent<UIGrid>();
			var pos = rewardGrid.gameObject.transform.localPosition;
			// Centres the visible slots: 1 reward gives x 0, 2 give -100, and 3 or more give -200.
			pos.x = (itemsCount - 1) * -100;
			rewardGrid.gameObject.transform.localPosition = pos;

			// Slots are named Reward1 to Reward3 and filled in list order; the loop stops after
			// the third, so any further rewards are not shown.
			int i = 1;
			foreach (var e in list)
			{
				GameObject rewardObj = rewardGrid.transform.FindChild (string.Format("Reward{0}", i)).gameObject;
				var rewardView = new RewardView(
					e["item_id"].ToInt(),
					e["kind"].ToInt(),
					e["item_num"].ToInt()	);
				rewardView.SetImageToItemSize (rewardObj, RewardView.ImageType.Enable, "l");
				rewardObj.transform.FindChild ("list/LabelAmount").GetComponent<UILabel> ().text = string.Format ("{0:#,0}", e["item_num"].ToInt());
				rewardObj.SetActive (true);
				if(++i > 3){
					break;
				}
			}
			rewardGrid.repositionNow = true;
			transformReward.SetActive (true);
		}

		// Set even when the list is empty, which is what lets ShowVideo proceed.
		rewardSetFinished = true;
	}

	private void SetLimitText()
	{
		UILabel limitTitleText = transform.FindChild("BG/innerBG/Label2").GetComponent<UILabel>();
		limitTitleText.text = L10n.Format("あと[ffd800] {0} [-]回どうがが見れるよ！", videoLimitNum);
	}

	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}

	private void ShowVideo(GameObject go)
	{
		if (!rewardSetFinished) return;

		// The flag is cleared before AdShow so the wait loop blocks until this ad's callback
		// arrives, even if that callback fires during the AdShow call itself.
		videoViewFinished = false;
		StartCoroutine ("VideoWaitFinish");

		AdVideoManager.AdShow(AdVideoManager.Zone.Menu, AdResultCallback);

		var dialogBG = transform.FindChild ("BG").gameObject;
		// Only the background is hidden; the component stays active, so the waiting coroutine
		// keeps running.
		dialogBG.SetActive (false);

	}

	public bool videoViewFinished = false;

	public AdVideoManager.ShowResult videoShowResult__;
	public AdVideoManager.AdType videoAdType__;
	private void AdResultCallback(AdVideoManager.AdType adType__, AdVideoManager.ShowResult showResult__)
	{
		this.videoShowResult__ = showResult__;
		this.videoAdType__ = adType__;
		this.videoViewFinished = true;
	}

	private IEnumerator VideoWaitFinish(){

		while (this.videoViewFinished == false)
		{
			yield return new WaitForSeconds (0.5f);
		}

		if (videoShowResult__ == AdVideoManager.ShowResult.Finished)
		{
			VideoRewardGetStart ();
			yield return null;
		} 
		else 
		{
			var menuController = GameObject.Find ("MenuController");
			if (menuController != null) {
				menuController.GetComponent<MenuController> ().RefreshVideoAds (this.videoLimitNum);
			}
			base.Close(this.gameObject);
		}
		yield break;
	}

	private void VideoRewardGetStart()
	{
		// Uses the ad type reported by the callback, not selectAdType, which is only echoed in the
		// diagnostic text.
		StartCoroutine("VideoRewardGet", this.videoAdType__);
	}

	//---counter用
	private IEnumerator VideoRewardGet(AdVideoManager.AdType adType)
	{
		var sendParam = new Dictionary<string, string>();
		sendParam.Add("ad_type", ((int)adType).ToString());

		if (videoAdList.Count > 0) 
		{
			string[] docStrings = videoAdList.ConvertAll<string>(delegate(object o) { return o.ToString(); }).ToArray();
			// For a list holding "a" and "b" and a selected type whose value is 2, this reads
			// adsAvailableResult/Menu [ adsList: a,b / selected: followed by the type name and (2)
			// ]; an empty list leaves the parameter out.
			string parameter = string.Format(					
				"adsAvailableResult/Menu [ adsList: {0} / selected: {1} ({2}) ]", 
				string.Join(",", docStrings), selectAdType, (int)selectAdType);
			sendParam.Add("ads_available_result", parameter);
		}

		var req = RequestController.Create(RequestApi.VideoRewardGet , sendParam);

		req.errorDialogParent = gameObject;
		req.openErrorDialogApi = false;

		yield return StartCoroutine(req.SendRequest());

		if (req.error)
		{
			req.OpenErrorDailog();
			yield break;
		}

		var menu__ = GameObject.Find("MenuController");
		if (menu__ != null)
		{
			var menuController = menu__.GetComponent<MenuController>();

			//get present data
			GameData.presentData = new PresentData((List<object>)req.apiResult["records"]);
			//set feed
			menuController.SetPresentFeed();

			// videoボタンの有効無効
			if(req.apiResult.IsMatch("video_ad_enable", v => v.ToInt() == 1))
			{
				menuController.videoAdEnable = true;
			}
		}

		// The result dialog is parented two levels up, so this dialog must sit at that depth in
		// the hierarchy.
		var panelMain = transform.parent.parent.gameObject;

		GameObject dialog = DialogController.Open(panelMain, "Ad/VideoAdsResult", true);
		VideoAdsResult videoAdsResult = dialog.transform.FindChild(DialogBase.childName).GetComponent<VideoAdsResult>();

		videoAdsResult.SetReward((List<object>)req.apiResult["rewards"], (List<object>)req.apiResult["video_ads_list"], req.apiResult["video_ad_limit"].ToInt());



		// サーバー反映待ち
		yield return new WaitForSeconds(0.5f);
		base.Close(this.gameObject);
		yield break;
	}
}
