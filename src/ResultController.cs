/*
 * Fills the run result screen from values cached in RefCache and drives the count-up renderers.
 * Buttons hand control to RunDialogController. Awake reads every value and lays out the optional
 * bonus, event and weekday rows. When counting ends or is cut short, a flag is written to
 * RefCache, so a later instance of this screen jumps to the final numbers from its Start. A single
 * trigger flag lets only the first button press act. RunDialogController destroys this object when
 * it opens the next dialog.
 */
using System.Collections;
using UnityEngine;

public class ResultController : MonoBehaviour
{
	private SpriteCountNumber totalScoreRenderer;
	private SpriteNumber      hiScoreRenderer;
	private SpriteCountNumber currentScoreRenderer;
	private SpriteCountNumber rankBonusRateRenderer;
	private SpriteCountNumber rankBonusScoreRenderer;
	private SpriteCountNumber expRenderer;
	private SpriteCountNumber addExpRenderer;
	private SpriteCountNumber medalRenderer;
	private SpriteCountNumber addMedalRenderer;

	/// <summary>
	/// Set by the first button press that passes its guard; no code here clears it, so later
	/// presses on this instance return early.
	/// </summary>
	private bool trigger;

	private const float RotateDuration = 6f;
	private const float DegreePerSec = 60f;

	private bool isActiveEventMission {
		get {
			return RefCache.Get<string>("runEventMissionIsScore").ToBool();
		}
	}

	/// <summary>
	/// Stored in RefCache as a string and parsed with ToBool; OnClickButton6 also forwards it to
	/// the share dialog.
	/// </summary>
	private bool isNewRecord {
		get {
			return RefCache.Get<string>("runResultIsScoreUpdate").ToBool();
		}
	}

	/// <summary>
	/// Lives in RefCache, so it outlasts this object; reads false while the key is absent. It
	/// becomes true once counting ends or is skipped.
	/// </summary>
	private bool isSkipAnimation {
		get {
			return RefCache.Contains("ResultController.skipAnimation") ? RefCache.Get<string>("ResultController.skipAnimation").ToBool() : false;
		}
		set {
			RefCache.Set("ResultController.skipAnimation", value.ToString());
		}
	}

	private void Awake()
	{
		this.InitializeTotalScore();
		this.InitializeHiScore();
		this.InitializeCurrentScore();
		this.InitializeRankBonus();
		this.InitializeExp();
		this.InitializeMedal();
		this.InitializeEventMission();
		this.InitializeWeekDayBonus();

		// The banner stays up on this screen; the buttons that leave it hide and finish it, and
		// the share dialog hides and reshows it.
		GoogleMobileAdsController.ShowBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
	}

	private void Start()
	{
		// A previous instance already finished counting, so this one skips straight to the end
		// state.
		if (this.isSkipAnimation == true) {
			this.SkipAnimation();
		}
	}

	public void OnClickButton1()
	{
		if (trigger)
		{
			return;
		}
		trigger = true;
		// Ends the result banner before leaving; ShowDialog opens the next pending dialog and
		// destroys this screen if one exists.
		GoogleMobileAdsController.HideBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
		GoogleMobileAdsController.FinishBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
		RunDialogController.ShowDialog(gameObject);
	}

	public void OnClickButton5()
	{
		if (trigger)
		{
			return;
		}
		trigger = true;
		if (this.isActiveEventMission)
		{
			// Push places the current dialog path under the event dialog on the stack, so a later
			// ShowDialog returns to it after the event dialog.
			RefCache.Set("EventMissionScoreController.usingGoogleAdMob.ToString", true.ToString());
			RunDialogController.Push("RunDialog/EventMissionScore");
			RunDialogController.ShowDialog(gameObject);
		}
	}

	public void OnClickButton6()
	{
		if (trigger)
		{
			return;
		}
		trigger = true;
		// ResultShareController reads these keys and removes them on destroy. UsedAd is always
		// true from here, so the share dialog hides the result banner while it is open and shows
		// it again on close.
		RefCache.Set("ResultShareController.isScoreUpdate.ToString", this.isNewRecord.ToString());
		RefCache.Set("ResultShareController.UsedAd.ToString", true.ToString());
		RunDialogController.Push("RunDialog/ResultShare");
		RunDialogController.ShowDialog(gameObject);
	}

