/*
 * Drives the marathon board on the menu. Start requests MenuMarathon data through the temp topic.
 * The reply fills the title, the owner's cosplay icon, rank and trophy, and one of three boards
 * chosen by event phase, then wires the rule and challenge buttons. Each button click runs a
 * coroutine that publishes Menu.ClickButton, waits until the Menu.ClickButton.Result reply sets
 * isMarathonClickOk, and goes on only when that answer is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GalmeNo.Topic;
using Kuchen;

public class MenuMarathon : MonoBehaviour
{
	// ----- public -----

	// マラソンかけっこの案内ボード達
	public GameObject boardEventAlive;
	public GameObject boardEventAggregate;
	public GameObject boardEventResult;

	public UILabel textEventTitle; // タイトル
	public UILabel textMaxDistance; // イベント生存
	public UILabel textMaxDistanceToday;
	public UILabel textDailyChallengeNextReward;
	public UILabel textAggregateMaxDistance; // 結果集計中
	public UILabel textResultMaxDistance; // 結果発表

	public UILabel textRankingNo;
	public GameObject spriteTrophyParent;
	public UISprite spriteTrophy;
	public GameObject cosplayIcon;

	// ボタン
	public GameObject buttonDetail; // ルール
	public GameObject buttonMarathon; // 挑戦

	// ----- private -----

	// ヘルプ・アセットバンドル名
	string helpAssetBundleName;

	// マラソンボタンのクリックを許可したかどうかフラグ
	bool isMarathonClickOk;

	// ----- setter -----
	bool isClickCheck = true;

	void Awake()
	{
		SetSubscribe();
	}

	void SetSubscribe()
	{
		// 結果を受けてマラソンの View にセットする
		this.Subscribe<MarathonData>( Temp.MakeTopicResult("MenuMarathon"), (marathonData) =>
		{
			SetView(marathonData);
		});

		// ボタンを押して良いかどうか
		this.Subscribe<bool>( "Menu.ClickButton.Result", (flg)=>
		{
			// Setting isClickCheck back to true both ends the wait loop in ClickChecker and lets
			// the next check start.
			isMarathonClickOk = flg;
			isClickCheck = true;
		});
	}

	void Start()
	{
		this.Publish( "Topic.Temp.Request", "MenuMarathon" );
	}

	/// <summary>
	/// Returns at once if a check is already pending, so overlapping clicks do not publish a second
	/// request. Otherwise it publishes Menu.ClickButton, skips a frame, then polls every 0.1
	/// seconds until the result handler resets isClickCheck.
	/// </summary>
	System.Collections.IEnumerator ClickChecker()
	{
		if( isClickCheck==false )yield break;

		isClickCheck = false;

		this.Publish( "Menu.ClickButton" );

		yield return null; // 次のクリック判定ができるようにする

		while(isClickCheck==false)
		{
			yield return new WaitForSeconds(0.1f);
		}
	}

	// モーダルでルールを開く
	void OnClickDetail( GameObject go )
	{
		StartCoroutine("StartTutorial");
	}

	/// <summary>
	/// Opens the tutorial modal, then waits one frame before sending helpAssetBundleName to it, so
	/// the modal has had a frame to set itself up before the topic is published.
	/// </summary>
	System.Collections.IEnumerator StartTutorial()
	{
		yield return ClickChecker();
		if(isMarathonClickOk==false)yield break; // ボタンを押せない場合

		// 音声
		AudioUtil.PlaySingleVoice( AudioUtil.Words.SayKuwashiku );

		// モーダルを開く
		this.Publish( "Modal.Open", ButtonModalOpen.Modal.ModalTutorial.ToString() );

		// コーチングメッセージとかが表示されるのを待つ
		yield return null;

		// モーダルにマラソンかけっこのヘルプ用アセットバンドル名を渡す
		this.Publish( Modal.ModalTutorial.InitializeTopic, helpAssetBundleName );
	}

	// マラソンかけっこを始める
	void OnClickMarathon( GameObject go )
	{
		StartCoroutine("LoadMarathon");
	}

	/// <summary>
	/// After permission is granted, plays the voice and loads the Marathon scene with the
	/// loading-screen flag set to true.
	/// </summary>
	System.Collections.IEnumerator LoadMarathon()
	{
		yield return ClickChecker();
		if(isMarathonClickOk==false)yield break; // ボタンを押せない場合

		// 音声
		AudioUtil.PlaySingleVoice( AudioUtil.Words.SayMove );

		// 破線のマラソンに遷移する
		SceneLoader.LoadLevel( "Marathon", true );
	}

	// View

	// メインの View を update する
	void SetView(MarathonData marathonData)
	{
		// タイトル
		textEventTitle.text = marathonData.EventTitle();

		// 所持者
		SetOwnerRanking(marathonData);

		// ボード
		SetBoardView(marathonData);

		// ヘルプ・アセットバンドル名
		helpAssetBundleName = marathonData.helpAssetBundleName;

		// ボタンイベント
		UIEventListener.Get(buttonDetail).onClick = OnClickDetail;
		// Handlers are attached only after data has arrived, so neither button reacts before
		// SetView runs.
		UIEventListener.Get(buttonMarathon).onClick = OnClickMarathon;
	}

	void SetOwnerRanking(MarathonData marathonData)
	{
		// ランキング表示（かけっこ順位）
		var cosplayMaster = GameData.masterData.GetList("cosplay_base").Find( s => s["card_id"].ToInt() == marathonData.rankingOwner.cardId );
		var cosplay = (CosplayBase)cosplayMaster;
		AtlasChangeCosplay.Draw( cosplayIcon, cosplay, AtlasChangeCosplay.TYPE.Icon );

		textRankingNo.text = marathonData.RankingNo();
		// Group numbers above zero map to sprite names padded to two digits, e.g. group 3 gives
		// trophy_03; zero or less hides the trophy holder instead.
		if(marathonData.rankingOwner.rankingGroupNo > 0)
		{
			spriteTrophy.spriteName = string.Format("trophy_{0:D2}",marathonData.rankingOwner.rankingGroupNo);
		}else{
			spriteTrophyParent.SetActive(false);
		}
	}

	void SetBoardView(MarathonData marathonData)
	{
		// All three boards are hidden first, so only the one chosen below ends up visible.
		boardEventAlive.SetActive(false);
		boardEventAggregate.SetActive(false);
		boardEventResult.SetActive(false);

		// Result is checked before aggregate, so if both report true the result board wins; the
		// alive board is the fallback when neither does.
		if(marathonData.IsEventResult())
		{
			// 結果発表中（1ヶ月の結果が出てから次月が始まるまでの数時間）
			// new distance format
			textResultMaxDistance.text = marathonData.MaxDistance("{0:#,0}m");
			boardEventResult.SetActive(true);
			return;
		}else if(marathonData.IsEventAggregate())
		{
			// 結果集計中（1ヵ月の終了〜結果発表する前）
			// new distance format
			textAggregateMaxDistance.text = marathonData.MaxDistance("{0:#,0}m");
			boardEventAggregate.SetActive(true);
			return;
		}

		// イベント生存
		// new distance format
		textMaxDistance.text = marathonData.MaxDistance("{0:#,0}m");
		textMaxDistanceToday.text = marathonData.MaxDistanceToday("{0:#,0}m");
		textDailyChallengeNextReward.text = marathonData.DailyChallengeNextRewardNGUI();
		boardEventAlive.SetActive(true);
	}
}
