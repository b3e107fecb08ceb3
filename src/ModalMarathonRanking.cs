/*
 * Builds the marathon ranking modal with two tabbed lists. Start requests data through the temp
 * topic; when it arrives, SetView starts two coroutines that fill the world and friend scroll
 * contents, then subscribes to tab changes. Each list stacks instantiated prefabs top-down by
 * subtracting each item's height from a running Y, and finally sets the content height to that
 * total so the scroll range fits. The world list yields a frame after the user border and after
 * each threshold-user row, and the friend list after each row, spreading instantiation over
 * several frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Modal;
using UnityEngine.UI;
using System;
using GalmeNo.Topic;
using Kuchen;

public class ModalMarathonRanking : Modal.ModalBase
{
	// ----- public -----
	public Text textRankingUpdate;

	public GameObject scrollRanking;
	public GameObject scrollRankingFriend;
	public GameObject scrollContentRanking;
	public GameObject scrollContentRankingFriend;
	public ButtonStateImageChanger imageChangerRanking;
	public ButtonStateImageChanger imageChangerRankingFriend;

	// ランキング欄
	public GameObject rankingGroupBorder; // どのランキンググループかの境目
	public GameObject rankingGroupBorderRanker; // ランカー達とそれ以下の境目
	public GameObject rankingGroupBorderUser; // 一般ユーザーとの境目

	public GameObject rankingRanker; // ランキング書いちゃうやつ
	public GameObject rankingRankerFriend; // ランキング書いちゃうやつ

	public GameObject imageTitle;
	public GameObject imageTitleFriend;

	public GameObject friendNone;

	// ----- private -----
	MarathonData marathonData;
	/// <summary>
	/// Starts at its enum default (zero) value, so a TabModal event carrying that same value is
	/// ignored by TabEvent.
	/// </summary>
	ButtonTab.TabNo currentTabNo;

    protected override void OnAwake()
	{
		SetSubscribe();
	}

	void SetSubscribe()
	{
		// 結果を受けてマラソンの View にセットする
		this.Subscribe<MarathonData>( Temp.MakeTopicResult("ModalMarathonRanking"), (marathonData_) =>
		{
			marathonData = marathonData_;
			StartCoroutine("SetView");
		});
	}

	void Start()
	{
		this.Publish( "Topic.Temp.Request", "ModalMarathonRanking" );
	}
		
	/// <summary>
	/// The two builders run concurrently, and the tab subscription is made right away, before
	/// either list finishes.
	/// </summary>
	System.Collections.IEnumerator SetView()
	{
		StartCoroutine("SetRankingWorld");

		StartCoroutine("SetRankingFriend");

		this.Subscribe<ButtonTab.TabNo>( "TabModal", tabNo => TabEvent(tabNo) );

		yield break;
	}
		
	System.Collections.IEnumerator SetRankingWorld()
	{
		// ランキングView開始
		imageChangerRanking.gameObject.SetActive(true);

		// ランキング更新予定
		if(marathonData.IsEventAlive())
		{
			// The label's existing text is the format template, so a {0} in it is replaced by
			// rankingUpdateMinute, e.g. 30.
			textRankingUpdate.text = string.Format( textRankingUpdate.text, marathonData.rankingUpdateMinute );
		}else{
			textRankingUpdate.gameObject.SetActive(false);
		}

		float scrollStartY = 0;

		// オーナー自身の位置を追加する
		if(marathonData.IsEventAlive() && marathonData.rankingOwner.distance > 0 && marathonData.rankingOwner.rankingGroupNo > 0)
		{
			var rankingGroupBorderObj = Instantiate(rankingGroupBorder) as GameObject;
			rankingGroupBorderObj.transform.localPosition = new Vector2( rankingGroupBorderObj.transform.localPosition.x, scrollStartY );
			var rectTransform = rankingGroupBorderObj.GetComponent<RectTransform>();
			rankingGroupBorderObj.transform.SetParent(scrollContentRanking.transform,false);
			// scrollStartY is a negative running offset: each placed item moves it down by its own
			// height, e.g. a 100-high border followed by a 120-high row leaves it at -220.
			scrollStartY -= rectTransform.sizeDelta.y;
			var border = rankingGroupBorderObj.GetComponent<RankingGroupBorder>();
			border.SetGroupRankingGroupNo( marathonData.nextRankingGroupNo );
			border.SetTextNextBorder( marathonData.NextRankingBorder() );
			border.ViewBorder( marathonData.IsViewNextRankingBorder() );
		}
		{
			// The owner's row is always added, whatever the event state or distance.
			var rankerOwner = Instantiate(rankingRanker) as GameObject;
			rankerOwner.transform.localPosition = new Vector2( rankerOwner.transform.localPosition.x, scrollStartY );
			var ranker = rankerOwner.GetComponent<MarathonRankingRanker>();
			ranker.transform.SetParent( scrollContentRanking.transform,false);
			ranker.SetRankingRanker(marathonData.rankingOwner);
			var rectTransform = rankerOwner.GetComponent<RectTransform>();
			scrollStartY -= rectTransform.sizeDelta.y;
		}

		// The ranker border and its rows appear only when there are rankers, and the border shows
		// how many there are.
		if(marathonData.rankerUsers.Count > 0)
		{
			var rankingGroupBorderRankerObj = Instantiate(rankingGroupBorderRanker) as GameObject;
			rankingGroupBorderRankerObj.transform.localPosition = new Vector2( rankingGroupBorderRankerObj.transform.localPosition.x, scrollStartY );
			var rectTransform = rankingGroupBorderRankerObj.GetComponent<RectTransform>();
			rankingGroupBorderRankerObj.transform.SetParent(scrollContentRanking.transform,false);
			scrollStartY -= rectTransform.sizeDelta.y;
			var borderRanker = rankingGroupBorderRankerObj.GetComponent<RankingGroupBorderRanker>();

			// ランカー数セットする
			borderRanker.SetTextBorderNum( marathonData.rankerUsers.Count );

			// ランキング表示
			foreach(var rankerUser in marathonData.rankerUsers)
			{
				var rankerObj = Instantiate(rankingRanker) as GameObject;
				rankerObj.transform.localPosition = new Vector2( rankerObj.transform.localPosition.x, scrollStartY );
				var ranker = rankerObj.GetComponent<MarathonRankingRanker>();
				ranker.transform.SetParent( scrollContentRanking.transform,false);
				ranker.SetRankingRanker(rankerUser);
				rectTransform = rankerObj.GetComponent<RectTransform>();
				scrollStartY -= rectTransform.sizeDelta.y;
			}
		}

		// Threshold users follow below a user border, and from here on rows are added one per
		// frame.
		if(marathonData.rankerThresholdUsers.Count > 0)
		{
			var borderUser = Instantiate(rankingGroupBorderUser) as GameObject;
			borderUser.transform.localPosition = new Vector2( borderUser.transform.localPosition.x, scrollStartY );
			{
				var rectTransform = borderUser.GetComponent<RectTransform>();
				borderUser.transform.SetParent(scrollContentRanking.transform,false);
				scrollStartY -= rectTransform.sizeDelta.y;
			}
			// ランキング境界線追加でリストがフレーム落ちしないように 1 フレーム挟む
			yield return null;

			foreach(var rankerUser in marathonData.rankerThresholdUsers)
			{
				var rankerObj = Instantiate(rankingRanker) as GameObject;
				rankerObj.transform.localPosition = new Vector2( rankerObj.transform.localPosition.x, scrollStartY );
				var ranker = rankerObj.GetComponent<MarathonRankingRanker>();
				ranker.transform.SetParent( scrollContentRanking.transform,false);
				ranker.SetRankingRanker(rankerUser);
				var rectTransform = rankerObj.GetComponent<RectTransform>();
				scrollStartY -= rectTransform.sizeDelta.y;
				// ランキング追加でリストがフレーム落ちしないように 1 フレーム挟む
				yield return null;
			}
		}

		// ScrollView の Height を調整
		{
			var rectTransform = scrollContentRanking.GetComponent<RectTransform>();
			// Width delta is zero and height is the absolute running offset, e.g. -220 gives 220,
			// the total stacked height.
			rectTransform.sizeDelta = new Vector2(0f,Mathf.Abs(scrollStartY));
		}
	}

	System.Collections.IEnumerator SetRankingFriend()
	{
		var scrollRectTransform = scrollRankingFriend.GetComponent<RectTransform>();
		var scrollSizeDelta = scrollRectTransform.sizeDelta;
		// The friend scroll's size is saved and zeroed while rows are built, then restored at the
		// end.
		scrollRectTransform.sizeDelta = new Vector2(0,0);

		float scrollStartY = 0;
		// Friend positions are counted locally from 1 in list order and passed to each row, e.g.
		// the third friend shows 3.
		int rankerNo = 1;

		// ランキング表示
		if(marathonData.rankerFriendUsers.Count > 0)
		{
			foreach(var rankerUser in marathonData.rankerFriendUsers)
			{
				var rankerObj = Instantiate(rankingRankerFriend) as GameObject;
				rankerObj.transform.localPosition = new Vector2( rankerObj.transform.localPosition.x, scrollStartY );
				var ranker = rankerObj.GetComponent<MarathonRankingRankerFriend>();
				ranker.transform.SetParent( scrollContentRankingFriend.transform,false);
				ranker.SetRankingRanker(rankerUser,rankerNo);
				var rectTransform = rankerObj.GetComponent<RectTransform>();
				scrollStartY -= rectTransform.sizeDelta.y;
				rankerNo++;
				// ランキング追加でリストがフレーム落ちしないように 1 フレーム挟む
				yield return null;
			}

			// ScrollView の Height を調整
			{
				var rectTransform = scrollContentRankingFriend.GetComponent<RectTransform>();
				rectTransform.sizeDelta = new Vector2(0f,Mathf.Abs(scrollStartY));
			}

			// Hidden after building, so the list appears only when TabEvent selects the friend
			// tab.
			scrollRankingFriend.SetActive(false);
			scrollRectTransform.sizeDelta = scrollSizeDelta;
			friendNone.SetActive(false);
		}else{
			scrollRankingFriend.SetActive(false);
			// With no friends, friendNone is shown instead; TabEvent never touches it, so it stays
			// active on either tab.
			friendNone.SetActive(true);
		}
		yield break;
	}

	void TabEvent(ButtonTab.TabNo tabNo)
	{
		// Picking the current tab again does nothing; values other than Tab1 and Tab2 only update
		// currentTabNo.
		if(currentTabNo == tabNo)return;
		currentTabNo = tabNo;
		switch(tabNo)
		{
		case ButtonTab.TabNo.Tab1:
			scrollRanking.SetActive(true);
			scrollRankingFriend.SetActive(false);
			imageTitle.SetActive(true);
			imageTitleFriend.SetActive(false);
			imageChangerRanking.StateChange(ButtonStateImageChanger.State.On);
			imageChangerRankingFriend.StateChange(ButtonStateImageChanger.State.Off);
			break;
		case ButtonTab.TabNo.Tab2:
			scrollRanking.SetActive(false);
			scrollRankingFriend.SetActive(true);
			imageTitle.SetActive(false);
			imageTitleFriend.SetActive(true);
			imageChangerRanking.StateChange(ButtonStateImageChanger.State.Off);
			imageChangerRankingFriend.StateChange(ButtonStateImageChanger.State.On);
			break;
		}
	}
}