	public void EndOfCounter()
	{
		if (this.isNewRecord)
		{
			// The badge fades in and ParticleAction runs when the fade finishes, while the flash
			// child starts spinning.
			TweenAlpha tweenAlpha = transform.Find("newrecord_badge").GetComponent<TweenAlpha>();
			tweenAlpha.SetOnFinished(new EventDelegate.Callback(ParticleAction));
			tweenAlpha.gameObject.SetActive(true);
			Rotation360(transform.Find("newrecord_badge/flash"));
		}
		// Counting is over, so CountExiter is hidden here just as in CountExit.
		transform.Find("CountExiter").gameObject.SetActive(false);
		this.isSkipAnimation = true;
	}

	public void CountExit()
	{
		// Finishes every counter at once. The two plus renderers exist only when their bonus was
		// positive, which is why they are null-checked.
		totalScoreRenderer.CountFinish();
		currentScoreRenderer.CountFinish();
		rankBonusRateRenderer.CountFinish();
		rankBonusScoreRenderer.CountFinish();
		expRenderer.CountFinish();
		medalRenderer.CountFinish();

		if (this.addExpRenderer != null) {
			this.addExpRenderer.CountFinish();
		}

		if (this.addMedalRenderer != null) {
			this.addMedalRenderer.CountFinish();
		}

		transform.Find("CountExiter").gameObject.SetActive(false);
		this.isSkipAnimation = true;
		// Deferred so the unload runs a few frames after the counters settle.
		StartCoroutine("ResourcesUnloadUnusedAssets");
	}

	private void InitializeTotalScore()
	{
		totalScoreRenderer = transform.Find("RecordPoint").GetComponent<SpriteCountNumber>();
		// RefCache values are stored as object and converted with ToLong or ToInt to match each
		// renderer.
		totalScoreRenderer.number = RefCache.Get<object>("runResultResultRecord").ToLong();
	}

	private void InitializeHiScore()
	{
		hiScoreRenderer = transform.Find("MaxRecordPoint").GetComponent<SpriteNumber>();
		hiScoreRenderer.number = RefCache.Get<object>("runResultMaxRecord").ToLong();
	}

	private void InitializeCurrentScore()
	{
		currentScoreRenderer = transform.Find("list1/ScorePoint").GetComponent<SpriteCountNumber>();
		currentScoreRenderer.number = RefCache.Get<object>("runResultScore").ToLong();
	}

	private void InitializeRankBonus()
	{
		rankBonusRateRenderer = transform.Find("list2/RankBonusRate").GetComponent<SpriteCountNumber>();
		rankBonusRateRenderer.number = RefCache.Get<object>("runResultRankBonusRate").ToInt();

		rankBonusScoreRenderer = transform.Find("list2/RankBonusPoint").GetComponent<SpriteCountNumber>();
		rankBonusScoreRenderer.number = RefCache.Get<object>("runResultRankBonus").ToLong();

	}

	private void InitializeExp()
	{
		expRenderer = transform.Find("list3/ExpAmount").GetComponent<SpriteCountNumber>();
		expRenderer.number = RefCache.Get<object>("runResultExp").ToInt();

		int plusExp = RefCache.Get<object>("runResultPlusExp").ToInt();
		// With no bonus, addExpRenderer stays null, the base number moves to x = 161 and the plus
		// label is hidden, so the row still lines up.
		if (plusExp > 0) {
			addExpRenderer = transform.Find("list3/PlusExpAmount").GetComponent<SpriteCountNumber>();
			addExpRenderer.number = plusExp;
		} else {
			Transform trans = expRenderer.transform;
			Vector3 localPos = trans.localPosition;
			localPos.x = 161;
			trans.localPosition = localPos;
			transform.Find("list3/PlusExpAmount").gameObject.SetActive(false);
		}
	}

	private void InitializeMedal()
	{
		medalRenderer = transform.Find("list4/MedalAmount").GetComponent<SpriteCountNumber>();
		medalRenderer.number = RefCache.Get<object>("runResultMedal").ToInt();

		int plusMedal = RefCache.Get<object>("runResultPlusMedal").ToInt();
		// Same layout rule as InitializeExp, applied to the medal row.
		if (plusMedal > 0) {
			addMedalRenderer = transform.Find("list4/PlusMedalAmount").GetComponent<SpriteCountNumber>();
			addMedalRenderer.number = plusMedal;
		} else {
			Transform trans = medalRenderer.transform;
			Vector3 localPos = trans.localPosition;
			localPos.x = 161;
			trans.localPosition = localPos;
			transform.Find("list4/PlusMedalAmount").gameObject.SetActive(false);
		}
	}

