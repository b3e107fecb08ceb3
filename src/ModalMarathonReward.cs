/*
 * Builds the marathon reward modal with a ranking tab and a daily challenge tab. OnAwake hides
 * both tab images and Start requests data through the temp topic. The reply starts SetView, which
 * runs both list builders and subscribes to tab changes. Each builder stacks instantiated prefabs
 * down a running negative Y, then sizes its content to the total height. The daily challenge tab
 * image is shown, and its list built, only while the event is alive.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using GalmeNo.Topic;
using Modal;
using Kuchen;

public class ModalMarathonReward : Modal.ModalBase
{
	// ----- public -----

	public GameObject scrollRanking;
	public GameObject scrollDailyChallenge;
	public GameObject scrollContentRanking;
	public GameObject scrollContentDailyChallenge;
	public ButtonStateImageChanger imageChangerRanking;
	public ButtonStateImageChanger imageChangerDailyChallenge;

	public GameObject rewardOwnerRanking; // オーナー（位置を知らせるだけ）
	public GameObject rewardRankingGroup; // ランキンググループ内の処理
	public GameObject rewardOwnerDailyChallenge; // オーナー（位置を知らせるだけ）
	public GameObject rewardDailyChallenge; // マラソンデイリーチャレンジ内の処理

	public GameObject textDescritpion;
	public GameObject textDescritpionDaily;
	public GameObject imageDailyChallengeBadge;

	// ----- private -----
	MarathonData marathonData;
	/// <summary>
	/// Starts at its enum default (zero) value, so a TabModal event with that value is ignored by
	/// TabEvent.
	/// </summary>
	ButtonTab.TabNo currentTabNo;

    protected override void OnAwake()
	{
		// Both tab images stay hidden until data arrives; each builder then re-enables its own.
		imageChangerRanking.gameObject.SetActive(false);
		imageChangerDailyChallenge.gameObject.SetActive(false);
		SetSubscribe();
	}

	void SetSubscribe()
	{
		// 結果を受けてマラソンの View にセットする
		this.Subscribe<MarathonData>( Temp.MakeTopicResult("ModalMarathonReward"), (marathonData_) =>
		{
			marathonData = marathonData_;
			StartCoroutine("SetView");
		});
	}

	void Start()
	{
		this.Publish( "Topic.Temp.Request", "ModalMarathonReward" );
	}

	System.Collections.IEnumerator SetView()
	{
		StartCoroutine("SetRanking");

		StartCoroutine("SetDailyChallenge");

		this.Subscribe<ButtonTab.TabNo>( "TabModal", tabNo => TabEvent(tabNo) );

		yield break;
	}

	System.Collections.IEnumerator SetRanking()
	{
		// ランキングView開始
		imageChangerRanking.gameObject.SetActive(true);

		float scrollStartY = 0;

		// ランキング報酬
		// オーナー自身の位置を追加する
		{
			var rewardObj= Instantiate(rewardOwnerRanking) as GameObject;
			rewardObj.transform.localPosition = new Vector2( rewardObj.transform.localPosition.x, scrollStartY );
			rewardObj.transform.SetParent( scrollContentRanking.transform,false );
			var rewardOwner = rewardObj.GetComponent<RewardOwnerRanking>();
			rewardOwner.SetRanking(marathonData.RankingNo());
			rewardOwner.SetResult(marathonData.IsEventAlive()); // true だと「本日の...」、false だと「毎月の報酬...」
			var rectTransform = rewardObj.GetComponent<RectTransform>();
			// Each placed item lowers scrollStartY by its height, e.g. an 80-high owner row
			// followed by a 150-high group leaves -230.
			scrollStartY -= rectTransform.sizeDelta.y;
		}
		// 報酬
		foreach(var rewardGroup in marathonData.rankingGroups)
		{
			// Groups with no rewards are skipped and add no height to the list.
			if(rewardGroup.rewards.Count == 0)continue; // なければスルー
			var rankingGroup = Instantiate(rewardRankingGroup) as GameObject;
			rankingGroup.transform.localPosition = new Vector2( rankingGroup.transform.localPosition.x, scrollStartY );
			rankingGroup.transform.SetParent( scrollContentRanking.transform,false );
			// The owner's group number is passed only when the ranking is open; otherwise 0 is
			// passed in its place.
			rankingGroup.GetComponent<RewardRankingGroup>().SetRewardRankingGroup( rewardGroup, marathonData.IsRankingOpen()?marathonData.rankingOwner.rankingGroupNo : 0 );
			var rectTransform = rankingGroup.GetComponent<RectTransform>();
			scrollStartY -= rectTransform.sizeDelta.y;
		}

		// ScrollView の Height を調整
		{
			var rectTransform = scrollContentRanking.GetComponent<RectTransform>();
			// The content height becomes the absolute running offset, e.g. -230 gives 230.
			rectTransform.sizeDelta = new Vector2(0f,Mathf.Abs(scrollStartY));
		}
		yield break;
	}

	System.Collections.IEnumerator SetDailyChallenge()
	{
		// デイリーチャレンジの View 開始
		imageChangerDailyChallenge.gameObject.SetActive(marathonData.IsEventAlive());

		// デイリーチャレンジのバッジを表示
		imageDailyChallengeBadge.SetActive(marathonData.IsDailyChallengeBadgeView());

		// Outside the event, the daily list stays empty and its content keeps the prefab's size.
		if( marathonData.IsEventAlive() == false ) yield break;

		float scrollStartY = 0;

		// 報酬
		// オーナー自身の位置を追加する
		{
			var rewardObj= Instantiate(rewardOwnerDailyChallenge) as GameObject;
			rewardObj.transform.localPosition = new Vector2( rewardObj.transform.localPosition.x, scrollStartY );
			rewardObj.transform.SetParent( scrollContentDailyChallenge.transform,false );
			var rewardOwner = rewardObj.GetComponent<RewardOwnerDailyChallenge>();
			// Today's best distance uses group separators, e.g. 4200 becomes 4,200m in a culture
			// that uses commas.
			rewardOwner.SetDistance(marathonData.MaxDistanceToday("{0:#,0}m"));
			var rectTransform = rewardObj.GetComponent<RectTransform>();
			scrollStartY -= rectTransform.sizeDelta.y;
		}
		foreach(var dailyChallenge in marathonData.dailyChallenges)
		{
			var rewardObj = Instantiate(rewardDailyChallenge) as GameObject;
			rewardObj.transform.localPosition = new Vector2( rewardObj.transform.localPosition.x, scrollStartY );
			rewardObj.transform.SetParent( scrollContentDailyChallenge.transform,false );
			// Each row compares its own challenge number with challengeClearedNo to decide whether
			// it is shown as cleared.
			rewardObj.GetComponent<RewardDailyChallenge>().SetDailyChallenge( dailyChallenge, marathonData.challengeClearedNo );
			var rectTransform = rewardObj.GetComponent<RectTransform>();
			scrollStartY -= rectTransform.sizeDelta.y;
		}

		// ScrollView の Height を調整
		{
			var rectTransform = scrollContentDailyChallenge.GetComponent<RectTransform>();
			rectTransform.sizeDelta = new Vector2(0f,Mathf.Abs(scrollStartY));
		}
	}

	void TabEvent(ButtonTab.TabNo tabNo)
	{
		// Picking the current tab again does nothing; only Tab1 and Tab2 change which list and
		// description are visible.
		if(currentTabNo == tabNo)return;
		currentTabNo = tabNo;

		switch(tabNo)
		{
		case ButtonTab.TabNo.Tab1: // ランキング
			scrollRanking.SetActive(true);
			scrollDailyChallenge.SetActive(false);
			imageChangerRanking.StateChange(ButtonStateImageChanger.State.On);
			imageChangerDailyChallenge.StateChange(ButtonStateImageChanger.State.Off);
			textDescritpion.SetActive(true); // ランキング報酬文章
			textDescritpionDaily.SetActive(false);
			break;
		case ButtonTab.TabNo.Tab2: // マラソンデイリーチャレンジ
			scrollRanking.SetActive(false);
			scrollDailyChallenge.SetActive(true);
			imageChangerRanking.StateChange(ButtonStateImageChanger.State.Off);
			imageChangerDailyChallenge.StateChange(ButtonStateImageChanger.State.On);
			textDescritpion.SetActive(false);
			textDescritpionDaily.SetActive(true); // デイリーチャレンジ報酬文章
			break;
		}
	}
}
