/*
 * Displays a bargain-point gauge. The slider fill is the user's points modulo the larger of two
 * gacha prices, an icon shows the count of completed fills, and the labels change when the daily
 * caps are reached. After Draw, Update polls GameData.userData.additionalStore every frame. A
 * changed "bargain_id" reloads settings through RefreshBargainStatus. A changed point is either
 * redrawn at once by ViewGage or, for an animated rise, handed to a four-state StateMachine that
 * sweeps the slider and then fades a popup. While that animation runs (isMove), polling is
 * suspended.
 */
using UnityEngine;
using L = L10n;

public class BargainTentionGage : MonoBehaviour
{
	/// <summary>
	/// When true, ViewGage makes both the gauge and its popup open the bargain dialog on click.
	/// </summary>
	public bool isEnableButton = false;
	/// <summary>
	/// When true, a rise in points is animated instead of drawn at once, but only once
	/// "bargain_moving_gage" is also nonzero.
	/// </summary>
	public bool isMoveGage = false;
	public GameObject parentObj;

	/// <summary>
	/// Point value before the latest change; InitializeEnter starts the sweep from it.
	/// </summary>
	private int bargainPointBefore = 0;
	/// <summary>
	/// Daily cap from the bargain setting; IsGageMax and IsTentionMax both compare against it.
	/// </summary>
	private int dailyMaxTotalPoint = 0;
	/// <summary>
	/// Points per full gauge lap: the higher of the silver and gold gacha prices, with a missing
	/// gacha counting as 0. It is the divisor for every count and fill fraction.
	/// </summary>
	private int gageParentPoint = 0;

	/// <summary>
	/// Update does nothing until Draw sets this; RefreshBargainStatus clears it and sets it again
	/// only when loading succeeds.
	/// </summary>
	private bool isValidate = false;
	private UISlider uiSlider;
	private GameObject foreground;
	private UILabel labelGageName;
	private UILabel labelGageNormal;
	private UILabel labelGageMax;

	private bool isMove = false;
	/// <summary>
	/// Max states recorded by the last ViewGage, so Update can redraw when either one flips.
	/// </summary>
	private bool isCheckGageMax = false;
	private bool isCheckTentionMax = false;

	private GameObject tensionGageBGObj;
	private UISprite tensionGageBG;
	private UISprite foregroundSprite;

	private enum State
	{
		Construct,
		Initialize,
		MoveSlider,
		PopUp,
	}

	StateMachine<State> stateMacine = new StateMachine<State>();

	/// <summary>
	/// Sweep bounds and timer measured in laps; for example, 1.5 means one full gauge plus half of
	/// the next.
	/// </summary>
	float gageStart;
	float gageEnd;
	float elpsedTime;
	int	gachaCount;
	GameObject popUpObj;
	UISprite popUpSprite;
	UILabel popUpLavel;
	TweenColor tc;
	TweenScale ts;
	/// <summary>
	/// One lap in slider units; MoveSliderUpdate takes the animated value modulo this to get the
	/// fill.
	/// </summary>
	private float	gageSlideMax = 1.0f;
	private float	moveGageSecond = 2.0f;
	private float	movePopUpSecond = 3.0f;

	/// <summary>
	/// Next lap boundary at which the animation bumps the count; ConstructEnter resets it to 1.
	/// </summary>
	float	gageCountUp = 1.0f;

	/// <summary>
	/// Seeds the three store keys with 0 so the int.Parse reads in Update always find them. It then
	/// optionally forces the current point, caches the slider and enables polling. It also builds
	/// the icon tween, so it must run before ViewIconBag can animate.
	/// </summary>
	public void Draw(int setBargainPoint = -1) {
		if(!GameData.userData.additionalStore.ContainsKey("bargain_id")){
			GameData.userData.additionalStore["bargain_id"] = 0;
		}

		if(!GameData.userData.additionalStore.ContainsKey("bargain_moving_gage")){
			GameData.userData.additionalStore["bargain_moving_gage"] = 0;
		}

		if(!GameData.userData.additionalStore.ContainsKey("bargain_refresh")){
			GameData.userData.additionalStore["bargain_refresh"] = 0;
		}

		// A value here also stops RefreshBargainStatus from reloading the point, because that
		// method only fetches it while it is negative.
		if(setBargainPoint > -1){
			bargainPoint = setBargainPoint;
		}

		uiSlider = transform.FindChild("Slider").GetComponent<UISlider>();

		isMove = false;
		isValidate = true;

		initOfKasukabe();
	}