	private void InitializeEventMission()
	{
		if (this.isActiveEventMission)
		{
			transform.Find("EventMissionScore").gameObject.SetActive(true);
		}
		else
		{
			// Without the event mission block, these two items move onto one row at x = ±150.
			transform.Find("next_l").localPosition = new Vector3(150, -106, 0);
			transform.Find("Empiricalvalue").localPosition = new Vector3(-150, -106, 0);
		}
	}

	private void InitializeWeekDayBonus()
	{
		// No weekday bonus leaves both WeekdayBonus rows inactive, as laid out.
		if (GameData.weekdayBonus.isBonus() == false) {
			return;
		}

		// Only the Exp and Medal ids show a label; any other id matches no case and shows nothing.
		WeekdayBonus.BonusIdType bonusId = (WeekdayBonus.BonusIdType)GameData.weekdayBonus.bonus_id;
		switch (bonusId) {
		// 経験値
		case WeekdayBonus.BonusIdType.Exp:
			UILabel expLabel = transform.Find("list3/WeekdayBonus/Rate").GetComponent<UILabel>();
			// The bonus rate fills {0} of the localized multiplier format.
			expLabel.text = L10n.Format("{0}倍", GameData.weekdayBonus.rate);
			transform.Find("list3/WeekdayBonus").gameObject.SetActive(true);
			break;
		// メダル
		case WeekdayBonus.BonusIdType.Medal:
			UILabel medalLabel = transform.Find("list4/WeekdayBonus/Rate").GetComponent<UILabel>();
			medalLabel.text = L10n.Format("{0}倍", GameData.weekdayBonus.rate);
			transform.Find("list4/WeekdayBonus").gameObject.SetActive(true);
			break;
		}
	}

	private void ParticleAction()
	{
		GameObject obj = transform.Find("newrecord_badge/particleLight").gameObject;
		// The particle renderer is put on the NGUIPanel sorting layer with order 2 so it draws
		// with the NGUI panels.
		obj.GetComponent<Renderer>().sortingLayerName = "NGUIPanel";
		obj.GetComponent<Renderer>().sortingOrder = 2;
		obj.SetActive(true);
	}

	private void Rotation360(Transform target)
	{
		// Stopping by name first keeps repeated calls from running two rotations on the same
		// target.
		StopCoroutine("Rotation360Impl");
		StartCoroutine("Rotation360Impl", target);
	}

	private IEnumerator Rotation360Impl(Transform target)
	{
		while (true) {
			// The angle comes from total real time rather than an accumulated delta, so it ignores
			// Time.timeScale; e.g. 3 s since startup gives 180°. The loop runs until the object is
			// disabled or destroyed.
			float degree = DegreePerSec * Time.realtimeSinceStartup;
			target.localRotation = Quaternion.Euler(0, 0, degree);
			yield return null;
		}
	}

	private void SkipAnimation()
	{
		this.StartCoroutine("SkipAnimationImpl");
	}

	private IEnumerator SkipAnimationImpl()
	{
		// Waiting one frame lets this frame's Start calls run before the counters are forced to
		// finish.
		yield return null;
		this.CountExit();
		// Factor 1 puts the badge and flash tweens at their end state, as if the animation had
		// played.
		this.transform.Find("newrecord_badge").GetComponent<TweenScale>().tweenFactor = 1f;
		this.transform.Find("newrecord_badge/flash").GetComponent<TweenAlpha>().tweenFactor = 1f;
		this.transform.Find("newrecord_badge/flash").GetComponent<TweenScale>().tweenFactor = 1f;
		yield break;
	}

	private IEnumerator ResourcesUnloadUnusedAssets()
	{
		// Waits 8 frames, then sweeps unused assets unless a sweep is already running.
		for (int i = 0; i < 8; i++) {
			yield return null;
		}

		if (AssetSweeper.isRunning == true) {
			yield break;
		}

		AssetSweeper.UnloadUnusedAssets();
		yield break;
	}
}
