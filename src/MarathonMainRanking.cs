/*
 * Fills the marathon main screen's ranking panel from a MarathonData snapshot. Awake subscribes to
 * this component's result topic and Start publishes a request under the name
 * "MarathonMainRanking", so the subscription exists before the request goes out. When the data
 * arrives, SetView lays out the panel position, the owner's rank block, one of three status
 * boards, the ranking-over button and the daily-challenge badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;
using GalmeNo;

public class MarathonMainRanking : MonoBehaviour {
	public Transform position;
	public Transform ownerRankingPosition;
	public Image imageOwnerRankingTitle;
	public Sprite ownerRankingTitle;
	public Sprite ownerRankingTitleResult;
	public Text textRankingNo;
	public ImageInfoLoader imageInfoLoader;
	public GameObject trophyParent;
	public GameObject trophy;
	public GameObject boardEventAlive;
	public GameObject boardEventAggregate;
    public GameObject boardEventResult;
	public GameObject buttonRankingOver;
	public GameObject imageDailyChallengeBadge;

	public Text textMaxDistance;
	public Text textMaxDistanceToday;
	public Text textDailyChallengeNextReward;
	public Text textAggregateMaxDistance;
	public Text textResultMaxDistance;
	public GameObject textResultDescription;

    // 起動時
	void Awake () {
        SetSubscribe();
	}

    // Subscriber登録
    void SetSubscribe() {
		this.Subscribe<MarathonData>(GalmeNo.Topic.Temp.MakeTopicResult("MarathonMainRanking"), delegate(MarathonData marathonData){
			SetView(marathonData);
		});
    }

    // 更新時
	void Start () {
		this.Publish("Topic.Temp.Request", "MarathonMainRanking");
	}

    // ビュー設定
	void SetView (MarathonData marathonData) {
		PositionCorrection(marathonData);
		SetOwnerRankingView(marathonData);
		SetBoardView(marathonData);
		SetButton(marathonData);
	}

    // ビュー設定
	void PositionCorrection(MarathonData marathonData) {
		if ( marathonData.IsEventAlive() ) {
			// While the event is alive the panel shifts 280 units left; every other status centers
			// it.
			position.localPosition = new Vector2(-280.0f, 0.0f);
		} else {
			position.localPosition = new Vector2(0.0f, 0.0f);
		}
	}

    // ビュー設定
	void SetOwnerRankingView(MarathonData marathonData) {
		// Result and Aggregate both use the result title sprite, and only Result moves the block
		// down by 60. SetNativeSize then resizes the image to whichever sprite was set.
		if ( marathonData.IsEventResult() ) {
			ownerRankingPosition.localPosition = new Vector2(0.0f, -60.0f);
			imageOwnerRankingTitle.sprite = ownerRankingTitleResult;
		} else if ( marathonData.IsEventAggregate() ) {
			ownerRankingPosition.localPosition = new Vector2(-0.0f, 0.0f);
			imageOwnerRankingTitle.sprite = ownerRankingTitleResult;
		} else {
			ownerRankingPosition.localPosition = new Vector2(-0.0f, 0.0f);
			imageOwnerRankingTitle.sprite = ownerRankingTitle;
		}
		imageOwnerRankingTitle.SetNativeSize();
		textRankingNo.text = marathonData.RankingNo();
		ImageInfo ownerCardIconInfo = ImageInfo.CosplayIcon(marathonData.rankingOwner.cardId);
		imageInfoLoader.Load(ownerCardIconInfo);
		// A trophy appears only when the ranking is open and the owner has a nonzero group. The
		// new instance is parented with its local values kept and is given the owner's group
		// number.
		if ( marathonData.IsRankingOpen() ) {
			if ( marathonData.rankingOwner.rankingGroupNo != 0 ) {
				GameObject trophyObj = GameObject.Instantiate(trophy) as GameObject;
				MarathonTrophyChanger marathonTrophyChanger = trophyObj.GetComponent<MarathonTrophyChanger>();
				trophyObj.transform.SetParent(trophyParent.transform, false);
				marathonTrophyChanger.SetRankingGroupNo(marathonData.rankingOwner.rankingGroupNo);
				trophyParent.SetActive(true);
			} else {
				trophyParent.SetActive(false);
			}
		} else {
			trophyParent.SetActive(false);
		}
	}

    // ビュー設定
	void SetBoardView(MarathonData marathonData) {
		// All three boards are hidden first so exactly one is active after the branch below,
		// matching Result, Aggregate or any other status.
		boardEventAlive.SetActive(false);
		boardEventAggregate.SetActive(false);
		boardEventResult.SetActive(false);
		if ( marathonData.IsEventResult() ) {
			textResultMaxDistance.text = marathonData.MaxDistance("{0:#,0}m");
			boardEventResult.SetActive(true);
			// With no rank (a no of 0) the result description is hidden.
			if ( marathonData.rankingOwner.no == 0 ) {
				textResultDescription.SetActive(false);
			}
		} else if ( marathonData.IsEventAggregate() ) {
			textAggregateMaxDistance.text = marathonData.MaxDistance("{0:#,0}m");
			boardEventAggregate.SetActive(true);
		} else {
			textMaxDistance.text = marathonData.MaxDistance("{0:#,0}m");
			textMaxDistanceToday.text = marathonData.MaxDistanceToday("{0:#,0}m");
			textDailyChallengeNextReward.text = marathonData.DailyChallengeNextReward();
			boardEventAlive.SetActive(true);
		}
	}

    // ビュー設定
	void SetButton(MarathonData marathonData) {
		// The ranking-over button is shown exactly when IsRankingOpen is false.
		if ( marathonData.IsRankingOpen() ) {
			buttonRankingOver.SetActive(false);
		} else {
			buttonRankingOver.SetActive(true);
		}
		imageDailyChallengeBadge.SetActive(marathonData.IsDailyChallengeBadgeView());
	}
}