	/// <summary>
	/// Starts at -1, so the first Update after Draw runs RefreshBargainStatus unless the stored id
	/// is also -1.
	/// </summary>
	private int bargainId = -1;
	/// <summary>
	/// -1 means not loaded yet.
	/// </summary>
	private int bargainPoint = -1;

	void Update(){
		if(!isValidate){
			return;
		}

		if(isMove){
			stateMacine.Update();
			return;
		}

		// A new id can mean new prices and a new cap, so settings reload and this frame ends.
		int bargainIdTmp = int.Parse(GameData.userData.additionalStore["bargain_id"].ToString());
		if(bargainIdTmp != bargainId) {
			bargainId = bargainIdTmp;
			RefreshBargainStatus();
			return;
		}

		int bargainPointTmp = int.Parse(GameData.userData.additionalStore[Api.Key.BargainPoint].ToString());
		if(bargainPointTmp != bargainPoint) {
			// Only rises are animated; a drop, or isMoveGage being false, redraws immediately.
			if(isMoveGage && bargainPointTmp > bargainPoint) {
				int	movingGage = int.Parse(GameData.userData.additionalStore["bargain_moving_gage"].ToString());
				// Without the flag, bargainPoint is left unchanged, so this check repeats every
				// frame until the flag arrives.
				if(movingGage == 0)	return;
				// Clearing the flag consumes it, so one flag yields one animation.
				GameData.userData.additionalStore["bargain_moving_gage"] = 0;
				bargainPointBefore = bargainPoint;
				bargainPoint = bargainPointTmp;
				SliderMacine();
				isMove = true;
			}
			else {
				bargainPointBefore = bargainPoint;
				bargainPoint = bargainPointTmp;

				ViewGage(bargainPoint);
				isMove = false;
			}
			return;
		}

		// At zero points the point itself cannot change, so a redraw is triggered when either max
		// state differs from the one last drawn.
		if (!isMove && bargainPoint == 0) {
			if(isCheckGageMax != IsGageMax() || isCheckTentionMax != IsTentionMax()) {

				bargainPointBefore = bargainPoint;
				bargainPoint = bargainPointTmp;
				ViewGage(bargainPoint);
			}
		}
	}

	/// <summary>
	/// Loads the cap and lap size from a fresh BargainStatus. If neither gacha exists, polling
	/// stays off. If the bargain is disabled, it hides the balloon label, sets "bargain_refresh" to
	/// 1 and leaves polling off.
	/// </summary>
	private void RefreshBargainStatus()
	{
		isValidate = false;

		BargainStatus bargainStatus = new BargainStatus();

		if (bargainStatus.IsBargainEnable() == true)
		{
			BargainSetting bargainSetting = bargainStatus.GetBargainSetting();

			var gachaSilver = bargainStatus.GetGachaSilver();
			var gachaGold   = bargainStatus.GetGachaGold();
			if (gachaSilver == null && gachaGold == null)
			{
				return;
			}

			dailyMaxTotalPoint = bargainSetting.daily_max_total_point;
			// Example: silver 100 and gold 300 give a lap of 300.
			gageParentPoint = Mathf.Max(gachaSilver != null ? gachaSilver.price : 0, gachaGold != null ? gachaGold.price : 0);

			if (bargainPoint < 0)
			{
				bargainPoint = bargainStatus.GetUserBargainPoint();
			}

			ViewGage(bargainPoint);
			isValidate = true;
		}
		else
		{
			var go = transform.FindChild("BG/Label").gameObject;
			go.SetActive(false);
			GameData.userData.additionalStore["bargain_refresh"] = 1;
		}
	}

	private bool IsGageMax()
	{
		return (bargainPoint >= dailyMaxTotalPoint);
	}

