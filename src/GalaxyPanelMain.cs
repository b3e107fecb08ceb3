/*
 * Drives the main screen of the UFO event. Start wires the buttons, and each RefreshGalaxyData
 * call with open-event data runs the RefreshStart coroutine. That coroutine may show a first-time
 * tutorial, then fills the period label, the community-wide and personal point counters with their
 * next rewards, and an all-clear dialog. Every button handler passes through IsButtonClick, which
 * refuses input while a refresh or game transition has disabled buttons, while a modal is open, or
 * while the starter-set or coin-addition request is pending. isModalOpen is set by PreOpenModal
 * and cleared by PostCloseModal, and most coroutines here wait for it to be false before touching
 * the UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Api;
using Kuchen;

public class GalaxyPanelMain : MonoBehaviour
{
	/// <summary>
	/// Latest event data from RefreshGalaxyData; stays null until a refresh supplies it, and a null
	/// value makes the refresh coroutines exit at once.
	/// </summary>
	private GalaxyData galaxyData;
	private GalaxyUfoOtherInfo ufoOtherInfo;
	private PartsUserStatusTop partsUserStatusTop;
	private SpriteCountNumber spriteCounterAll;
	private SpriteCountNumber spriteCounterSelf;
	/// <summary>
	/// Set once RefreshStart has loaded both point counters. While it is true, a tap that arrives
	/// before either counter has finished counting only fast-forwards the counters.
	/// </summary>
	private bool isCheckEndCounter = false;
	private GameObject recordAllObject;
	private GameObject recordSelfObject;

	/// <summary>
	/// True from PreOpenModal until PostCloseModal. Refreshes are ignored and clicks refused while
	/// it holds.
	/// </summary>
	private bool isModalOpen = false;
	private bool isButtonEnable = true;
	/// <summary>
	/// Last point totals drawn, starting at -1 so the first refresh draws. If a later refresh
	/// brings pointAll 1200 again, RefreshRewardsAll returns early and the counter does not replay.
	/// </summary>
	private long currentPtAll = -1;
	private long currentPtSelf = -1;

	private StarterSet staterSet;
	private CoinAddition coinAddition;

	/// <summary>
	/// True from StartTutorial until a Modal.Close or Modal.CloseAll message arrives;
	/// OpenModalChecker keeps the modal state while it is set.
	/// </summary>
	private bool isOpendModalController = false;

	void Awake()
	{
		ufoOtherInfo = transform.FindChild ("Left/UfoOtherInfo").GetComponent<GalaxyUfoOtherInfo>();
		recordAllObject = transform.FindChild ("Left/All/Record").gameObject;
		recordSelfObject = transform.FindChild ("Left/One/RecordPoint").gameObject;
		spriteCounterAll = transform.FindChild ("Left/All/Record/RecordPoint").GetComponent<SpriteCountNumber>();
		spriteCounterSelf = recordSelfObject.GetComponent<SpriteCountNumber>();

		UISprite rewardImgAll = transform.FindChild ("Left/All/ImgIcon1").GetComponent<UISprite>();
		UISprite rewardImgSelf = transform.FindChild ("Left/One/ImgIcon1").GetComponent<UISprite>();
		// Reward icons stay blank until RefreshRewardsAll or RefreshRewardsSelf draws them.
		rewardImgAll.spriteName = "None";
		rewardImgSelf.spriteName = "None";

		// Registered in Awake, so the close listener exists before any refresh can publish the
		// tutorial modal.
		SetModalSubscribe ();
	}

	// Use this for initialization
	void Start ()
	{
		GameObject backButton = transform.FindChild ("BackButton").gameObject;
		GameObject eventDetailObj = transform.FindChild ("Right/ButtonDetail").gameObject;
		GameObject rewardAllObj = transform.FindChild ("Left/All").gameObject;
		GameObject rewardSelfObj = transform.FindChild ("Left/One").gameObject;
		GameObject goGame = transform.FindChild ("Right/ButtonUfoStart/Start/Background").gameObject;
		GameObject ufoPtExplain = transform.FindChild ("Right/ButtonUfoptDetail").gameObject;

		UIEventListener.Get (backButton).onClick = GoMenu;
		UIEventListener.Get (eventDetailObj).onClick = OpenEventDetail;
		UIEventListener.Get (rewardAllObj).onClick = OpenRewardsAll;
		UIEventListener.Get (rewardSelfObj).onClick = OpenRewardsSelf;
		UIEventListener.Get (goGame).onClick = GoGame;
		UIEventListener.Get (ufoPtExplain).onClick = OpenUfoPt;

		partsUserStatusTop = transform.FindChild("PanelTop").GetComponent<PartsUserStatusTop>();
		partsUserStatusTop.parentObj = gameObject;
		// The top status bar's buttons use the same gate, so they are blocked under the same
		// conditions and also start the modal checker.
		partsUserStatusTop.isModalOpen = IsButtonClick;
		partsUserStatusTop.RefreshAll ();

		// Their isRequest flags block clicks in IsButtonClick, and RefreshRewardsAll waits on them
		// before the refresh counts as done.
		staterSet = StarterSet.GetInstance (gameObject);
		coinAddition = CoinAddition.GetInstance (gameObject);
	}

	public void RefreshPanelMain()
	{
		partsUserStatusTop.RefreshAll();

	}

	/// <summary>
	/// True only when no modal is open and no refresh or game transition has disabled the buttons.
	/// </summary>
	public bool IsRefreshOK()
	{
		if(isModalOpen)
		{
			return false;
		}

		return isButtonEnable;
	}

	public void StartRefreshGalaxyData()
	{
		// Buttons stay disabled until RefreshGalaxyData re-enables them, either at the end of
		// RefreshStart or at once when given null.
		isButtonEnable = false;
	}

	public void RefreshGalaxyData (GalaxyData galaxyData__)
	{
		// A refresh that arrives while a modal is open is dropped and leaves isButtonEnable
		// unchanged.
		if(isModalOpen)
		{
			return;
		}
		galaxyData = galaxyData__;
		if (galaxyData != null) {
			if (galaxyData.IsEventOpen ()) {
				StartCoroutine ("RefreshStart");
			} else {
				// 期間外ならMENUに戻す
				SceneLoader.LoadLevel ("Menu");
			}
		} else {
			isButtonEnable = true;
		}
	}

	private IEnumerator RefreshStart ()
	{
		// 初めてUI開く時ならチュートリアル入れる
		if (galaxyData.IsViewTutorial()) {
			// Counters are not loaded yet, so IsButtonClick must not try to finish them during the
			// tutorial.
			this.isCheckEndCounter = false;
			this.isButtonEnable = true;
			// Stopping before starting keeps a single checker instance, so PostCloseModal is not
			// called twice.
			StopCoroutine("OpenModalChecker");
			StartCoroutine("OpenModalChecker");

			yield return null;
			galaxyData.ViewTutorial ();
			// Marks the modal open and starts the tutorial. The checker started above clears the
			// modal state once the tutorial closes, which releases the wait below.
			OpenEventDetailMain ();

			yield return null;
			isButtonEnable = false;

			yield return null;
		}

		// Holds the UI fill until the tutorial, or any other modal, has closed.
		while (isModalOpen)
			yield return null;

		UILabel label = this.transform.FindChild ("Left/Label").GetComponent<UILabel> ();
		label.text = L10n.Format ("※あなたのUFOptが{0:#,0}pt以上でもらえるごほうびです！", galaxyData.joinEventMinPoint);

		// From here the counters hold values, so early taps fast-forward them.
		isCheckEndCounter = true;

		// The event-period and personal-reward coroutines run without being awaited. The community
		// one is awaited because it waits on the starter-set and coin-addition checks.
		StartCoroutine ("RefreshGalaxyEvents");

		StartCoroutine ("RefreshRewardsSelf");

		yield return StartCoroutine ("RefreshRewardsAll");

		// Awaited so buttons stay disabled until the all-clear dialog has finished.
		yield return StartCoroutine ("ShowGalaxyAllCleared");

		yield return null;
		ufoOtherInfo.UpdateLog (galaxyData.eventLogs);

		yield return null;
		// Only after every step above are clicks accepted again.
		isButtonEnable = true;

		yield break;
	}

	private IEnumerator RefreshGalaxyEvents()
	{
		if(galaxyData == null)
			yield break;

		while (isModalOpen)
			yield return null;

		// ここからイベント情報を埋めていく
		UILabel labelTime = this.transform.FindChild ("Right/Time/Label").GetComponent<UILabel>();
		labelTime.text = galaxyData.EventPeriod ();

		yield break;
	}

	/// <summary>
	/// If a next community achievement exists, one of three cases applies. During the last spurt
	/// only a message shows. Positive points animate the counter and show the reward and remaining
	/// points when counting ends. Zero or fewer points show the tallying label with the reward.
	/// With no next achievement, the all-clear view shows instead.
	/// </summary>
	private IEnumerator RefreshRewardsAll()
	{
		if(galaxyData == null)
			yield break;

		while (isModalOpen)
			yield return null;

		long setPt = galaxyData.pointAll;
		if (currentPtAll == setPt) {
			yield break;
		}

		GameObject rewardImg = this.transform.FindChild ("Left/All/ImgIcon1").gameObject;

		GameObject nextReward = this.transform.FindChild ("Left/All/NextReward").gameObject;

		GameObject recordPoint = this.transform.FindChild ("Left/All/Record/RecordPoint").gameObject;
		GameObject recordPointLast = this.transform.FindChild ("Left/All/Record/RecordPointLastSpart").gameObject;
		GameObject allRewardClear = this.transform.FindChild ("Left/All/LabelImg").gameObject;

		GalaxyAchieveAll achieve = galaxyData.GetAchieveAllNext ();
		if (achieve != null) {
			GameObject rewardName = this.transform.FindChild ("Left/All/ImgIcon1/Label1").gameObject;
			GameObject rewardNum = this.transform.FindChild ("Left/All/ImgIcon1/Label2").gameObject;

			GameObject rewardNextTitle = this.transform.FindChild ("Left/All/NextReward/Label").gameObject;
			GameObject rewardNextBody = this.transform.FindChild ("Left/All/NextReward/LabelPt").gameObject;

			GameObject rewardLast = this.transform.FindChild ("Left/All/NextReward/LabelSpart").gameObject;

			// Default tallying layout, which the branches below override.
			allRewardClear.SetActive (false);
			recordPoint.SetActive (false);
			recordPointLast.SetActive (true);
			nextReward.SetActive (true);

			rewardNextTitle.gameObject.SetActive (false);
			rewardNextBody.gameObject.SetActive (false);
			rewardLast.SetActive (true);
			rewardLast.GetComponent<UILabel> ().text = L10n.Get("--- 集計中 ---");

			if (galaxyData.isLastSpart) {

				// ラストスパート中
				rewardImg.SetActive(false);
				rewardLast.GetComponent<UILabel> ().text = L10n.Get("終了まであと少し！みんなでUFOをたいじしよう！");
			}else if(setPt > 0){
				recordPoint.SetActive (true);
				recordPointLast.SetActive (false);
				spriteCounterAll.number = setPt;
				// Runs when the counter finishes. It captures this refresh's setPt and achieve, so
				// the remaining points shown are achieve.LastPoint(setPt) for these points.
				spriteCounterAll.endOfCounter = () => {
					List<Dictionary<string, string>> reward = achieve.Rewards ();
					SetAchieveRewardsView (reward, rewardImg, rewardName, rewardNum);
					rewardNextTitle.GetComponent<UILabel> ().text = L10n.Get("次のごほうびまで");
					rewardNextBody.GetComponent<UILabel>().text = String.Format("{0:#,0}pt", achieve.LastPoint(setPt));
					rewardNextTitle.SetActive (true);
					rewardNextBody.SetActive (true);
					rewardLast.SetActive (false);
				};
				spriteCounterAll.Reload ();
			}else{
				// With setPt 0 the counter is not started; the reward shows at once with the
				// tallying text.
				rewardLast.GetComponent<UILabel> ().text = L10n.Get("--- 集計中 ---");
				List<Dictionary<string, string>> reward = achieve.Rewards ();
				SetAchieveRewardsView (reward, rewardImg, rewardName, rewardNum);
			}
		}else{
			rewardImg.SetActive (false);
			nextReward.SetActive (false);

			recordPoint.SetActive (true);
			recordPointLast.SetActive (false);
			allRewardClear.SetActive (true);

			spriteCounterAll.number = setPt;
			spriteCounterAll.Reload ();
		}

		// Recorded only after drawing, so a repeat of the same total skips all of the above.
		currentPtAll = setPt;

		// 回復剤のステータスをチェック
		staterSet.CheckStatus();
		yield return null;
		while(staterSet.isRequest == true)		yield return null;

		// 連戦コイン追加のステータスをチェック
		yield return null;
		coinAddition.CheckStatus();
		yield return null;
		while(coinAddition.isRequest == true)	yield return null;

		yield break;
	}

	/// <summary>
	/// Draws only the first reward in the list, because the loop breaks after one. A null list
	/// leaves the objects untouched, while an empty list still activates them with whatever they
	/// showed before.
	/// </summary>
	private void SetAchieveRewardsView(List<Dictionary<string, string>> rewards, GameObject rewardImg, GameObject rewardName, GameObject rewardNum)
	{
		if (rewards != null) {
			foreach(GalaxyAchieveRewardsAll reward in rewards){
				RewardView rv = new RewardView(
					reward.itemId,
					reward.kind,
					reward.itemNum
				);
				rv.SetImage(rewardImg, RewardView.ImageType.Icon);
				rv.SetRewardName(rewardName);
				rv.SetRewardNum(rewardNum);
				break;
			}
			rewardImg.SetActive(true);
			rewardName.SetActive(true);
			rewardNum.SetActive(true);
		}
	}

	/// <summary>
	/// The counter is reloaded at once with no completion callback. With isExtraSelf set, the
	/// reward and remaining points come from the extra achievement for extraClearCountSelf.
	/// Otherwise they come from the next normal achievement, or the clear image shows when none
	/// remains.
	/// </summary>
	private IEnumerator RefreshRewardsSelf()
	{
		if(galaxyData == null)
			yield break;

		while (isModalOpen)
			yield return null;

		long setPt = galaxyData.pointSelf;
		if (currentPtSelf == setPt) {
			yield break;
		}

		UISprite rewardBG = transform.FindChild ("Left/One").GetComponent<UISprite>();
		UIButton rewardButton = transform.FindChild ("Left/One").GetComponent<UIButton>();

		GameObject rewardImg = transform.FindChild ("Left/One/ImgIcon1").gameObject;
		GameObject rewardName = transform.FindChild ("Left/One/ImgIcon1/Label1").gameObject;
		GameObject rewardNum = transform.FindChild ("Left/One/ImgIcon1/Label2").gameObject;

		GameObject nextReward = transform.FindChild ("Left/One/NextReward").gameObject;
		UILabel rewardNextTitle = transform.FindChild ("Left/One/NextReward/Label").GetComponent<UILabel>();
		UILabel rewardNextBody = transform.FindChild ("Left/One/NextReward/LabelPt").GetComponent<UILabel>();

		GameObject iconExtra = transform.FindChild ("Left/One/IconExtra").gameObject;

		spriteCounterSelf.number = setPt;
		spriteCounterSelf.Reload ();

		if (galaxyData.isExtraSelf) {
			GalaxyAchieveExtraSelf achieve = galaxyData.GetAchieveExtraSelf ();

			rewardNextTitle.text = L10n.Get ("次のごほうびまで");
			rewardNextBody.text = String.Format ("{0:#,0}pt", achieve.LastPoint (galaxyData.extraClearCountSelf, setPt));

			Dictionary<string, int> reward = achieve.GetReward (galaxyData.extraClearCountSelf);

			RewardView rv = new RewardView(
				                reward ["itemId"],
				                reward ["kind"],
				                reward ["itemNum"]
			                );
			rv.SetImage(rewardImg, RewardView.ImageType.Icon);
			rv.SetRewardName(rewardName);
			rv.SetRewardNum(rewardNum);

		} else {
			GalaxyAchieveSelf achieve = galaxyData.GetAchieveSelfNext ();
			if (achieve != null) {
				rewardNextTitle.text = L10n.Get("次のごほうびまで");
				rewardNextBody.text = String.Format("{0:#,0}pt", achieve.LastPoint(setPt));

				List<Dictionary<string, string>> rewards = achieve.Rewards();
				if (rewards != null) {
					foreach(GalaxyAchieveRewardsSelf reward in rewards){
						RewardView rv = new RewardView(
							reward.itemId,
							reward.kind,
							reward.itemNum
						);
						rv.SetImage(rewardImg, RewardView.ImageType.Icon);
						rv.SetRewardName(rewardName);
						rv.SetRewardNum(rewardNum);
						break;
					}
				}
			} else {
				GameObject allRewardClear = transform.FindChild ("Left/One/LabelImg").gameObject;// クリア画像
				rewardImg.SetActive (false);
				nextReward.SetActive (false);
				allRewardClear.SetActive (true);
			}
		}

		// Background and all four button states get the same sprite, so hovering or pressing never
		// swaps the panel back to the other background.
		string spriteName = galaxyData.isExtraSelf ? "listone_ex_bg" : "listone_bg";
		rewardBG.spriteName = spriteName;
		rewardButton.normalSprite = spriteName;
		rewardButton.hoverSprite = spriteName;
		rewardButton.pressedSprite = spriteName;
		rewardButton.disabledSprite = spriteName;

		iconExtra.SetActive (galaxyData.isExtraSelf);

		currentPtSelf = setPt;

		yield break;
	}

	/// <summary>
	/// The checks run in order: disabled buttons, open modal, pending starter-set or coin request,
	/// then event end, which loads Menu. If counters are still running, the tap finishes both and
	/// is consumed. An accepted click starts OpenModalChecker, which blocks further clicks until
	/// any dialog or tutorial opened by the handler has closed.
	/// </summary>
	private bool IsButtonClick()
	{
		// ボタンが無効ならスルー
		if(isButtonEnable == false)
			return false;

		if(isModalOpen)
			return false;

		// 回復剤同士の競合回避
		if(staterSet.isRequest == true)
			return false;

		// 連戦コインのステータスをチェック
		if(coinAddition.isRequest == true)
			return false;

		bool isChecker = false;
		if (galaxyData.IsEventOpen () == false) {
			// 期間外ならMENUに戻す
			SceneLoader.LoadLevel ("Menu");
			return false;
		} else {
			if (isCheckEndCounter) {
				if (spriteCounterAll.isEndOfCounter == false || spriteCounterSelf.isEndOfCounter == false) {
					spriteCounterAll.CountFinish ();
					spriteCounterSelf.CountFinish ();
					return false;
				}
			}

			isChecker = true;
		}

		if(isChecker)
		{
			StartCoroutine("OpenModalChecker");
		}

		return isChecker;
	}

	/// <summary>
	/// Polls every half second, first while a DialogController dialog is open, then while the
	/// tutorial modal is open, and then restores the modal state.
	/// </summary>
	private IEnumerator OpenModalChecker()
	{
		WaitForSeconds wait = new WaitForSeconds (0.5f);

		// The first yield lets the calling click handler finish opening its dialog before the
		// counters are hidden.
		yield return null;
		PreOpenModal ();

		yield return null;
		while(DialogController.isOpened ()){
			yield return wait;
		}

		yield return null;
		while(isOpendModalController){
			yield return wait;
		}

		yield return null;
		PostCloseModal ();
	}

	//
	// MENUへ戻る
	//
	public void GoMenu (GameObject go)
	{
		if(IsButtonClick () == false)
			return;

		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Back);
		SceneLoader.LoadLevel ("Menu");
	}

	//
	// ごほうび
	//
	public void OpenRewardsAll(GameObject go)
	{
		if(IsButtonClick () == false)
			return;
		AudioUtil.PlaySingleVoice(AudioUtil.Words.SayGohoubi);

		// OpenRewardsAll and OpenRewardsSelf open the same dialog and differ only in whether
		// ShowAll or ShowSelf is called.
		GameObject dialog = DialogController.Open (gameObject, "EventUfo/UfoReward", true);
		GalaxyReward r = dialog.transform.FindChild (DialogBase.childName).GetComponent<GalaxyReward> ();
		r.Initialize (galaxyData);
		r.ShowAll ();
	}

	//
	// 自分のご褒美モーダル
	//
	public void OpenRewardsSelf(GameObject go)
	{
		if(IsButtonClick () == false)
			return;
		AudioUtil.PlaySingleVoice(AudioUtil.Words.SayGohoubi);

		GameObject dialog = DialogController.Open (gameObject, "EventUfo/UfoReward", true);
		GalaxyReward r = dialog.transform.FindChild (DialogBase.childName).GetComponent<GalaxyReward> ();
		r.Initialize (galaxyData);
		r.ShowSelf ();
	}

	//
	// 遊び方
	//
	private void OpenEventDetailMain()
	{
		// Marks the modal open at once. The tutorial itself opens over the next frames in
		// StartTutorial.
		PreOpenModal ();
		OpenDetail ();
	}
	public void OpenEventDetail (GameObject go)
	{
		if(IsButtonClick () == false)
			return;
		AudioUtil.PlaySingleVoice(AudioUtil.Words.SayKuwashiku);

		OpenEventDetailMain ();

	}

	//
	// UFOpt説明
	//
	public void OpenUfoPt (GameObject go)
	{
		if (IsButtonClick () == false) {
			return;
		}

		AudioUtil.PlaySingleVoice (AudioUtil.Words.SayDetail);

		GameObject dialog = DialogController.Open (gameObject, "EventUfo/HowToUfoPoint", true);
		GalaxyHowToUfoPoint chart = dialog.transform.FindChild (DialogBase.childName).GetComponent<GalaxyHowToUfoPoint> ();
	}

	//
	// 全分集計終わりの報酬表示、紙吹雪を振らせる
	//
	IEnumerator ShowGalaxyAllCleared()
	{
		if(galaxyData == null)
			yield break;

		while (isModalOpen)
			yield return null;

		// Hides the counters while the dialog shows. The dialog restores them through closeDialog,
		// and the loop holds RefreshStart until the dialog reports it has finished.
		if (galaxyData.achieveAllClear) {
			PreOpenModal ();

			GameObject d = DialogController.Open(this.gameObject, "EventUfo/ResultUfoPointAll", false);
			GalaxyRewardAllClear c = d.transform.FindChild(DialogBase.childName).GetComponent<GalaxyRewardAllClear>();
			c.closeDialog = PostCloseModal;
			c.Show (galaxyData);

			while (c.isDialogFinished == false) {
				yield return null;
			}
		}

		yield break;
	}

	private void PreOpenModal()
	{
		isModalOpen = true;
		recordAllObject.SetActive (false);
		recordSelfObject.SetActive (false);
	}

	private void PostCloseModal()
	{
		recordAllObject.SetActive (true);
		recordSelfObject.SetActive (true);
		isModalOpen = false;
	}

	private bool HPLast()
	{
		// An HP of zero or less makes IsStart show the shortage dialog instead of starting.
		return GameData.userData.GetHP () > 0;
	}

	//
	// ゲームへ進む
	//
	public void GoGame (GameObject go)
	{
		if (!IsStart()) {
			return;
		}
		// The recommend dialog's start button calls ToStart, and its close button calls
		// PostCloseModal to release the modal state set just above.
		if (galaxyData.IsNeedRecommendCosplay()) {
			PreOpenModal();
			GameObject dialog = DialogController.Open(gameObject, "EventUfo/UfoRecommend", false);
			GalaxyRecommendView c = dialog.transform.FindChild(DialogBase.childName).GetComponent<GalaxyRecommendView>();
			c.moveToGame = ToStart;
			c.closeFunc = PostCloseModal;
		} else {
			ToStart ();
		}
	}

	private bool IsStart()
	{
		if(IsButtonClick () == false)
			return false;

		// 体力値チェック
		if(HPLast () == false)
		{
			AudioPlayer.PlaySE ("Error");
			DialogController.Open (gameObject, "Bag/BagShortage"); 
			return false;
		}

		return true;

	}

	private void ToStart()
	{
		// Nothing re-enables the buttons here, since the scene is left either way.
		isButtonEnable = false;
		StartCoroutine ("MoveToGame");
	}



	//
	// ゲームへ遷移
	//
	private IEnumerator MoveToGame ()
	{
		isButtonEnable = false;
		// An error response sends the player to Title instead of Game.
		RequestController req = RequestController.Create (RequestApi.CheckOverDate);
		req.errorDialogParent = gameObject;

		yield return StartCoroutine (req.SendRequest ());

		if(req.error == true)
		{
			SceneLoader.LoadLevel("Title");
			yield break;
		}

		// ソロ活出撃ボイス
		AudioUtil.RandomPlayVoice(AudioUtil.Words.AloneRunStart);

		// The loading view is shown a frame before the background and this panel are hidden, so it
		// is drawn before the Game scene loads.
		GameObject loadingObj = transform.parent.FindChild("LoadingView").gameObject;
		if(loadingObj != null)
		{
			loadingObj.SetActive(true);

			yield return null;
			transform.parent.FindChild("BG").gameObject.SetActive(false);
			gameObject.SetActive(false);
		}

		SceneLoader.LoadLevel ("Game");

	}

	//
	// 遊び方モーダル
	//
	private void OpenDetail()
	{
		StartCoroutine ("StartTutorial");
	}

	private IEnumerator StartTutorial () {

		// Set before publishing, so the checker keeps the modal state until the close message
		// clears it.
		isOpendModalController = true;

		yield return null;
		this.Publish ("Modal.Open", ButtonModalOpen.Modal.ModalTutorial.ToString());

		yield return null;
		// Published a frame after the open message, carrying the help asset bundle name from
		// galaxyData.
		this.Publish (Modal.ModalTutorial.InitializeTopic, galaxyData.helpAssetBundleName);
	}

	private void SetModalSubscribe()
	{
		this.Subscribe (new string[] 
			{
				"Modal.Close", 
				"Modal.CloseAll"},
			() => {
				isOpendModalController = false;
		});
	}



}
