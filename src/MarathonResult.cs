/*
 * Shows the marathon result screen. Awake reads the previous and current best distances from
 * RefCache, fills the labels and shows the banner ad, and Start plays the new-record badge
 * animation. A skip flag stored in RefCache as a string links instances together: Start resets it
 * to false after reading it, and OnDestroy sets it to true. So once one instance has been
 * destroyed, the next one jumps the badge tweens to their end. Both buttons guard against repeat
 * clicks with the same trigger field before handing off to RunDialogController.
 */
using System;
using UnityEngine;
using System.Collections;

public class MarathonResult : MonoBehaviour {
	bool isSkip;
	bool trigger;

	const float RotateDuration = 6.0f;
	const float DegreePerSec = 60.0f;

	public const string PreviousMileageKey = "MarathonResult.previousMileage";
	public const string CurrentMileageKey = "MarathonResult.currentMileage";
	const string IsSkipKey = "MarathonResult.isSkip.ToString";

	// ----- MonoBehaviour -----
	void Awake () {
		// With no stored key, the animation plays in full.
		isSkip = RefCache.Contains(IsSkipKey) ? 
			RefCache.Get<string>(IsSkipKey).ToBool() : 
			false;
		
		InitializePreviousMaxDistance();
		InitializeCurrentMaxDistance();
		InitializeInfomationText();

		GoogleMobileAdsController.ShowBanner(GoogleMobileAdsController.AdTypeBanner.GameResult, null, null);
	}
	
	void Start () {
		StartAnimation();
		if (isSkip) {
			SkipAnimation();
		}
		RefCache.Set(IsSkipKey, false.ToString());
	}
	
	void OnDestroy () {
		RefCache.Set(IsSkipKey, true.ToString());
	}
	
	// ----- click event -----
	public void OnClickButton1 () {
		if (trigger) {
			return;
		}
		
		trigger = true;
		
		GoogleMobileAdsController.HideBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
		GoogleMobileAdsController.FinishBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
		
		RunDialogController.ShowDialog(gameObject);
	}
	
	public void OnClickButton6 () {
		if (trigger) {
			return;
		}
		
		trigger = true;
		
		// Sets the two share flags in RefCache, then queues the share dialog with Push before
		// ShowDialog.
		RefCache.Set("ResultShareController.IsMileageUpdateKey.ToString", true.ToString());
		RefCache.Set("ResultShareController.UsedAd.ToString", true.ToString());
		RunDialogController.Push("RunDialog/ResultShare");
		RunDialogController.ShowDialog(gameObject);
	}
	
	// ----- Init -----
	void InitializePreviousMaxDistance () {
		Transform levelupBG = this.transform.Find("BG/levelupBG");
		
		UILabel titleLabel = levelupBG.Find("PreviousMaxDistanceTitle").GetComponent<UILabel>();
		titleLabel.text = L10n.Get ("過去のさいこうきょり");
		
		int previousMileage = RefCache.Get<object>(PreviousMileageKey).ToInt();
		
		UILabel previousMaxDistance = levelupBG.Find("PreviousMaxDistance").GetComponent<UILabel>();
		previousMaxDistance.text = string.Format("{0:#,0}m", previousMileage);
	}
	
	void InitializeCurrentMaxDistance () {
		Transform board = this.transform.Find ("BG/levelupBG/Board");
		
		UILabel titleLabel = board.Find("CurrentMaxDistanceTitle").GetComponent<UILabel>();
		titleLabel.text = L10n.Get("現在のさいこうきょり");
		
		int currentMileage = RefCache.Get<object>(CurrentMileageKey).ToInt();
		
		UILabel currentMaxDistance = board.Find("CurrentMaxDistance").GetComponent<UILabel>();
		currentMaxDistance.text = string.Format("{0:#,0}m", currentMileage);
	}
	
	void InitializeInfomationText () {
		UILabel label = this.transform.Find("BG/levelupBG/InformationText").GetComponent<UILabel>();

		label.text = L10n.Get("現在のランキングはカスカベマラソン大会のページをチェック！");
	}

	void StartAnimation () {
		TweenAlpha alphaTweener = transform.Find("newrecord_badge").GetComponent<TweenAlpha>();
		// The particle light is switched on only once the badge fade-in finishes.
		alphaTweener.SetOnFinished(ParticleAction);
		alphaTweener.gameObject.SetActive(true);

		Rotation360(transform.Find("newrecord_badge/flash"));
	}
	
	void SkipAnimation () {
		StartCoroutine("SkipAnimationImpl");
	}
	
	IEnumerator SkipAnimationImpl () {
		// Waits one frame before forcing these tween factors to 1, their end value; the badge's
		// own TweenAlpha is left to run.
		yield return null;
		transform.Find("newrecord_badge").GetComponent<TweenScale>().tweenFactor = 1.0f;
		transform.Find("newrecord_badge/flash").GetComponent<TweenAlpha>().tweenFactor = 1.0f;
		transform.Find("newrecord_badge/flash").GetComponent<TweenScale>().tweenFactor = 1.0f;
	}

	void ParticleAction () {
		GameObject go = transform.Find("newrecord_badge/particleLight").gameObject;
		var render = go.GetComponent<Renderer>();
		render.sortingLayerName = "NGUIPanel";
		render.sortingOrder = 2;

		go.SetActive(true);
	}

	void Rotation360 (Transform target) {
		// Stopping by name first keeps a second call from running two rotation loops on the flash.
		StopCoroutine("Rotation360Impl");
		StartCoroutine("Rotation360Impl", target);
	}

	IEnumerator Rotation360Impl (Transform target) {
		while (true) {
			// The angle comes from real time since startup instead of accumulating, so it ignores
			// timeScale; at 7.5 s it is 450°, which Euler treats as 90°.
			var degree = DegreePerSec * Time.realtimeSinceStartup;
			target.localRotation = Quaternion.Euler(0.0f, 0.0f, degree);
			yield return null;
		}
	}
}