	/// <summary>
	/// Unlike IsGageMax, this checks the user's stored total points rather than the gauge's point.
	/// </summary>
	private bool IsTentionMax()
	{
		return (GameData.userData.GetInt(Api.Key.BargainTotalPoint) >= dailyMaxTotalPoint);
	}

	/// <summary>
	/// Derives the count, in-lap points and fill, then redraws sprites, icon, labels and slider.
	/// With point 750, a lap of 300 and no cap: count 2, in-lap 150, slider 0.5. At the cap, the
	/// label shows a full lap, the slider shows 0 and the count is point / lap. If neither branch
	/// applies, all three stay 0.
	/// </summary>
	private void ViewGage(int point)
	{
		int	gachaCount			= 0;
		int gachaGagePoint		= 0;
		float sliderValue		= 0.0f;
		isCheckGageMax = IsGageMax();
		isCheckTentionMax = IsTentionMax();

		if (isCheckGageMax) {
			gachaGagePoint = gageParentPoint;
			gachaCount     = point / gachaGagePoint;
			sliderValue    = 0.0f;
		} else if (bargainPoint > 0 && gageParentPoint > 0) {
			gachaGagePoint = point % gageParentPoint;
			gachaCount     = point / gageParentPoint;
			sliderValue    = (float)gachaGagePoint / gageParentPoint;
		}

		SetTentionGageColor (gachaCount);

		// These lookups happen here, so ViewGageLabel and ViewGageSlider depend on ViewGage having
		// run first; the animation only starts after RefreshBargainStatus has called it.
		foreground = transform.FindChild ("Foreground").gameObject;
		labelGageName = transform.FindChild ("BG/LabelGageName").GetComponent<UILabel> ();
		labelGageNormal = transform.FindChild ("BG/Label/LabelGageNormal").GetComponent<UILabel> ();
		labelGageMax = transform.FindChild ("BG/Label/LabelGageMax").GetComponent<UILabel>();

		ViewIconBag (gachaCount, isCheckGageMax);
		ViewGageLabel (gachaGagePoint, isCheckGageMax, isCheckTentionMax);
		ViewGageSlider (sliderValue, isCheckGageMax);

		if (isEnableButton) {
			UIEventListener.Get(gameObject).onClick = OnClickBargain;
			GameObject popupObj = transform.FindChild("BG/PopUp").gameObject;
			UIEventListener.Get(popupObj).onClick = OnClickBargain;
		}
	}

	/// <summary>
	/// Shows the count on either the normal or the max label, and runs the icon pulse only when the
	/// count is above zero.
	/// </summary>
	private void ViewIconBag(int gachaCount, bool isMax = false) {
		GameObject baloon = transform.FindChild ("BG/Label").gameObject;
		GameObject iconPoint = transform.FindChild ("BG/IconBag/LabelPoint").gameObject;
		GameObject iconPointMax = transform.FindChild ("BG/IconBag/LabelPointMax").gameObject;

		// Idle animation

		if (isMax) {
			iconPoint.SetActive (false);
			iconPointMax.SetActive (true);
			iconPointMax.GetComponent<UILabel>().text = gachaCount.ToString();

		} else {
			iconPointMax.SetActive(false);
			iconPoint.SetActive (true);
			iconPoint.GetComponent<UILabel>().text = gachaCount.ToString();
		}
		baloon.SetActive (true);
		kasukabeAnimation (gachaCount > 0);
	}

	/// <summary>
	/// Three cases. When both caps are reached, only the max label has text. When only the daily
	/// total is capped, the name shows the max text in gold NGUI color markup alongside the
	/// numbers. Otherwise the normal name and the numbers are shown.
	/// </summary>
	private void ViewGageLabel(int gachaGagePointNow, bool isGageMax = false, bool isTentionMax = false) {

		if (isGageMax && isTentionMax) {
			labelGageName.text = string.Empty;
			labelGageMax.text = L.Get("今日のテンションMAX！");
			labelGageNormal.text = string.Empty;
		} else if (isTentionMax) {
			labelGageMax.text = string.Empty;
			labelGageName.text = L.Get("[ffd700]今日のテンションMAX！[-]");
			labelGageNormal.text = string.Format("{0}/{1}", gachaGagePointNow, gageParentPoint);
		} else {
			labelGageMax.text = string.Empty;
			labelGageName.text = L.Get("[ffffff]みさえテンション[-]");
			labelGageNormal.text = string.Format("{0}/{1}", gachaGagePointNow, gageParentPoint);
		}
	}

