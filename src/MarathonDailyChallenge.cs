/*
 * Builds the daily-challenge result screen. Awake fills in today's best distance and a scrolling
 * list of reward sheets from values cached in RefCache under the two public keys, then shows the
 * result banner ad. Each reward entry becomes a sheet made by MarathonDailyChallengeReward and
 * parented into the grid, and the grid's collider is then sized to the number of rows. The button
 * handler hides and releases the banner before handing the screen to RunDialogController.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MarathonDailyChallenge : MonoBehaviour {
	public const string MaxMileageKey = "MarathonDailyChallenge.maxMileage";
	public const string RewardsKey = "MarathonDailyChallenge.rewards";

	bool trigger;
	Vector3 defaultPosition = Vector3.zero;
	Quaternion defaultRotation = Quaternion.identity;
	Vector3 defaultScale = Vector3.one;

	// ----- MonoBehaviour -----
	void Awake () {
		InitializeTodaysMaxDistance();
		InitializeRewards();
		GoogleMobileAdsController.ShowBanner(GoogleMobileAdsController.AdTypeBanner.GameResult, null, null);
	}

	// ----- click -----
	public void OnClickButton1 () {
		// Only the first click goes through; trigger is never cleared, so later clicks on this
		// instance do nothing.
		if (trigger) {
			return;
		}

		trigger = true;

		GoogleMobileAdsController.HideBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
		GoogleMobileAdsController.FinishBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);

		RunDialogController.ShowDialog(gameObject);
	}

	// ----- Init -----

	void InitializeTodaysMaxDistance () {
		Transform levelupBG = this.transform.Find("BG/levelupBG");

		UILabel titleLabel = levelupBG.Find("TodaysMaxDistanceTitle").GetComponent<UILabel>();
		titleLabel.text = L10n.Get("今日のさいこうきょり");
		
		int todaysMaxDistance = RefCache.Get<object>(MaxMileageKey).ToInt();
		UILabel maxDistanceLabel = levelupBG.Find("TodaysMaxDistance").GetComponent<UILabel>();
		// For example, 12345 becomes 12,345m where the culture groups digits with commas.
		maxDistanceLabel.text = string.Format("{0:#,0}m", todaysMaxDistance);
	}
	
	void InitializeRewards () {
		List<object> rewards = RefCache.Get<object>(RewardsKey) as List<object>;
		
		if (rewards.Count == 0) {
			return;
		}
		
		UIGrid grid = this.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
		
		int rewardNo = 0;
		// OfType skips entries that are not string-keyed dictionaries, so rewardNo counts only the
		// sheets actually added.
		foreach (Dictionary<string, object> rewardParam in rewards.OfType<Dictionary<string, object>>()) {
			AddRewardSheet(rewardNo, rewardParam, grid.transform);
			rewardNo++;
		}
		
		UIScrollView scrollView = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
		scrollView.ResetPosition();
		
		UIPanel scrollViewPanel = this.transform.Find("ScrollView").GetComponent<UIPanel>();
		scrollViewPanel.alpha = 1.0f;
		
		// girdをボーダーサイズやセルサイズに合わせて再配置する
		float baseHalfSize = grid.cellHeight / 2.0f;
		float colliderHeight = grid.cellHeight * rewardNo;
		
		BoxCollider collider = grid.GetComponent<BoxCollider>();
		collider.size = new Vector3(grid.cellWidth, grid.cellHeight * rewardNo, 1.0f);
		// With cellHeight 100 and three rows, the collider is 300 high and centred at y -100, so
		// it spans from +50 down to -250: half a cell above the grid origin and three cells below
		// that edge.
		collider.center = new Vector3(0, baseHalfSize - (colliderHeight / 2.0f), 0);
		
		grid.repositionNow = true;
	}
	
	void AddRewardSheet (int no, Dictionary<string, object> param, Transform parentTransform) {
		Transform sheetTransform = MarathonDailyChallengeReward.Generate(MarathonDailyChallengeReward.BGType.Red, "RewardList_" + no, param);
		sheetTransform.SetParent(parentTransform);
		
		// 位置を親に合わせる
		sheetTransform.localPosition = defaultPosition;
		sheetTransform.localRotation = defaultRotation;
		sheetTransform.localScale = defaultScale;
		Util.ChangeLayersRecursively(sheetTransform, "NGUIPanel");
	}
}