	private void ViewGageSlider(float sliderValue, bool isMax = false) {
		// At zero the foreground is hidden so an empty bar shows no sliver.
		if (sliderValue > 0.0f) {
			foreground.SetActive (true);
		} else {
			foreground.SetActive (false);
		}
		uiSlider.value = sliderValue;
	}

	public void OnClickBargain (GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Bargain);
		DialogController.Open(parentObj, "Bargain/BargainTop", false);
	}

	/// <summary>
	/// Registers the four states each time and enters Construct; from here Update ticks the machine
	/// instead of polling.
	/// </summary>
	void SliderMacine() {
		stateMacine.Add(State.Construct, ConstructEnter, null, null);
		stateMacine.Add(State.Initialize, InitializeEnter, null, null);
		stateMacine.Add(State.MoveSlider, MoveSliderEnter, MoveSliderUpdate, null);
		stateMacine.Add(State.PopUp, PopUpEnter, PopUpUpdate, null);
		stateMacine.SetState(State.Construct);
	}

	/// <summary>
	/// Resets the sweep counters, caches the popup parts and chains straight to Initialize.
	/// </summary>
	void ConstructEnter() {
		gageStart = 0.0f;
		gageEnd = 0.0f;
		elpsedTime = 0.0f;
		gachaCount = 0;

		gageCountUp = 1.0f;

		popUpObj = transform.FindChild("BG/PopUp").gameObject;
		popUpSprite = popUpObj.GetComponent<UISprite>();
		popUpLavel = popUpObj.transform.FindChild("LabelPointText").GetComponent<UILabel>();

		stateMacine.SetState(State.Initialize);
	}

	/// <summary>
	/// Example: before 250, now 700, lap 300. Then before_point is 250, total_point is 450/300 =
	/// 1.5, gageStart is about 0.833, gageEnd about 2.333, and gachaCount is 0.
	/// </summary>
	void InitializeEnter() {
		float		before_point= (float)(bargainPointBefore % gageParentPoint);
		float		total_point = (float)(bargainPoint - bargainPointBefore) / gageParentPoint;
		gageStart = before_point / gageParentPoint;
		gageEnd = gageStart + total_point;
		gachaCount = bargainPointBefore / gageParentPoint;

		SetTentionGageColor (gachaCount);

		stateMacine.SetState(State.MoveSlider);
	}

	void MoveSliderEnter() {
		popUpLavel.color = Color.white;
		popUpLavel.text = L.Get("[573317]みさえテンションが上がったよ！");
		popUpSprite.alpha = 1;
		popUpObj.SetActive(true);
	}

	/// <summary>
	/// Mathf.Lerp clamps its fraction, so after moveGageSecond the value equals gageEnd and the
	/// final ViewGage draws the exact state. Until then, the fill is the value modulo one lap: 1.4
	/// gives a slider of 0.4 and a label of 120 for a lap of 300. Crossing 1.0 and then 2.0 raises
	/// the count to 2, matching 700 / 300 in the example.
	/// </summary>
	void MoveSliderUpdate() {
		float gageValue = Mathf.Lerp(gageStart, gageEnd, elpsedTime / moveGageSecond);

		if (gageValue >= gageEnd) {
			ViewGage(bargainPoint);
			stateMacine.SetState(State.PopUp);
		} else {
			float gageRevision = (gageValue % gageSlideMax);
			// The fill is truncated to three decimals before being shown.
			ViewGageSlider(Mathf.FloorToInt(gageRevision * 1000) / 1000.0f);
			ViewGageLabel((int)(gageRevision * gageParentPoint));

			if (gageValue > gageCountUp) {
				ViewIconBag(++gachaCount);
				gageCountUp = gageCountUp + gageSlideMax;
				SetTentionGageColor(gachaCount);
			}
		}

		// Time is added after drawing, so the first frame shows gageStart.
		elpsedTime += Time.deltaTime;
	}

	void PopUpEnter() {
		elpsedTime = 0.0f;
		popUpLavel.color = Color.white;
		popUpLavel.text = L.Get("[ff2d50]いますぐタップ！");
	}

	/// <summary>
	/// Keeps the popup fully opaque for the first two seconds, then sets alpha to the seconds
	/// remaining, fading it from 1 to 0. Past movePopUpSecond it hides the popup and clears isMove,
	/// which hands control back to polling.
	/// </summary>
	void PopUpUpdate() {
		elpsedTime += Time.deltaTime;
		if (movePopUpSecond - elpsedTime > 1.0f) {
			return;
		}

		popUpSprite.alpha = movePopUpSecond - elpsedTime;
		if (elpsedTime > movePopUpSecond) {
			isMove = false;
			popUpObj.SetActive(false);
			return;
		}
	}

	/// <summary>
	/// Adds a looping TweenScale to the icon bag that scales it from 1 to 1.2 over 4 seconds,
	/// driven by the keyframed curve. It stays disabled until kasukabeAnimation enables it.
	/// </summary>
	void initOfKasukabe () {
		ts = this.transform.FindChild ("BG/IconBag").gameObject.AddComponent<TweenScale> ();
		ts.from = new Vector3 (1f, 1f, 1f);
		ts.to = new Vector3 (1.2f, 1.2f, 1.2f);
		ts.style = UITweener.Style.Loop;
		ts.duration = 4f;
		Keyframe[] keys = new Keyframe[4];
		keys [0] = new Keyframe ();
		keys [0].time = 0f;
		keys [0].value = 0.0003271157f;
		keys [0].inTangent = 20.73162f;
		keys [0].outTangent = 20.73162f;
		keys [1] = new Keyframe ();
		keys [1].time = 0.2001110f;
		keys [1].value = -0.009721405f;
		keys [1].inTangent = -19.76124f;
		keys [1].outTangent = 3.663315f;
		keys [2] = new Keyframe ();
		keys [2].time = 0.3515289f;
		keys [2].value = -0.002411354f;
		keys [2].inTangent = -3.155602f;
		keys [2].outTangent = 0f;
		keys [3] = new Keyframe ();
		keys [3].time = 1f;
		keys [3].value = 0f;
		keys [3].inTangent = 0f;
		keys [3].outTangent = 0f;
		ts.animationCurve = new AnimationCurve (keys);
		ts.enabled = false;
	}

	/// <summary>
	/// True restarts the tween from its beginning; false only disables it, without resetting its
	/// scale.
	/// </summary>
	public void kasukabeAnimation (bool sw) {
		ts.enabled = sw;
		if (sw) {
			ts.ResetToBeginning ();
			ts.PlayForward ();
		}
	}

	/// <summary>
	/// Caches the three references lazily on first use. For a positive count, the background and
	/// foreground sprites swap with parity, so the new fill always differs from the color beneath
	/// it: a count of 1 gives a pk background and bl fill, and a count of 2 the reverse. At 0 the
	/// background is hidden.
	/// </summary>
	private void SetTentionGageColor(int gachaCount) {
		if (tensionGageBGObj == null) {
			tensionGageBGObj = gameObject.transform.FindChild("BG/TensionGageBG").gameObject;
		}
		if (tensionGageBG == null) {
			tensionGageBG = tensionGageBGObj.GetComponent<UISprite>(); 
		}
		if (foregroundSprite == null) {
			foregroundSprite = gameObject.transform.FindChild("Foreground").GetComponent<UISprite>(); 
		}

		if (gachaCount > 0) {
				tensionGageBGObj.SetActive(true);

				if (gachaCount % 2 == 0) {
					tensionGageBG.spriteName = "gauge_bl";
					foregroundSprite.spriteName = "gauge_pk";
				} else {
					tensionGageBG.spriteName = "gauge_pk";
					foregroundSprite.spriteName = "gauge_bl";
				}
		} else {
			foregroundSprite.spriteName = "gauge_pk";
			tensionGageBGObj.SetActive(false);
		}
	}
}
