/*
 * Drives one play session of an endless runner, from loading to the result screen, through a
 * StateMachine<State>. Start registers the Enter, Update and Exit handlers, and Update steps the
 * machine once per frame. Server traffic runs in coroutines: UserUpdate starts the run and fills
 * the mission, resurrection and ad settings, optional RunDataUpdate refreshes the run settings,
 * and SendResultScoreEnter builds the form that ScoreRegist posts before it queues the result
 * dialogs. During play, other components call AddScore, AddFirePoint, AddMedal and the
 * CountUpObject overloads, which add to XOR-masked counters that RunModeUpdate and ApplyToGameUI
 * read every frame. Shared state passes through the RefCache, RunCommon and RunParameter.instance
 * singletons, which Start, OnDisable and OnDestroy clear. A death can branch into a one-time
 * resurrection sequence that rebuilds the player and returns to RunMode before the result is sent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Kuchen;
using GalmeNo;

/// <summary>
/// ゲームシーン
/// </summary>
public class RunSceneController : MonoBehaviour
{
	/// <summary>
	/// ミッションの種類
	/// </summary>
	public enum MissionType
	{
		/// <summary>
		/// Event and None are values the code checks before it uses the mission gauge. The other
		/// values are cast straight from server mission_type_id integers in UserUpdate, so each
		/// must keep its number.
		/// </summary>
		Event = -1,
		None = 0,										// ミッションなし
		Score = 10,										// スコア
		Distance = 20,									// 走行距離
		SweetsAll = 30,									// 全てのお菓子
		SweetsConfeito = 40,							// コンフェイト
		SweetsCandy = 50,								// キャンディー
		SweetsCookie = 60,								// クッキー
		SweetsDonut = 70,								// ドーナッツ
		SweetsCake = 80,								// ケーキ
		SweetsChocobi = 90,								// チョコビ
		EnemyAll = 100,									// 野菜
		EnemyPiment = 110,								// ピーマン
		EnemyCarrot = 120,								// にんじん
		DoubleJump = 130,								// ２段ジャンプ
		Jump = 140,										// ジャンプ
		SweetsCottonCandy = 150,						// わたがし
		SweetsMacaron = 160,							// マカロン
		Curry = 170,									// カレー
		RedPiment = 180,								// ピーマン(赤)
		YellowPiment = 190,								// ピーマン(黄)
		MedalTotalPrice = 200,							// メダル合計獲得枚数
		Exp = 210,										// 経験値
		BlackCloud = 220,								// 暗雲
		Meteo = 230,									// 超玉ねぎ
		Needle = 240,									// 毒ガス
		Glide = 250,									// ホバリング
		TripleJump = 260,								// ３段ジャンプ
		SpinScore = 270,								// スピン中獲得スコア
		FireMode = 280,									// FireMode
		ItemDash = 290,									// クレヨン
		ItemLadder = 300,								// はしご
		ItemMagnet = 310,								// マグネット
		Gem = 320,										// 宝
		Heart = 330,									// ハート
		Buriburi = 340,									// バリバリ君
		RedPants = 350,									// 赤いパンツ
		DropSweetsLv1 = 360,							// チョコビ１
		DropSweetsLv2	= 370,							// チョコビ２
		DropSweetsLv3	= 380,							// チョコビ３
		DropSweetsLv4	= 390,							// チョコビ４
		StartDash = 400,								// ミッションスタートロケット
		LastSpurt = 410,								// ラストスパート
		GreenPiment = 420,								// ピーマン（緑）
		Medal	= 430,									// コイン
		Damage	= 440,									// ダメージ
		ItemGiant	= 450,								// 牛乳
		Cactus	= 460,									// サボテン
		Grilled	= 470,									// 鰻
		Broccoli = 480,									// ブロッコリー
		Eggplant = 490,									// イースプラント
		Tomato = 500,									// オミナスタマート
		Pumpkin = 510,									// 深紅パンプキン
		UFO = 520,										// UFO
		Soldier = 530,									// ナナメードギン
		Yumergy = 540,									// ゆめーるぎー
		Nursepaddy = 550,								// ゾンダリアン
		KaizamuRobo = 560,								// カイザムロボ
		Zombilibee = 570,								// ゾンビリーバ
		Babambaban = 580,								// ババンバンバン
		EventBoss = 590,								// ボス３体倒す
		BlackPanda = 600,

		TestSweets = 5010,			// デバッグ
		TestEnemy = 5020,			// デバッグ
		TestHole = 5030,			// デバッグ
		TestItemBox = 5040,			// デバッグ
	}

	/// <summary>
	/// 復活時表示メッセージ切り替え用
	/// </summary>
	public enum ResurrectionType
	{
		/// <summary>
		/// Cast from the server's mutate_type integer in UserUpdate. ResurrectionResultRecord uses
		/// it to choose whether the resurrection range is checked against the combined score or
		/// against distance × 10.
		/// </summary>
		Score = 1,		// スコア
		Distance = 2,	// 走行距離
	}

	/// <summary>
	/// States of the run, entered through stateMachine.SetState. The normal path is CheckPlayable,
	/// StartLoadingView, UpdateUserInfo, an optional OverwriteRunSettings, InitializeReference,
	/// ApplyGameSettings, InitializeArea, InitializeStage and InitializeRunMode, then RunMode
	/// cycling through RunToFire, FireMode and FireToRun. On death RunModeUpdate picks
	/// InitializeResurrection or SendResultScore. Resurrection goes RefreshGameSettings,
	/// RefreshReference, RefreshStage, ReturnRunMode and back to RunMode, while CancelResurrection
	/// leads to SendResultScore and then StartResultView.
	/// </summary>
	protected enum State
	{
		CheckPlayable,
		StartLoadingView,
		UpdateUserInfo,
		OverwriteRunSettings,
		InitializeReference,
		ApplyGameSettings,
		InitializeArea,
		InitializeStage,
		InitializeRunMode,
		RunMode,
		RunToFire,
		FireMode,
		FireToRun,
		SendResultScore,
		StartResultView,
		InitializeResurrection,
		CancelResurrection,
		RefreshGameSettings,
		RefreshReference,
		RefreshStage,
		ReturnRunMode,
	}

	// 前景遅延関連
	protected const int LowFrameRate = 10;
	/// <summary>
	/// Update switches Application.targetFrameRate to LowFrameRate while Time.timeScale is zero and
	/// back to HighFrameRate when time runs again. lowerFPSMode records which rate is applied, so
	/// the setting is written only when it changes.
	/// </summary>
	protected const int HighFrameRate = 60;

	/// <summary>滑空持続時間[sec]の初期値</summary>
	public float defaultGlideDuration;
	/// <summary>通常復活のHPの初期値</summary>
	public int defaultReviveHP;
	/// <summary>
	/// These inspector defaults are copied into RunParameter.InitizalizeParameters by both
	/// ApplyGameSettingsUpdate and RefreshGameSettingsUpdate, so a change here affects the first
	/// life and the resurrected life alike.
	/// </summary>
	public float defaultSpinningScoreRate = 2f;
	public float defaultFireDuration = 8f;
	public float defaultFirePointNorma = 600f;
	public float defaultDashDuration = 5f;
	public float defaultLadderDuration = 5f;
	public float defaultMagnetDuration = 5f;
	public float defaultGiantDuration = 5f;
	public float defaultShadowDuration = 10f;
	public int defaultBarrierHP = 1;

	// prefabs.
	public GameObject poolContainerPrefabs;
	/// <summary>
	/// Instantiated by InitializeReferenceImpl only when no object with the TouchController or
	/// GroundGenerator tag already exists in the scene. spinBonusRatePrefabs is drawn from a
	/// PoolContainer pool by GenerateSpinBonusRate.
	/// </summary>
	public GameObject touchControllerPrefabs;
	public GameObject groundGeneratorPrefabs;
	public GameObject spinBonusRatePrefabs;

	// ui.
	public GameObject rootUI;
	/// <summary>
	/// StartLoadingViewUpdate registers these in RefCache. InitializeRunModeUpdate removes the
	/// loading entries and nulls loadingUI once loading ends. mutateModeUI is read only by the
	/// Android back-key handling while the resurrection view is open.
	/// </summary>
	public GameObject loadingUI;
	public GameObject mutateModeUI;

	// 加算-減算でのデータ改竄対策
	// 値のマスキングをする
	protected int mask__;
	/// <summary>
	/// Backing fields for the public properties below. mileage__ holds the negated distance, and
	/// the int and long fields hold the value XORed with mask, so the plain figures are not what is
	/// stored. Write these through their properties before the first read: a raw zero field reads
	/// back as mask, not zero. StartLoadingViewEnter does that reset.
	/// </summary>
	protected float mileage__;
	protected long score__;
	protected long spinScore__;
	protected int resultMedal__;
	protected int medal__;
	protected int adultMedal__;
	protected int exp__;

	/// <summary>
	/// Last values written to the score and distance text. StartLoadingViewEnter sets both to -1 so
	/// the first ApplyToGameUI call always renders. After that, the text is rebuilt only when the
	/// shown integer changes.
	/// </summary>
	protected long displayScore;
	protected int displayMileage;

	protected StateMachine<State> stateMachine;

	/// <summary>
	/// Time.time at which FireModeUpdate switches to FireToRun; set in RunToFireEnter.
	/// </summary>
	protected float endFireTime;
	/// <summary>
	/// progressRatio is the target loading percent set by each loading state. ProgressBarUpdate
	/// moves progressDisplay toward it, and InitializeRunModeUpdate waits for progressDisplay to
	/// reach 100 before the run starts.
	/// </summary>
	protected int progressRatio;
	protected int progressDisplay;
	protected bool lowerFPSMode;

	/// <summary>
	/// Created at the end of InitializeRunModeUpdate and again in ReturnRunModeUpdate from the
	/// current RunParameter settings. The AddScore overloads return early while it is null, so
	/// nothing scores during loading.
	/// </summary>
	protected ScoreCalculator scoreCalculator;
	/// <summary>
	/// Created in InitializeMissionGauge; the CountUpObject overloads drop calls while it is null.
	/// SendResultScoreEnter turns its aggregate dictionary into per-MissionType totals for the
	/// result form.
	/// </summary>
	protected MissionCounter missionCounter;

	/// <summary>
	/// isGameOver is set in StartResultViewEnter and makes the Android back key press the result
	/// dialog's first button. keyTrigger blocks repeats of that press for 0.5 s through
	/// WaitKeyTrigger.
	/// </summary>
	private bool isGameOver;
	private bool keyTrigger;

	// ui components.
	protected GaugeController fireGaugeController;
	/// <summary>
	/// InitializeReferenceImpl looks these UI references up under the RunUICamera object. They stay
	/// null until that coroutine has passed the matching step.
	/// </summary>
	protected GaugeController missionGaugeController;
	protected SpriteText mileageRenderer;
	protected SpriteText scoreRenderer;
	protected PauseButtonController pauseButton;

	// supporters
	protected SupporterRunController[] supporterController = new SupporterRunController[3];
	// adults
	protected AdultRunController[] adultController = new AdultRunController[3];
	/// <summary>
	/// Number of occupied cheer seats. RunModeEnter uses 3 minus this count to shift the adult
	/// characters' start distances.
	/// </summary>
	protected int adultMenberCount;

	// adult effect.
	protected float[] adultTimeCounter = new float[3];
	/// <summary>
	/// Per-slot state of the adult-skill countdowns run by RunModeUpdate, indexed 0 to 2.
	/// adultTimeCounter holds the seconds left. adultAlphaFlg marks that the fading icon component
	/// was added once under four seconds remained. adultFinishFlg marks a finished slot that is no
	/// longer counted down.
	/// </summary>
	protected bool[] adultFinishFlg = new bool[3];
	protected bool[] adultAlphaFlg = new bool[3];

	// areaSettings.
	protected AreaSettings areaSettings;

	// One-time key.
	protected long onetimeKey;

	// 大人の能力.
	protected bool adultReleased;

	// mission info.
	protected MissionType currentMissionType;
	/// <summary>
	/// Mission data taken from the UserRunStart response in UserUpdate and passed to MissionCounter
	/// by InitializeMissionGauge. A threshold of zero or less turns off the in-run mission gauge in
	/// ApplyToGameUI.
	/// </summary>
	protected int currentMissionRank;
	protected int currentMissionThreshold;
	/// <summary>
	/// Set only for normal missions. InitializeMissionGauge reads its start_at and end_at keys, and
	/// SendResultScoreEnter posts them back through missionCounter.
	/// </summary>
	protected Dictionary<string, object> userMission;

	/// <summary>
	/// CalculationDefeat sums the entries whose key contains "Enemy" for the defeat field of the
	/// result form.
	/// </summary>
	protected Dictionary<string, int> eventMissionCounter = new Dictionary<string, int>();

	/// <summary>
	/// The server's mission_kind as an int, compared against AvailableMissionKind values; it is 0
	/// when the response has no mission_kind. It decides which mission fields SendResultScoreEnter
	/// posts.
	/// </summary>
	protected int availableMissionKind;
	protected int availableEventMissionId;
	protected int availableDailyMissionSeriesId;
	protected int availableDailyMissionWeekDayId;

	/// <summary>
	/// Enemy defeats counted per skill by CountUpDefeat. Each counter resets to zero when its skill
	/// fires, and ReturnRunModeUpdate clears all of them after resurrection.
	/// </summary>
	protected int defeatCount_Magnet;
	protected int defeatCount_Rocket;
	protected int defeatCount_Ladder;
	protected int defeatCount_Barrier;
	protected int defeatCount_Giant;
	protected int defeatCount_Shadow;

	// red pant.
	protected int redPantCount;

	// mutate info.
	protected int resurrectionPrice;
	/// <summary>
	/// Inclusive range that the record from ResurrectionResultRecord must fall in for
	/// IsResurrection to offer resurrection.
	/// </summary>
	protected long resurrectionScoreRangeMin;
	protected long resurrectionScoreRangeMax;
	/// <summary>
	/// Passed to the resurrection dialog as a string through RefCache.
	/// </summary>
	protected long bestScore;
	protected Dictionary<string, object> resurrectionKinds = new Dictionary<string, object>();
	protected ResurrectionType resurrectionType = ResurrectionType.Score;
	/// <summary>
	/// Bit i is set in UserUpdate when the draw for stage key Lv(i+1) succeeds. IsResurrection
	/// tests bit ground.level, so ground level 0 uses the Lv1 draw.
	/// </summary>
	protected int resurrectionFlags;
	/// <summary>
	/// The record IsResurrection captured when it offered resurrection; the dialog shows it.
	/// </summary>
	protected long currentResultScore;
	/// <summary>
	/// True while the resurrection dialog is up. Pause, focus and back-key handling check it so
	/// they do not act over the dialog.
	/// </summary>
	protected bool showResurrectionView;

	/// <summary>
	/// Read only in debug builds; when positive it replaces the computed record in IsResurrection.
	/// </summary>
	protected long mutateScore;

	// UFO event.
	protected IEvent runEvent;

	/// <summary>
	/// Extra distance from the adult distance-multiplier skills, kept between frames and added to
	/// the raw distance in ApplyToGameUI.
	/// </summary>
	private float offsetX;

	protected bool isAdFox;
	protected bool isAdFive;

	/// <summary>
	/// Enumerator from InitializeReferenceImpl. InitializeReferenceUpdate steps it by hand once per
	/// frame instead of through StartCoroutine, so the state machine sees exactly when it ends.
	/// </summary>
	protected IEnumerator<float> coroutine__;

	/// <summary>
	/// Best marathon distance from the run-start response; passing it publishes
	/// NewRecordTag.OnActive. The int.MaxValue default means the tag never fires when no marathon
	/// data came back.
	/// </summary>
	private int marathonDistanceMax = int.MaxValue;

	/// <summary>
	/// Fetches effect parameters and stores them in RunParameter.instance.effectparams.
	/// ApplyGameSettingsEnter nulls that field before starting this coroutine, and
	/// ApplyGameSettingsUpdate waits for it to become non-null, so the final assignment signals
	/// that the download finished. The cosplay entry is read unconditionally; supporter, adult and
	/// mutate are copied only when present.
	/// </summary>
	private IEnumerator DownloadEffectParams()
	{
		var request = RequestController.Create(Api.RequestApi.GetEffectParams);
		request.errorDialogParent = RefCache.Get<GameObject>("UI Root");
		yield return StartCoroutine(request.SendRequest());

		Dictionary<string, object> paramDictionary = new Dictionary<string, object> { { "cosplay", request.apiResult["cosplay"] } };

		if (request.apiResult.ContainsKey("supporter"))
		{
			paramDictionary.Add("supporter", request.apiResult["supporter"]);
		}

		if(request.apiResult.ContainsKey("adult"))
		{
			paramDictionary.Add("adult", request.apiResult["adult"]);
		}

		if (request.apiResult.ContainsKey("mutate"))
		{
			paramDictionary.Add("mutate", request.apiResult["mutate"]);
		}

		RunParameter.instance.effectparams = new EffectParams(paramDictionary);

		yield break;
	}

	private IEnumerator DownloadSupporterLevel()
	{
		string id 	= GameData.userData.GetString(Api.Key.EquipCharacterID);
		string lv	= GameData.userData.GetString(Api.Key.EquipCharacterLevel);

		yield return 0;

		RequestController request = RequestController.Create(
			Api.RequestApi.GetSupporterLevel,
			new Dictionary<string, string> { { "id", id }, { "level", lv } });
		request.errorDialogParent = RefCache.Get<GameObject>("UI Root");
		yield return StartCoroutine( request.SendRequest());

		Dictionary<string, object> current = (Dictionary<string, object>)request.apiResult["current"];
		Dictionary<string, string> currentDictionary = new Dictionary<string, string>();

		foreach(var kvp in current)
		{
			currentDictionary[kvp.Key] = kvp.Value.ToString();
		}
		RunParameter.instance.supporterLv = (SupporterLevel)currentDictionary;

		yield break;
	}

	/// <summary>
	/// Posts the UFO event level counts, copies the returned totals into RefCache for the result
	/// screen, then moves to StartResultView. ScoreRegist calls this only when a UFOEvent is
	/// cached, and in that case this coroutine, not ScoreRegist, ends the result-score state.
	/// </summary>
	private IEnumerator RegistGalaxyScore(Dictionary<string, string> form)
	{
		RequestController request = RequestController.Create(Api.RequestApi.GalaxyScoreRegister, form);
		request.errorDialogParent = RefCache.Get<GameObject>("UI Root");
		yield return StartCoroutine( request.SendRequest());

		var response = request.apiResult;

		// Each yield return 0 splits the work over frames. Every key below is read with the
		// indexer, so the response must contain all of them.
		yield return 0;

		// リザルト画面で利用
		RefCache.Set("GalaxyClearedAchieveNo",			response["cleared_achieve_no"]);
		RefCache.Set("GalaxyClearedAchieveNoFirst",		response["cleared_achieve_no_first"]);
		RefCache.Set("GalaxyExtraCleared",				response["galaxy_extra_cleared"]);
		RefCache.Set("GalaxyExtraClearedCount",			response["galaxy_extra_cleared_count"]);
		RefCache.Set("GalaxyExtraClearedCountFirst",	response["galaxy_extra_cleared_count_first"]);
		RefCache.Set("GalaxyLv1Count",	response["lv1_count"]);
		RefCache.Set("GalaxyLv2Count",	response["lv2_count"]);
		RefCache.Set("GalaxyLv3Count",	response["lv3_count"]);
		RefCache.Set("GalaxyLv4Count",	response["lv4_count"]);
		RefCache.Set("GalaxyTotalPt",	response["total_point"]);
		RefCache.Set("GalaxyUfoPt",		response["ufo_point"]);
		RefCache.Set("GalaxyFriendPt",	response["friend_point"]);
		RefCache.Set("GalaxySpecialPt",	response["special_point"]);
		RefCache.Set("GalaxyFriendPtPlus",	response["friend_point_plus"]);
		RefCache.Set("GalaxySpecialPtPlus",	response["special_point_plus"]);
		RefCache.Set("GalaxyUfoPtCap",	response["ufo_point_cap"]);

		yield return 0;

		stateMachine.SetState(State.StartResultView);
	}

	/// <summary>
	/// Runs for the OverwriteRunSettings state when UserUpdate finds the local run settings
	/// outdated. The automatic error dialog is off. One specific error code refreshes HP data and
	/// loads Menu, any other error opens the dialog, and in both cases the state stays where it is.
	/// </summary>
	private IEnumerator RunDataUpdate()
	{
		var request = RequestController.Create(Api.RequestApi.RunDataUpdate);
		request.errorDialogParent = RefCache.Get<GameObject>("UI Root");
		request.openErrorDialogApi = false;
		yield return StartCoroutine(request.SendRequest());

		var response = request.apiResult;
		if (request.error)
		{
			if (request.errorCode == "34101")
			{
				GameData.userData.Set(Api.Key.HP, response[Api.Key.HP.ToString()]);
				GameData.userData.Set(Api.Key.LastHealTime, response[Api.Key.LastHealTime.ToString()]);
				SceneLoader.LoadLevel("Menu");
			}
			else
			{
				request.OpenErrorDailog();
			}
			yield break;
		}

		yield return 0;

		var settingType		= response["run_setting_type"].ToInt();
		var settingVersion	= response["run_setting_version"].ToInt();
		// A type or version of zero means there is nothing to overwrite, so local overrides are
		// cleared. Otherwise run_setting is applied under that type and version, and loading
		// continues at InitializeReference.
		if (settingType == 0 || settingVersion == 0)
		{
			RunParameter.instance.ClearOverwriteRunSettings();
		}
		else
		{
			var runSetting = (List<object>)response["run_setting"];
			RunParameter.instance.OverwriteRunSettings(settingType, settingVersion, runSetting);
		}

		yield return 0;

		stateMachine.SetState(State.InitializeReference);
	}


	/// <summary>
	/// Called from the callback set in StartResultViewEnter once the last result dialog closes.
	/// Every path ends in AdResultCallback, which clears RefCache and loads Menu. An interstitial
	/// is shown first only when result_inters is on and the Run zone reports an ad to show.
	/// </summary>
	protected void RunResultIntersAd()
	{
		// インターステに回る場合
		if (GameData.adData.result_inters)
		{
			if(!AdInterstitialManager.IsAdTypeShow(AdInterstitialManager.Zone.Run))
			{
				AdResultCallback(AdInterstitialManager.ShowResult.Finished);
				return;
			}

			AudioPlayer.StopBGM();

			// SendResultScoreEnter cached this background object; it is activated behind the ad
			// only when present.
			var runResultIntersBG = RefCache.Get<GameObject>("runResultIntersBG");
			if (runResultIntersBG != null)
			{
				runResultIntersBG.SetActive(true);
			}
			AdInterstitialManager.AdShow(AdInterstitialManager.Zone.Run, new Action<AdInterstitialManager.ShowResult>(AdResultCallback));
		}
		// シーンに戻る
		else
		{
			AdResultCallback(AdInterstitialManager.ShowResult.Finished);
		}
	}
	
	/// <summary>
	/// Whatever the ad result, RefCache is emptied and the Menu scene is loaded.
	/// </summary>
	private void AdResultCallback(AdInterstitialManager.ShowResult showResult)
	{
		switch (showResult) {
		case AdInterstitialManager.ShowResult.Finished:
			break;
		case AdInterstitialManager.ShowResult.Skipped:
		case AdInterstitialManager.ShowResult.Failed:
			break;
		}

		RefCache.Clear();
		SceneLoader.LoadLevel("Menu");
	}

	/// <summary>
	/// Posts the form built by SendResultScoreEnter, then turns the response into RefCache entries
	/// and queued result dialogs. In auto play it waits 4 s, loads Menu and restores timeScale
	/// without reading the response. Otherwise the Result dialog is queued first, and later dialogs
	/// are queued only when their flags and keys are present. The coroutine ends by setting
	/// StartResultView or by handing that to RegistGalaxyScore.
	/// </summary>
	private IEnumerator ScoreRegist(Dictionary<string, string> form)
	{
		var request = RequestController.Create(Api.RequestApi.ScoreRegister, form);
		request.errorDialogParent = RefCache.Get<GameObject>("UI Root");
		yield return StartCoroutine(request.SendRequest());
		if (GameData.isAutoPlay) {
			yield return new WaitForSeconds(4);
			SceneLoader.LoadLevel("Menu");
			Time.timeScale = 1;
			yield break;
		}

		var response = request.apiResult;

		yield return 0;

		RefCache.Set("runResultMaxRecord", response["prev_hi_point"]);

		// スコア命名登録
		RefCache.Set("runResultIsScoreUpdate", "false");
		RunDialogController.Enqueue("RunDialog/Result");

		// ランキング登録
		if (response.ContainsKey((string)Api.Key.RankingResult))
		{
			GameData.userData.additionalStore[(string)Api.Key.RankingResult] = response[(string)Api.Key.RankingResult];
		}

		if (response.ContainsKey((string)Api.Key.RankingStatus))
		{
			GameData.userData.additionalStore[(string)Api.Key.RankingStatus] = response[(string)Api.Key.RankingStatus];
		}

		// Each marathon dialog needs both keys of its pair; a response with only one key of a pair
		// queues nothing for it.
		if (response.IsMatch("marathon_enable", (v) => v.ToInt() == 1))
		{
			if (response.ContainsKey("marathon_max_distance_new") && response.ContainsKey("marathon_max_distance_old"))
			{
				RefCache.Set("MarathonResult.previousMileage", response["marathon_max_distance_old"]);
				RefCache.Set("MarathonResult.currentMileage", response["marathon_max_distance_new"]);
				RunDialogController.Enqueue("RunDialog/MarathonResult");
			}

			if (response.ContainsKey("marathon_max_distance_today") && response.ContainsKey("marathon_daily_challenge_rewards"))
			{
				RefCache.Set("MarathonDailyChallenge.maxMileage", response["marathon_max_distance_today"]);
				RefCache.Set("MarathonDailyChallenge.rewards", response["marathon_daily_challenge_rewards"]);
				RunDialogController.Enqueue("RunDialog/MarathonDailyChallenge");
			}
		}

		// ランクアップ通り計算
		if(response.IsMatch("is_level_up", (v) => v.ToInt() == 1))
		{
			// The rank-up dialog needs a non-empty user_rank_new_record. Its medal and score-bonus
			// values come from the converted UserRank.
			var ranks = Util.ConvertDictionaryObjectToString((Dictionary<string, object>)response["user_rank_new_record"]);
			if (ranks.Count != 0)
			{
				var rank = (UserRank)ranks;
				RefCache.Set("runRankUpMedalAmount",	rank.rankup_bonus);
				RefCache.Set("runRankUpRank",			response["level"]);
				RefCache.Set("runRankUpRankBonusRate",	rank.score_bonus);
				RunDialogController.Enqueue("RunDialog/RankUp");
			}
		}

		if(response.IsMatch("is_score_update", (v) => v.ToInt() == 1))
		{
			RefCache.Set("runResultIsScoreUpdate", "true");
		}

		yield return 0;

		// ランキングダイアログ
		if (response.ContainsKey((string)Api.Key.Ranking))
		{
			var beforeAndAfter = GameData.userData.RankingBeforeAfter(response);

			// The ranking dialog is queued only when the before, after and after-next lists are
			// all non-empty.
			if(beforeAndAfter["rankingBefore"].Count > 0
				&& beforeAndAfter["rankingAfter"].Count > 0
				&& beforeAndAfter["rankingAfterNext"].Count > 0)
			{
				RefCache.Set("runRankingRankingDetail", beforeAndAfter);
				RefCache.Set("runRankingIsRankingUp", "true");
				RunDialogController.Enqueue("RunDialog/RankingUp");
			}
		}

		// The mission flags default to false so the result screen always finds them. The
		// mission_kind branches are exclusive: daily, then event, then normal. A normal mission
		// also needs a mission_list whose first item is the current mission and whose optional
		// second item is the next one.
		RefCache.Set("runEventMissionIsScore", "false");
		RefCache.Set("runDailyMissionIsClear", "false");
		RefCache.Set("runMissionIsClear", "false");
		if(response.IsMatch((string)Api.Key.MissionKind, (v) => v.ToInt() == (int)AvailableMissionKind.Daily)) // デイリーミッション
		{
			if(response.IsMatch((string)Api.Key.MissionClear, (v) => v.ToInt() == 1))
			{
				RefCache.Set("runDailyCurrentMission",	response[(string)Api.Key.CurrentMission]);
				RefCache.Set("runDailyMissionResult",	response[(string)Api.Key.MissionResult]);
				RefCache.Set("runDailyMissionIsClear",	"true");
				RunDialogController.Enqueue("RunDialog/DailyMissionClear");
			}
		}
		else if(response.IsMatch((string)Api.Key.MissionKind, (v) => v.ToInt() == (int)AvailableMissionKind.Event)) // イベントミッション
		{
			RefCache.Set("runEventMissionIsScore",			"true");
			RefCache.Set("runEventMissionCurrentScore",		response[(string)Api.Key.MissionScoreCurrent]);
			RefCache.Set("runEventMissionIsClear",			"false");

			// Unlike the other checks, this indexes mission_clear directly, so an event-mission
			// response must contain it.
			if(response[(string)Api.Key.MissionClear].ToInt() == 1)
			{
				GameData.userData.SetEventMissionInfo(response);
				RefCache.Set("runEventMissionIsClear",		"true");
				RunDialogController.Enqueue("RunDialog/EventMissionClear");
			}
		}
		else if(response.IsMatch((string)Api.Key.MissionClear, (v) => v.ToInt() == 1) && response.ContainsKey((string)Api.Key.MissionList)) // 通常ミッション
		{
			var missionList = (List<object>)response[(string)Api.Key.MissionList];
			RefCache.Set("runMissionResult", response[(string)Api.Key.MissionResult]);
			RefCache.Set("runMissionNextDate", response[(string)Api.Key.MissionNextDate]);

			// 現在ミッション
			RefCache.Set("runMissionCurrentMission", missionList[0]);

			// 次ミッション
			if (missionList.Count == 2)
			{
				RefCache.Set("runMissionNextMission",		missionList[1]);
			}

			RefCache.Set("runMissionIsClear", "true");
			RunDialogController.Enqueue("RunDialog/MissionClear");
		}

		yield return 0;

		// ガレリア流星群
		if (RefCache.Contains("UFOEvent"))
		{
			RunDialogController.Enqueue("RunDialog/ResultUfoPoint1");
			RunDialogController.Enqueue("RunDialog/ResultUfoPointOne");
		}

		// リザルト動画広告
		if (response.IsMatch("is_run_video", (v) => (bool)v))
		{
			var videoAdList = (List<object>)response["video_ads_list"];
			AdVideoManager.SetAdTypeList(AdVideoManager.Zone.Run, videoAdList);
			AdVideoManager.InitializeZone(AdVideoManager.Zone.Run);
			yield return new WaitForSeconds(0.5f);
			if (AdVideoManager.IsAvailableZone(AdVideoManager.Zone.Run))
			{
				RunDialogController.Enqueue("RunDialog/VideoAds");

				if (response.ContainsKey("is_extra_rewards"))
				{
					RefCache.Set("RunVideoAds.ExtraRewards", response["is_extra_rewards"].ToString());
				}
			}
		}

		yield return 0;

		BargainStatus.UpdateBargainStatusFromApiResult(response);

		yield return 0;

		// （最後に）ガレリア流星群の際はスコアを管理に送信
		if (RefCache.Contains("UFOEvent"))
		{
			// Only indices 1 to 4 of the normal and mutate count arrays are sent, one per level;
			// index 0 is not posted.
			EventCount e = RefCache.Get<UFOEvent>("UFOEvent").count;

			Dictionary<string, string> scoreParams = new Dictionary<string, string>()
			{
				{ "run_lv1", e.normalCounts[1].ToString() },
				{ "run_lv2", e.normalCounts[2].ToString() },
				{ "run_lv3", e.normalCounts[3].ToString() },
				{ "run_lv4", e.normalCounts[4].ToString() },
				{ "mutate_lv1", e.mutateCounts[1].ToString() },
				{ "mutate_lv2", e.mutateCounts[2].ToString() },
				{ "mutate_lv3", e.mutateCounts[3].ToString() },
				{ "mutate_lv4", e.mutateCounts[4].ToString() },
			};
			StartCoroutine(RegistGalaxyScore(scoreParams));
		}
		else
		{
			stateMachine.SetState(State.StartResultView);
		}
	}

	/// <summary>
	/// Runs for UpdateUserInfo. It builds the run-start form from the equipment, cheer seats,
	/// equipped adults and start items, posts it, and copies the response into mission,
	/// resurrection, ad, marathon and effect settings. On failure it opens a dialog or loads Menu
	/// and leaves the state unchanged, so loading stops. On success it sets OverwriteRunSettings
	/// when NeedOverwriteRunSettings reports newer settings, and InitializeReference otherwise.
	/// </summary>
	private IEnumerator UserUpdate()
	{
		var settings = RunParameter.instance;


		// Every seat and item field starts as "0" so the server always receives the full set. The
		// blocks below overwrite only the keys the user data has.
		var form = new Dictionary<string, string>
		{
			{"is_tutorial",			tutorialFlag ? "1" : "0"},
			{"equip_card_id",		GameData.userData.GetInt(Api.Key.EquipCardID).ToString()},
			{"equip_character_id",	GameData.userData.GetInt(Api.Key.EquipCharacterID).ToString()},
			{"mutate_card_id",		GameData.userData.GetInt(Api.Key.MutateCardID).ToString()},
			{"use_rocket",			"0"},
			{"use_barrier",			"0"},
			{"yell_seat1_adult_id", "0"},
			{"yell_seat1_item_id",	"0"},
			{"yell_seat2_adult_id",	"0"},
			{"yell_seat2_item_id",	"0"},
			{"yell_seat3_adult_id", "0"},
			{"yell_seat3_item_id",	"0"},
		};

		// 通常時の装備時(Set1, Set2)
		if (GameData.userData.HasKey(Api.Key.YellSeat1AdultId))
		{
			form["yell_seat1_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat1AdultId).ToString();
		}

		if (GameData.userData.HasKey(Api.Key.YellSeat1ItemId))
		{
			form["yell_seat1_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat1ItemId).ToString();
		}

		if (GameData.userData.HasKey(Api.Key.YellSeat2AdultId))
		{
			form["yell_seat2_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat2AdultId).ToString();
		}

		if (GameData.userData.HasKey(Api.Key.YellSeat2ItemId))
		{
			form["yell_seat2_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat2ItemId).ToString();
		}

		if (GameData.userData.HasKey(Api.Key.YellSeat3AdultId))
		{
			form["yell_seat3_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat3AdultId).ToString();
		}

		if (GameData.userData.HasKey(Api.Key.YellSeat3ItemId))
		{
			form["yell_seat3_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat3ItemId).ToString();
		}

		// Mutate modeの時の装備時
		form["adult_id_1"] = "0";
		form["adult_item_id_1"] = "0";

		form["adult_id_2"] = "0";
		form["adult_item_id_2"] = "0";

		form["adult_id_3"] = "0";
		form["adult_item_id_3"] = "0";

		// Equipped adults fill adult_id_1 to adult_id_3 in list order. The loop stops after the
		// third, so further equipped adults are not sent.
		if (GameData.userData.HasKey(Api.Key.AdultCharacter))
		{
			var adultCharacters = GameData.userData.GetList(Api.Key.AdultCharacter);
			if (adultCharacters != null)
			{
				var equippedOnes = adultCharacters.FindAll((d) => d["equip"].ToInt() == 1);
				if (equippedOnes.Count > 0)
				{
					var index = 1;
					foreach (var character in equippedOnes)
					{
						form[string.Format("adult_id_{0}", index)]		= character["adult_id"].ToString();
						form[string.Format("adult_item_id_{0}", index)]	= character["item_id"].ToString();

						index++;
						if (index > 3) // 大人がスロットより多くなったらループ抜ける
						{
							break;
						}
					}
				}
			}
		}
		
		yield return 0;

		// Start items held in additionalStore are added to skillEffect, and the entry is created
		// when missing. The rocket value is unboxed as float and the barrier value as int, so they
		// must have been stored as exactly those types. A positive amount also sets use_rocket or
		// use_barrier to 1.
		if(GameData.userData.additionalStore.ContainsKey((string)Api.UseItem.Rocket))
		{
			// 走行開始時のクレヨンスキルを +
			var plus = (float)GameData.userData.additionalStore[(string)Api.UseItem.Rocket];
			if (settings.skillEffect.ContainsKey(EffectBase.Type.Starting_Rocket))
			{
				settings.skillEffect[EffectBase.Type.Starting_Rocket] += plus;
			}
			else
			{
				settings.skillEffect[EffectBase.Type.Starting_Rocket] = plus;
			}

			// 走行開始時のクレヨン付与（server param）
			if (plus > 0)
			{
				form["use_rocket"] = "1";
			}
		}

		if(GameData.userData.additionalStore.ContainsKey((string)Api.UseItem.Barrier))
		{
			// 走行開始時のお守りスキル +
			var plus = (int)GameData.userData.additionalStore[(string)Api.UseItem.Barrier];
			if (settings.skillEffect.ContainsKey(EffectBase.Type.Starting_Barrier))
			{
				settings.skillEffect[EffectBase.Type.Starting_Barrier] += plus;
			}
			else
			{
				settings.skillEffect[EffectBase.Type.Starting_Barrier] = plus;
			}

			// 走行開始時のお守り付与（server param）
			if (plus > 0)
			{
				form["use_barrier"] = "1";
			}
		}

		yield return 0;

		var request = RequestController.Create(Api.RequestApi.UserRunStart, form);
		request.errorDialogParent = RefCache.Get<GameObject>("UI Root");
		// The automatic error dialog is off because the switch below picks the handling per
		// failure code. The listed server and account failures open a normal dialog with an
		// UnrecoverableError component added to its root.
		request.openErrorDialogApi = false;
		yield return StartCoroutine(request.SendRequest());

		var response = request.apiResult;
		if (request.error)
		{
			switch ((Api.FailedCode)request.apiFailedCode)
			{
				case Api.FailedCode.RunStartHpShortage:
					GameData.userData.Set(Api.Key.HP, response[Api.Key.HP.ToString()]);
					GameData.userData.Set(Api.Key.LastHealTime, response[Api.Key.LastHealTime.ToString()]);
					SceneLoader.LoadLevel("Menu");
					break;
				case Api.FailedCode.RequestParamIllegal:
				case Api.FailedCode.JsonDecodeFailure:
				case Api.FailedCode.ApiFormatIllegal:
				case Api.FailedCode.UndefinedUuId:
				case Api.FailedCode.UndefinedRalbenorId:
				case Api.FailedCode.InternalServerError:
				case Api.FailedCode.ApiDataMigrationError:
				case Api.FailedCode.AccountBanned:
					var dialog = DialogController.Open(RefCache.Get<GameObject>("UI Root"), "Common/DialogNormal", false);
					GameObject dialogRoot = dialog.transform.Find(DialogBase.childName).gameObject;
					if (dialogRoot != null)
					{
						dialogRoot.AddComponent<UnrecoverableError>();
					}
					break;
				default:
					request.OpenErrorDailog();
					break;
			}
			yield break;
		}

		yield return 0;

		// onetimeKey is posted with the result and mixed into checks_hash. adultReleased depends
		// only on whether the key is present, whatever its value.
		onetimeKey = response["onetime_key"].ToLong();
		adultReleased = response.ContainsKey("adult_released") ? true : false;

		// ミッション情報.
		availableMissionKind = response.ContainsKey("mission_kind") ? response["mission_kind"].ToInt() : 0;

		// Mission fields come from different keys for each kind. An event mission uses
		// MissionType.Event unless is_extra_mission_counter is non-zero; then the extra mission's
		// type, rank and threshold take over, and the in-run gauge can show them.
		switch ((AvailableMissionKind)availableMissionKind)
		{
			// デイリーミッションならデイリーミッションの情報をセット
			case AvailableMissionKind.Daily:
				if (response.ContainsKey("current_mission"))
				{
					var currentMissionData = (Dictionary<string, object>)response["current_mission"];
					availableDailyMissionSeriesId	= currentMissionData["series_id"].ToInt();
					availableDailyMissionWeekDayId	= currentMissionData["weekday_id"].ToInt();
					currentMissionType				= (MissionType)currentMissionData["mission_type_id"].ToInt();
					currentMissionRank				= currentMissionData["mission_rank"].ToInt();
					currentMissionThreshold			= currentMissionData["threshold"].ToInt();
				}
				break;

			// イベントミッションならイベントミッションの情報をセット
			case AvailableMissionKind.Event:
				availableEventMissionId		= response["mission_id"].ToInt();
				currentMissionType			= MissionType.Event;

				if(response.IsMatch("is_extra_mission_counter", (v) => v.ToInt() != 0))
				{
					currentMissionType		= (MissionType)response["extra_mission_type_id"].ToInt();
					currentMissionRank		= response["extra_mission_rank"].ToInt();
					currentMissionThreshold	= response["extra_mission_threshold"].ToInt();
				}
				break;

			// 通常ミッションならミッションの情報をセット reserve
			case AvailableMissionKind.Normal:
				if (response.ContainsKey("user_mission") && response.ContainsKey("current_mission"))
				{
					userMission = (Dictionary<string, object>)response["user_mission"];
					var currentMissionData	= (Dictionary<string, object>)response["current_mission"];
					currentMissionType		= (MissionType)currentMissionData["mission_type_id"].ToInt();
					currentMissionRank		= currentMissionData["mission_rank"].ToInt();
					currentMissionThreshold	= currentMissionData["threshold"].ToInt();
				}

				// The UFO check runs even when the mission keys were missing, using whatever
				// currentMissionType holds. The event object is reused from RefCache when present
				// and kept in runEvent. Its point cap, per-run and per-mutate additions and
				// rare-encounter flag come from this response.
				if(currentMissionType.Equals(MissionType.UFO))
				{
					var ufoEvent = RefCache.Get<UFOEvent>("UFOEvent");
					ufoEvent = ufoEvent ?? new UFOEvent();
					runEvent = ufoEvent;
					ufoEvent.SetMaxEventPoint(response["ufo_point_cap"].ToLong());
					ufoEvent.SetAdditionalPoint(response["ufo_point_plus_run"].ToInt(), response["ufo_point_plus_mutate"].ToInt());
					if(response.IsMatch("is_rare_ufo_encount_up", (v) => v.ToInt() == 1))
					{
						ufoEvent.SetRareUp();
					}
				}
				break;
		}

		yield return 0;

		// Mutate情報.
		if (response.IsMatch("mutate_enable", (v) => v.ToInt() != 0))
		{
			// 値取得
			resurrectionPrice		= response["mutate_price"].ToInt();
			bestScore				= response["score_max"].ToLong();
			resurrectionScoreRangeMin = response["score_range_min"].ToLong();
			resurrectionScoreRangeMax = response["score_range_max"].ToLong();
			// 発動率を取得する
			var stageRatio = (Dictionary<string, object>)response["stage_ratio_list"];
			// Draws one flag per stage level from stage_ratio_list keys Lv1 to Lv6, passing ratio
			// / 10000 to Util.TrueOrFalse. The draw happens once per run, so which stages allow
			// resurrection is fixed before play. All six keys must exist because the indexer is
			// used. Example: if only the Lv1 and Lv3 draws succeed, resurrectionFlags is 0b101 =
			// 5.
			for (var i = 0; i < 6; ++i)
			{
				int ratio = stageRatio[string.Format("Lv{0}", i + 1)].ToInt();
				if (Util.TrueOrFalse(ratio / 10000f))
				{
					resurrectionFlags |= (1 << i);
				}
			}

			if (response.ContainsKey("mutate_kinds"))
			{
				resurrectionKinds = (Dictionary<string, object>)response["mutate_kinds"];
			}

			// mutate_score is honoured only in debug builds.
			if (Debug.isDebugBuild && response.ContainsKey("mutate_score"))
			{
				mutateScore = response["mutate_score"].ToLong();
			}

			if (response.ContainsKey("mutate_type"))
			{
				resurrectionType = (ResurrectionType)response["mutate_type"].ToInt();
			}
		}

		yield return 0;

		// The HP and heal time returned at run start replace the local values.
		GameData.userData.Set(Api.Key.HP, response["hp"]);
		GameData.userData.Set(Api.Key.LastHealTime, response["last_heal_time"]);

		yield return 0;

		// 広告ゾーン準備
		List<object> adList = new List<object>();
		if(response.ContainsKey("run_ads_list"))
		{
			adList = (List<object>)response["run_ads_list"];
		}
		// The Run interstitial zone is prepared with the server list, or with an empty list when
		// run_ads_list is absent, so RunResultIntersAd can query it after the run.
		AdInterstitialManager.SetAdTypeList(AdInterstitialManager.Zone.Run, adList);
		AdInterstitialManager.InitializeZone(AdInterstitialManager.Zone.Run);

		// インターステの広告種別の決定をゲームを始める際に行う
		isAdFox		= response.IsMatch("is_ad_fox",  (v) => v.ToInt() != 0);
		isAdFive	= response.IsMatch("is_ad_five", (v) => v.ToInt() != 0);

		yield return 0;

		// With marathon enabled, the best distance drives the new-record tag, and a rival list
		// adds a RivalFactory component that receives the whole response.
		if (response.IsMatch("marathon_enable", (v) => v.ToInt() != 0))
		{
			if (response.ContainsKey("marathon_max_distance"))
			{
				marathonDistanceMax = response["marathon_max_distance"].ToInt();
			}

			if (response.ContainsKey("marathon_rival_list"))
			{
				var rivalFactory = gameObject.AddComponent<GalmeNo.RivalFactory>();
				rivalFactory.SetRivals(response);
			}
		}

		// The sub-camera screen effect is set only when effects are not switched off.
		if (GameData.effectSetting != GameData.EffectSetting.off && response.ContainsKey("ifx_name"))
		{
			var subCamera = GameObject.FindWithTag("SubCamera").GetComponent<CameraController>();

			string ifxName	= response["ifx_name"].ToString();
			bool isIFXNormal	= response["ifx_normal"].ToBool();
			bool isIFXFire	= response["ifx_fire"].ToBool();

			subCamera.SetIFX(ifxName, isIFXNormal, isIFXFire);
		}

		if (GameData.isAutoPlay && response.ContainsKey("autoplay_saved_distance"))
		{
			var savedDistance = ((List<object>)response["autoplay_saved_distance"]).ConvertAll<long>(ObjectExtensions.ToLong);
			var autoCtl = gameObject.AddComponent<AutoTestPlay>();
			autoCtl.SetSavedDistance(savedDistance);
		}

		// RunSetting
		if (response.ContainsKey("run_setting_type") && response.ContainsKey("run_setting_version"))
		{
			// When both keys exist and the local settings need replacing, the OverwriteRunSettings
			// state runs RunDataUpdate, which continues to InitializeReference itself. Otherwise
			// loading goes straight there.
			var type	= response["run_setting_type"].ToInt();
			var version = response["run_setting_version"].ToInt();

			if (settings.NeedOverwriteRunSettings(type, version))
			{
				stateMachine.SetState(State.OverwriteRunSettings);
				yield break;
			}

			yield return 0;
		}

		stateMachine.SetState(State.InitializeReference);
	}

	/// <summary>
	/// Clears keyTrigger half a second after the game-over back-key press. UpdateBackKeyState
	/// starts it by name.
	/// </summary>
	private IEnumerator WaitKeyTrigger()
	{
		yield return new WaitForSeconds(0.5f);
		keyTrigger = false;
	}

	/// <summary>
	/// Start sets tutorialFlag to false. While it is true, AddScore does nothing, the mission
	/// becomes None and the back key resumes with ForcePlayQuick.
	/// </summary>
	public bool tutorialFlag { get; protected set; }
	public float firePoint	{ get; protected set; }
	/// <summary>
	/// True from RunToFireEnter until FireToRunUpdate or InitializeResurrectionUpdate ends fire
	/// mode. AddSweetsCount and AddFirePoint ignore input while it is set.
	/// </summary>
	public bool isFireMode	{ get; protected set; }
	/// <summary>
	/// Set at the end of the first RunModeEnter. Before that, pause, focus and back-key handling
	/// are ignored, and RunModeEnter's one-time start-up still has to run.
	/// </summary>
	public bool initialized	{ get; protected set; }
	/// <summary>
	/// mutateMode is set when resurrection is offered at death and stops the adult countdowns.
	/// runMutateMode is set only when the player accepts. Both are posted with the result as
	/// is_mutate and run_mutate.
	/// </summary>
	public bool mutateMode	{ get; protected set; }
	public bool runMutateMode { get; protected set; }

	/// <summary>
	/// Stored negated in mileage__ and negated back on read, so the getter returns what the setter
	/// received.
	/// </summary>
	public float mileage
	{
		get { return -mileage__; }
		protected set { mileage__ = -value; }
	}

	/// <summary>
	/// XORs with mask on both write and read. Because mask = ~mask__, a mask__ of 5 gives a mask of
	/// -6. Writing 100 stores 100 ^ -6 = -98, and reading gives -98 ^ -6 = 100. The int mask is
	/// sign-extended for the long fields, which XOR the same way. Operators such as += go through
	/// get and then set, so they work on the real value.
	/// </summary>
	public long score
	{
		get { return score__ ^ mask; }
		protected set { score__ = value ^ mask; }
	}

	public long spinScore
	{
		get { return spinScore__ ^ mask; }
		protected set { spinScore__ = value ^ mask; }
	}

	public int resultMedal
	{
		get { return resultMedal__ ^ mask; }
		protected set { resultMedal__ = value ^ mask; }
	}

	public int medal
	{
		get { return medal__ ^ mask; }
		protected set { medal__ = value ^ mask; }
	}

	public int adultMedal
	{
		get { return adultMedal__ ^ mask; }
		protected set { adultMedal__ = value ^ mask; }
	}

	public int exp
	{
		get { return exp__ ^ mask; }
		protected set { exp__ = value ^ mask; }
	}

	public int sweetsCount { get; protected set; }

	/// <summary>
	/// Picks mask__ lazily on first use, from 1 up to but not including int.MaxValue, and returns
	/// its complement. mask__ never changes afterwards, so every masked field stays readable for
	/// the life of this component. The returned mask is always -2 or lower, never zero.
	/// </summary>
	protected int mask
	{
		get
		{
			if (mask__ == 0)
			{
				mask__ = UnityEngine.Random.Range(1, int.MaxValue);
			}
			return ~mask__;
		}
	}

	/// <summary>
	/// Set in ReturnRunModeUpdate. Once it is true, IsResurrection always refuses, so a run allows
	/// at most one resurrection.
	/// </summary>
	public bool resurrected { get; private set; }

	/// <summary>
	/// Clears the shared singletons left by an earlier scene, registers this controller, then sets
	/// up effects, frame rate and the state table. States registered without an Enter handler pass
	/// null and do their work in Update. The machine begins at CheckPlayable.
	/// </summary>
	public virtual void Start()
	{
		RunParameter.instance.Clear();
		RunCommon.Clear();
		RefCache.Clear();

		// RefCache is emptied before this controller registers itself, so InitializeReferenceImpl
		// later finds the entry already present and skips that step.
		RefCache.Set("RunSceneController", this);
		
		
		EffectUtil.Initialize(RunParameter.instance.skillEffect, RunParameter.instance.adultSkillEffect);
		
		tutorialFlag		= false;
		Time.timeScale		= 1;

		GalmeNo.AssetLoader.UnloadAll();
		Util.UnloadUnusedAssets();

		// vSync is off so that Application.targetFrameRate is the frame-rate limit that Update
		// switches.
		QualitySettings.vSyncCount	= 0;
		Application.targetFrameRate	= HighFrameRate;

		// state machine.
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.CheckPlayable, CheckPlayableEnter);
		stateMachine.Add(State.StartLoadingView, StartLoadingViewEnter, StartLoadingViewUpdate, StartLoadingViewExit);
		stateMachine.Add(State.UpdateUserInfo, UpdateUserInfoEnter, UpdateUserInfoUpdate, UpdateUserInfoExit);
		stateMachine.Add(State.OverwriteRunSettings, OverwriteRunSettingsEnter);
		stateMachine.Add(State.InitializeReference, InitializeReferenceEnter, InitializeReferenceUpdate, InitializeReferenceExit);
		stateMachine.Add(State.ApplyGameSettings, ApplyGameSettingsEnter, ApplyGameSettingsUpdate,	ApplyGameSettingsExit);
		stateMachine.Add(State.InitializeArea, null, InitializeAreaUpdate);
		stateMachine.Add(State.InitializeStage, null, InitializeStageUpdate);
		stateMachine.Add(State.InitializeRunMode, null, InitializeRunModeUpdate);
		stateMachine.Add(State.RunMode,				RunModeEnter, RunModeUpdate);
		stateMachine.Add(State.RunToFire, RunToFireEnter, RunToFireUpdate, RunToFireExit);
		stateMachine.Add(State.FireMode, null, FireModeUpdate);
		stateMachine.Add(State.FireToRun, FireToRunEnter, FireToRunUpdate, FireToRunExit);
		stateMachine.Add(State.SendResultScore, SendResultScoreEnter);
		stateMachine.Add(State.StartResultView, StartResultViewEnter);
		stateMachine.Add(State.InitializeResurrection, InitializeResurrectionEnter, InitializeResurrectionUpdate);
		stateMachine.Add(State.CancelResurrection, CancelResurrectionEnter, CancelResurrectionUpdate);
		stateMachine.Add(State.RefreshGameSettings, RefreshGameSettingsEnter, RefreshGameSettingsUpdate);
		stateMachine.Add(State.RefreshReference, RefreshReferenceEnter, RefreshReferenceUpdate);
		stateMachine.Add(State.RefreshStage, null, RefreshStageUpdate);
		stateMachine.Add(State.ReturnRunMode, null, ReturnRunModeUpdate); // エントリーポイント
		stateMachine.SetState(State.CheckPlayable);
	}

	/// <summary>
	/// Lowers the frame rate while time is stopped, steps the current state once, then polls the
	/// Android back key, so each state handler runs at most once per frame from here.
	/// </summary>
	public virtual void Update()
	{
		if (Time.timeScale == 0 && !lowerFPSMode)
		{
			lowerFPSMode = true;
			Application.targetFrameRate = LowFrameRate;
		}
		else if (Time.timeScale != 0 && lowerFPSMode)
		{
			lowerFPSMode = false;
			Application.targetFrameRate = HighFrameRate;
		}

		stateMachine.Update();

		UpdateBackKeyState();
	}

	/// <summary>
	/// Clears the same shared state as Start and stops audio. Time.timeScale is global and pausing
	/// sets it to 0, so it is put back to 1 here.
	/// </summary>
	public virtual void OnDisable()
	{
		RunParameter.instance.Clear();
		RunCommon.Clear();
		RefCache.Clear();

		EffectUtil.Clear();

		AudioPlayer.StopLoopSE();
		AudioPlayer.StopBGM();
		Time.timeScale = 1; // for pause.
		AudioPlayer.ClearCache();
	}

	private void OnDestroy()
	{
		EnemyContainers.Clear();

		RefCache.Clear();
		RunCommon.Clear();
		GalmeNo.AssetLoader.UnloadAll();
	}

	/// <summary>
	/// Forces a quick pause when the app returns to the foreground (pauseStatus false) during live
	/// play. It does nothing in auto play, before the run starts, while the resurrection view is
	/// open, after death, or when already paused with no countdown running. A running resume
	/// countdown counts as play and is interrupted.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (GameData.isAutoPlay) {
			return;
		}

		if (!initialized)
		{
			return;
		}

		if (pauseStatus)
		{
			return;
		}
			
		if (showResurrectionView)
		{
			return;
		}

		if (RunCommon.player != null && RunCommon.player.IsDead())
		{
			return;
		}

		pauseButton = RefCache.Get<PauseButtonController>("PauseButtonController");
		if (Time.timeScale == 0 && !pauseButton.isCountDown)
		{
			return;
		}

		pauseButton.ForcePauseQuick();
	}

	/// <summary>
	/// Makes the same checks as OnApplicationPause but acts when focus is lost, so the game pauses
	/// as the app leaves the foreground.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if (GameData.isAutoPlay) {
			return;
		}

		if (!initialized)
		{
			return;
		}
		
		if (focusStatus)
		{
			return;
		}
		
		if (showResurrectionView)
		{
			return;
		}

		if (RunCommon.player != null && RunCommon.player.IsDead())
		{
			return;
		}

		pauseButton = RefCache.Get<PauseButtonController>("PauseButtonController");
		if (Time.timeScale == 0 && !pauseButton.isCountDown)
		{
			return;
		}

		pauseButton.ForcePauseQuick();
	}

	/// <summary>
	/// Moves the shown percentage one step toward progressRatio on every frame where frameCount
	/// &amp; 3 is 0, never past it. Example: going from 9 to 49 takes 40 steps, about 160 frames.
	/// It does nothing once the Loading entry has been removed from RefCache at run start.
	/// </summary>
	protected void ProgressBarUpdate()
	{
		var loading = RefCache.Get<Loading>("Loading");
		if (loading == null)
		{
			return;
		}

		if ((Time.frameCount & 0x3) == 0 && progressDisplay < progressRatio)
		{
			progressDisplay++;
		}

		loading.SetSliderValue(progressDisplay / 100f);
	}

	/// <summary>
	/// Per-frame HUD refresh called at the end of RunModeUpdate. It derives distance from the
	/// player's x position, redraws distance and score only when their integer values change,
	/// updates the fire gauge and, for gauge-type missions, the mission gauge. It returns at once
	/// when the player is dead, so distance stops updating at death.
	/// </summary>
	protected void ApplyToGameUI()
	{
		if (RunCommon.player.IsDead())
		{
			return;
		}

		var adultEffect = RunParameter.instance.adultSkillEffect;

		// スコア記録領域更新.
		var addMileage = Mathf.Max(0, RunCommon.player.transform.position.x / 3.34f);

		//キャラ強化「2倍監督」
		if (adultEffect.IsMatch(EffectBase.Type.Distance_Meter_x2, (v) => v.second != 0f))
		{
			//スコア加算
			offsetX = addMileage * (adultEffect[EffectBase.Type.Distance_Meter_x2].value - 10000) / 10000f;
		}
		else if (adultEffect.IsMatch(EffectBase.Type.Distance_Meter_x0_5, (v) => v.second != 0f))
		{
			offsetX = addMileage * (adultEffect[EffectBase.Type.Distance_Meter_x0_5].value - 10000) / 10000f;
		}

		// Distance is x / 3.34, clamped at 0, plus offsetX = distance × (value − 10000) / 10000
		// while a distance-multiplier adult skill's second value is non-zero. Example: x = 334
		// gives 100. A value of 20000 gives an offset of 100 and a total of 200; a value of 5000
		// gives −50 and a total of 50.
		mileage = addMileage + offsetX;
		var displayFloorMileage = Mathf.FloorToInt(mileage);
		if (displayMileage != displayFloorMileage)
		{
			displayMileage = displayFloorMileage;
			mileageRenderer.text = string.Format("{0:#,0}", displayMileage);

			// Publishes the new-record event on every change of the displayed distance beyond the
			// marathon best, not only the first time it is passed.
			if (displayFloorMileage > marathonDistanceMax)
			{
				this.Publish("NewRecordTag.OnActive");
			}
		}

		if (displayScore != score)
		{
			displayScore = score;
			scoreRenderer.text = string.Format("{0:#,0}", displayScore);
		}

		// The fire gauge percent is floor(firePoint × 100 / firePointNorma); with a norma of 600,
		// 300 points show 50.
		fireGaugeController.percent = Mathf.FloorToInt(firePoint * 100 / RunParameter.instance.firePointNorma);

		// mission.
		if (currentMissionType == MissionType.None)
		{
			return;
		}

		if (currentMissionType == MissionType.Event)
		{
			return;
		}

		if (currentMissionType == MissionType.UFO)
		{
			return;
		}

		// The gauge is skipped for no mission, event missions, UFO missions and non-positive
		// thresholds, matching how InitializeMissionGauge set it up.
		if (currentMissionThreshold <= 0)
		{
			return;
		}

		missionGaugeController.percent = CalculationMissionClearPercent();

		// ミッションクリア判定
		if (missionCounter.percent == 100)
		{
			// At 100 percent the mission mark switches to its cleared look; this call repeats
			// every frame after the clear.
			var missionMark = missionGaugeController.transform.Find("MissionMark");
			var controller = missionMark.GetComponent<MissionMarkController>();
			controller.SetMissionClear();
		}
	}

	/// <summary>
	/// Only score, spin-score and distance missions are fed here each frame. Count-based missions
	/// advance through CountUpObject, and percent reflects whichever update came last.
	/// </summary>
	protected int CalculationMissionClearPercent()
	{
		switch (missionCounter.type)
		{
			case MissionType.Score:
				missionCounter.UpdateScore(score);
				break;
			case MissionType.SpinScore:
				missionCounter.UpdateSpinScore(spinScore);
				break;
			case MissionType.Distance:
				missionCounter.UpdateMileage(mileage);
				break;
		}

		return missionCounter.percent;
	}

	/// <summary>
	/// Called for each scored enemy. While dash mode is on, no counter advances; otherwise each
	/// counter advances unless its own item mode is active, and the rocket counter is never
	/// blocked. When a counter reaches its floored GetMinValue threshold, it resets and the item
	/// starts. Example: with Defeat_Magnet at 30, the 30th counted defeat starts magnet mode and
	/// resets the counter to 0.
	/// </summary>
	protected void CountUpDefeat()
	{
		// ミラクルアイテム中はスキルが発動しない注意
		if (!RunCommon.player.isDashMode)
		{
			defeatCount_Rocket++;

			if (!RunCommon.player.isMagnetMode)
			{
				defeatCount_Magnet++;
			}
			if (!RunCommon.player.isLadderMode)
			{
				defeatCount_Ladder++;
			}
			if (!RunCommon.player.isBarrierMode)
			{
				defeatCount_Barrier++;
			}
			if (!RunCommon.player.isGiganticMode)
			{
				defeatCount_Giant++;
			}
			if (!RunCommon.player.isShadowMode)
			{
				defeatCount_Shadow++;
			}
		}

		// クレヨン獲得スキル
		if (EffectUtil.IsEnable(EffectBase.Type.Defeat_Magnet))
		{
			int defeat_Magnet = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Defeat_Magnet));
			if (defeatCount_Magnet >= defeat_Magnet)
			{
				defeatCount_Magnet = 0;
				AudioUtil.PlaySingleVoice("say_magnet");
				RunCommon.player.StartMagnetMode(RunParameter.instance.magnetDuration);
				CountUpObject("ItemMagnet");
			}
		}

		if (EffectUtil.IsEnable(EffectBase.Type.Defeat_Rocket))
		{
			int defeat_Rocket = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Defeat_Rocket));
			if (defeatCount_Rocket >= defeat_Rocket)
			{
				defeatCount_Rocket = 0;
				AudioUtil.PlaySingleVoice("say_rocket");
				// A first-rocket rate above 1 stretches only this dash, then the rate drops to 1
				// so later rockets use the normal length. Example: dashDuration 5 with rate 1.5
				// gives a 7.5 s dash.
				if (RunCommon.player.firstRocketTimeRate > 1)
				{
					RunCommon.player.StartDashMode(RunParameter.instance.dashDuration * RunCommon.player.firstRocketTimeRate);

					//キャラ強化発動:「料理人の弟」
					//キャラクターの強化によるクレヨン獲得から始まる走行の途中でクレヨンを獲得した場合は、キャラの強化は引き継がない。
					if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.FirstDashUp))
					{
						RunCommon.player.AdultFirstRocketTimeRateOff();
					}

					RunCommon.player.firstRocketTimeRate = 1;

				}
				else
				{
					RunCommon.player.StartDashMode(RunParameter.instance.dashDuration);
				}
				CountUpObject("ItemDash");
			}
		}
		if (EffectUtil.IsEnable(EffectBase.Type.Defeat_Ladder))
		{
			int defeat_Ladder = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Defeat_Ladder));
			if (defeatCount_Ladder >= defeat_Ladder)
			{
				defeatCount_Ladder = 0;
				// The ladder starts after the same 0.5 s delay as its voice line.
				float delay = 0.5f;
				AudioUtil.PlayDelayedVoice("say_ladder", delay);
				RunCommon.player.StartLadderMode(RunParameter.instance.ladderDuration, delay);
				CountUpObject("ItemLadder");
			}
		}
		if (EffectUtil.IsEnable(EffectBase.Type.Defeat_Barrier))
		{
			int defeat_Barrier = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Defeat_Barrier));
			if (defeatCount_Barrier >= defeat_Barrier)
			{
				defeatCount_Barrier = 0;
				AudioUtil.PlaySingleVoice("say_barrier");
				RunCommon.player.StartBarrierMode(1);
			}
		}

		if (EffectUtil.IsEnable(EffectBase.Type.Defeat_Giant))
		{
			int defeat_Giant = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Defeat_Giant));
			if (defeatCount_Giant >= defeat_Giant)
			{
				defeatCount_Giant = 0;
				AudioUtil.PlaySingleVoice("say_big");
				RunCommon.player.StartGiganticMode(RunParameter.instance.giantDuration);
				CountUpObject("ItemGiant");
			}
		}

		if (EffectUtil.IsEnable(EffectBase.Type.Defeat_Shadow))
		{
			int defeat_Shadow = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Defeat_Shadow));
			if (defeatCount_Shadow >= defeat_Shadow)
			{
				defeatCount_Shadow = 0;
				RunCommon.player.StartShadowMode(RunParameter.instance.shadowDuration);
			}
		}
	}

	/// <summary>
	/// Sums the eventMissionCounter values whose key contains "Enemy"; SendResultScoreEnter posts
	/// the total as defeat.
	/// </summary>
	protected int CalculationDefeat()
	{
        return eventMissionCounter.Sum((kv) => { return kv.Key.IndexOf("Enemy") != -1 ? kv.Value : 0; });
	}

	/// <summary>
	/// Places the spin-bonus marker at the player's head on the UI camera. The camera's x and y are
	/// subtracted from the head position and the UI camera's x and y added, leaving z unchanged.
	/// The marker is taken from the spinBonusRatePrefabs pool and given the rate to show.
	/// </summary>
	protected void GenerateSpinBonusRate(float spinBonusRate)
	{
		var cameraPosition = RunCommon.camera.transform.position;
		var runUICameraPosition = RefCache.Get<GameObject>("RunUICameraObject").transform.position;
		Vector3 headPosition = RunCommon.player.headCheck.position;

		headPosition.x -= cameraPosition.x;
		headPosition.y -= cameraPosition.y;

		headPosition.x += runUICameraPosition.x;
		headPosition.y += runUICameraPosition.y;

		// 表示オブジェクト
		var pool = PoolContainer.GetPool(spinBonusRatePrefabs);
		var instance = pool.AllocateInstance();
		instance.transform.position = headPosition;
		instance.GetComponent<SpinBonusRate>().bonusRate = spinBonusRate;
	}

	/// <summary>
	/// Handles the Android back key once the run is initialized. In the resurrection view the key
	/// is ignored while a mutateNeedModalName object exists, cancels resurrection when no dialogs
	/// are open, and otherwise closes dialogs from the last one back. At game over it broadcasts
	/// OnClickButton1 under UI Root and blocks repeats for 0.5 s. During play it pauses when time
	/// runs or a countdown is active (not when dead), otherwise resumes, quickly in the tutorial,
	/// then clears touch input.
	/// </summary>
	protected void UpdateBackKeyState()
	{
		if (!initialized)
		{
			return;
		}

		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		if (!Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}

		if (keyTrigger)
		{
			return;
		}

		if (showResurrectionView)
		{
			if (GameObject.Find("mutateNeedModalName") != null)
			{
				return;
			}

			if (mutateModeUI == null)
			{
				return;
			}

			var dialogs = mutateModeUI.GetComponentsInChildren<DialogBase>();
			if (dialogs == null || dialogs.Length == 0)
			{
				mutateModeUI.GetComponent<MutateModeController>().OnClickCancel(null);
				return;
			}

			for (int i = dialogs.Length - 1; i >= 0; --i)
			{
				if (dialogs[i] != null)
				{
					dialogs[i].CloseAllWindow();
				}
			}
		}
		else if (isGameOver)
		{
			var uiRoot = RefCache.Get<GameObject>("UI Root");
			if (uiRoot == null)
			{
				return;
			}

			uiRoot.BroadcastMessage("OnClickButton1");

			keyTrigger = true;
			StartCoroutine("WaitKeyTrigger");
		}
		else
		{
			var pause = RefCache.Get<PauseButtonController>("PauseButtonController");
			if (pause != null)
			{
				if (Time.timeScale > 0 || pause.isCountDown)
				{
					if (RunCommon.player == null || RunCommon.player.IsDead())
					{
						return;
					}
					pause.ForcePauseQuick();
				}
				else if (tutorialFlag)
				{
					pause.ForcePlayQuick();
				}
				else
				{
					pause.Play();
				}
			}

			if (RunCommon.touch != null)
			{
				RunCommon.touch.ClearInput();
			}
		}
	}

	/// <summary>
	/// Builds the MissionCounter from the mission fields set in UserUpdate and prepares the gauge.
	/// start_at and end_at are read only for normal missions, and a null value becomes "0". For UFO
	/// missions the percent text is handed to the UFOEvent; for no mission or event missions it is
	/// hidden. The mission mark is set in every case.
	/// </summary>
	protected void InitializeMissionGauge()
	{
		if (tutorialFlag)
		{
			currentMissionType = MissionType.None;
		}

		var startAt = "0";
		var endAt = "0";

		if (currentMissionType != MissionType.None && availableMissionKind == (int)AvailableMissionKind.Normal)
		{
			startAt = userMission["start_at"] == null ? "0" : userMission["start_at"].ToString();
			endAt	= userMission["end_at"] == null ? "0" : userMission["end_at"].ToString();
		}

		missionCounter = new MissionCounter(currentMissionType, currentMissionRank, startAt, endAt, currentMissionThreshold);

		// UFOイベントのメーター
		if (currentMissionType.Equals(MissionType.UFO))
		{
			// ミッション分メーターは非表示
			missionGaugeController.viewPercentRendererFlg = false;
			var percentRenderer = missionGaugeController.transform.Find("GaugePercentRenderer");
			RefCache.Get<UFOEvent>("UFOEvent").SetSpriteText(percentRenderer.GetComponent<SpriteText>());

			// ミッションマークは維持
			var missionMark = missionGaugeController.transform.Find("MissionMark");
			var controller = missionMark.GetComponent<MissionMarkController>();
			controller.SetMissionMark(currentMissionType);
		}
		else
		{
			if (currentMissionType == MissionType.None || currentMissionType == MissionType.Event)
			{
				var percentRenderer = missionGaugeController.transform.Find("GaugePercentRenderer");
				percentRenderer.gameObject.SetActive(false);
			}

			var missionMark = missionGaugeController.transform.Find("MissionMark");
			var controller = missionMark.GetComponent<MissionMarkController>();
			controller.SetMissionMark(currentMissionType);
		}
	}

	/// <summary>
	/// Decides at death whether to offer resurrection. It never does after one resurrection or in
	/// auto play. Otherwise the record (or the debug mutateScore) must lie within the inclusive
	/// range, and the bit for the current ground level must be set in resurrectionFlags.
	/// currentResultScore is updated only once the record is in range. Example: range 1000..5000,
	/// record 3000, level 2 and flags 0b100 gives true.
	/// </summary>
	protected bool IsResurrection()
	{
		// 1回だけしか復活出来ないよ
		if (resurrected)
		{
			return false;
		}

		if (GameData.isAutoPlay) {
			return false;
		}

		// 復活条件の確認
		var resultRecord = ResurrectionResultRecord();

		if (Debug.isDebugBuild &&  mutateScore > 0)
		{
			resultRecord = mutateScore;
		}

		// スコアの範囲外
		if (resurrectionScoreRangeMin > resultRecord)
		{
			return false;
		}
		if (resurrectionScoreRangeMax < resultRecord)
		{
			return false;
		}

		currentResultScore = resultRecord;

		// ステージの確認
		int stage = 1 << RunCommon.ground.level;
		return ((resurrectionFlags & stage) != 0);
	}

	/// <summary>
	/// For the score type, the record is floor(distance × 10) + score + rank bonus. The rank bonus
	/// is floor((floor(distance × 10) + score) × score_bonus / 100), where score_bonus comes from
	/// the user_rank row for the user level, or 0 when no row matches. Example: distance 123.45,
	/// score 5000 and bonus 10 give 1234 + 5000 + 623 = 6857. The distance type gives 1234, and any
	/// other type gives 0. The formula matches SendResultScoreEnter but without the point_cap
	/// clamp.
	/// </summary>
	protected long ResurrectionResultRecord()
	{
		// 表示する結果を変更（渡ってくる値をスコアとするか走行距離とするかはサーバーに確認する）
		switch (resurrectionType)
		{	
		case ResurrectionType.Score:
			{
				var userLevel = GameData.userData.GetString(Api.Key.Level);
				var user = (UserRank)GameData.masterData.GetList("user_rank").Find((s) => s["no"] == userLevel);
				float scoreBonus = user != null ? user.score_bonus : 0.0f;
				var rankBonus = Mathf.FloorToInt((Mathf.Floor(mileage * 10) + score) * scoreBonus / 100f);
				var resultScore = Mathf.FloorToInt(mileage * 10) + score + rankBonus;
				return resultScore;
			}
		case ResurrectionType.Distance:
			return Mathf.FloorToInt(mileage * 10);
		default :
			return 0;
		}
	}

	/// <summary>
	/// Each of the first 100 calls adds 200 to whichever ScoreUpPlus entries already exist in
	/// skillEffect. Missing entries are not created, and later calls change nothing, so each
	/// existing entry grows by at most 20000.
	/// </summary>
	protected void CountUpRedPant()
	{
		if (redPantCount >= 100)
		{
			return;
		}

		var skillEffect = RunParameter.instance.skillEffect;
		if (skillEffect.ContainsKey(EffectBase.Type.ScoreUpPlus_Sweets))
		{
			skillEffect[EffectBase.Type.ScoreUpPlus_Sweets] += 200.0f;
		}

		if (skillEffect.ContainsKey(EffectBase.Type.ScoreUpPlus_DropSweets))
		{
			skillEffect[EffectBase.Type.ScoreUpPlus_DropSweets] += 200.0f;
		}

		if (skillEffect.ContainsKey(EffectBase.Type.ScoreUpPlus_Enemy))
		{
			skillEffect[EffectBase.Type.ScoreUpPlus_Enemy] += 200.0f;
		}

		if (skillEffect.ContainsKey(EffectBase.Type.ScoreUpPlus_Spin))
		{
			skillEffect[EffectBase.Type.ScoreUpPlus_Spin] += 200.0f;
		}

		if (skillEffect.ContainsKey(EffectBase.Type.ScoreUpPlus_Perfect))
		{
			skillEffect[EffectBase.Type.ScoreUpPlus_Perfect] += 200.0f;
		}

		redPantCount++;
	}

	/// <summary>
	/// Wrappers that send AddScore's mission counting through the public CountUpObject overloads,
	/// which ignore calls while missionCounter is null.
	/// </summary>
	protected void CountUpMissionObject(string objectName, RunSetting.Enemy enemyType)
	{
		CountUpObject(objectName, enemyType);
	}

	protected void CountUpMissionObject(string objectName, SweetsBase.SweetsType sweetsType)
	{
		CountUpObject(objectName, sweetsType);
	}

	protected void CountUpMissionObject(string objectName)
	{
		CountUpObject(objectName);
	}

	/// <summary>
	/// Scores a defeated enemy, except in the tutorial or before the run starts. The optional medal
	/// bonus is granted first. The enemy is then counted for missions and for the defeat skills,
	/// and finally the calculated score is added and clamped to point_cap.
	/// </summary>
	public void AddScore(long point, string objectName, RunSetting.Enemy enemyType)
	{
		if (tutorialFlag)
		{
			return;
		}

		if (scoreCalculator == null)
		{
			return;
		}

		if (EffectUtil.IsEnable(EffectBase.Type.EnemyCrushAddMedal))
		{
			AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.EnemyCrushAddMedal)));
		}

		CountUpMissionObject(objectName, enemyType);
		CountUpDefeat();

		bool isShadowMode = RunCommon.player.isShadowMode;
		score += scoreCalculator.CalculationScore(point, enemyType, isShadowMode);

		// ハイスコアでBAN対策
		if (score > GameData.textData.point_cap)
		{
			score = GameData.textData.point_cap;
		}
	}

	/// <summary>
	/// Scores a collected sweet, which is always counted for missions first. Both the coin and the
	/// exp conversion are evaluated, so when both skills match the same sweet, medals and exp are
	/// both granted. If either conversion applies, no score, spin score, red-pant or supporter
	/// effect follows. Otherwise the score is added and, for spinning pickups of the listed kinds,
	/// also added to spinScore; both are clamped to point_cap.
	/// </summary>
	public void AddScore(long point, string objectName, SweetsBase.SweetsType sweetsType)
	{
		if (tutorialFlag)
		{
			return;
		}

		if (scoreCalculator == null)
		{
			return;
		}

		CountUpMissionObject(objectName, sweetsType);

		bool isCHangeCoin	= CoinChangeSkillHave(sweetsType);
		bool isChangeExp	= ExpChangeSkillHave(sweetsType);

		if (isCHangeCoin || isChangeExp)
		{
			return;
		}

		// Spinning counts only outside dash mode.
		bool isSpin = RunCommon.player.isSpinning && !RunCommon.player.isDashMode;
		bool isShadowMode = RunCommon.player.isShadowMode;

		// スコア相当の値を計算しスコアとスピンスコアを別途計算
		long totalScore = scoreCalculator.CalculationScore(point, sweetsType, isSpin, isShadowMode);
		score += totalScore;
		// スピンダッシュ中に獲得できるスイーツの場合はスピン中スコアに加算
		if (isSpin && AddSpinScoreSweets(sweetsType))
		{
			spinScore += totalScore;
		}

		// ハイスコアでBAN対策
		if (score > GameData.textData.point_cap)
		{
			score = GameData.textData.point_cap;
		}

		if (spinScore > GameData.textData.point_cap)
		{
			spinScore = GameData.textData.point_cap;
		}


		if (sweetsType == SweetsBase.SweetsType.RedPant)
		{
			CountUpRedPant();
		}

		// Placement sweets collected while spinning show the spin-bonus marker, and the
		// shadow-spin skill raises the rate shown.
		if (isSpin && scoreCalculator.IsPlacementSweets(sweetsType))
		{
			float spinBonusRate = scoreCalculator.spinningScoreRate;
			if (isShadowMode && EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Spin_Shadow))
			{
				spinBonusRate += EffectUtil.GetValue(EffectBase.Type.ScoreUp_Spin_Shadow, 10000f);
			}
			GenerateSpinBonusRate(spinBonusRate);
		}

		// Drop-medal pickups stop here, before any supporter points.
		switch (sweetsType)
		{
			case SweetsBase.SweetsType.DropMedalLv1:
			case SweetsBase.SweetsType.DropMedalLv2:
			case SweetsBase.SweetsType.DropMedalLv3:
				return;
			default:
				break;
		}

		// Names containing Supporter1, Supporter2 or Supporter3, checked in that order, award
		// score points to that supporter slot with a fixed 2.0.
		if (objectName.IndexOf("Supporter") != -1)
		{
			var scorePoint = RefCache.Get<SupporterScorePoint>("SupporterScorePoint");

			if (objectName.IndexOf("Supporter1") != -1)
			{
				scorePoint.ApplyScorePoint(1, 2.0f);
			}
			else if (objectName.IndexOf("Supporter2") != -1)
			{
				scorePoint.ApplyScorePoint(2, 2.0f);
			}
			else if (objectName.IndexOf("Supporter3") != -1)
			{
				scorePoint.ApplyScorePoint(3, 2.0f);
			}
		}
	}

	/// <summary>
	/// Lists the sweets whose score also counts toward spinScore when collected while spinning.
	/// </summary>
	private bool AddSpinScoreSweets(SweetsBase.SweetsType sweetsType)
	{
		switch (sweetsType)
		{
			case SweetsBase.SweetsType.DropSweetsLv1:
			case SweetsBase.SweetsType.DropSweetsLv2:
			case SweetsBase.SweetsType.DropSweetsLv3:
			case SweetsBase.SweetsType.DropSweetsLv4:
			case SweetsBase.SweetsType.SweetsALv1:
			case SweetsBase.SweetsType.SweetsALv2:
			case SweetsBase.SweetsType.SweetsALv3:
			case SweetsBase.SweetsType.SweetsBLv1:
			case SweetsBase.SweetsType.SweetsBLv2:
			case SweetsBase.SweetsType.SweetsBLv3:
			case SweetsBase.SweetsType.SweetsC:
			case SweetsBase.SweetsType.SweetsDLv1:
			case SweetsBase.SweetsType.SweetsDLv2:
			case SweetsBase.SweetsType.SweetsELv1:
			case SweetsBase.SweetsType.SweetsELv2:
			case SweetsBase.SweetsType.SweetsF:
			case SweetsBase.SweetsType.SweetsGLv1:
			case SweetsBase.SweetsType.SweetsGLv2:
			case SweetsBase.SweetsType.SweetsGLv3:
			case SweetsBase.SweetsType.SweetsHLv1:
			case SweetsBase.SweetsType.SweetsHLv2:
			case SweetsBase.SweetsType.MagnetSweets:
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// Turns a sweet into medals when the matching family's coin-change skill is enabled, and
	/// reports whether it did. The skill value is floored before AddMedal, and kinds outside these
	/// families return false.
	/// </summary>
	private bool CoinChangeSkillHave(SweetsBase.SweetsType sweetsType)
	{
		switch (sweetsType)
		{
			case SweetsBase.SweetsType.DropSweetsLv1:
			case SweetsBase.SweetsType.DropSweetsLv2:
			case SweetsBase.SweetsType.DropSweetsLv3:
			case SweetsBase.SweetsType.DropSweetsLv4:
				if (EffectUtil.IsEnable(EffectBase.Type.Chocobi_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Chocobi_CoinChange)));
					return true;
				}
			break;	
			case SweetsBase.SweetsType.SweetsALv1:
			case SweetsBase.SweetsType.SweetsALv2:
			case SweetsBase.SweetsType.SweetsALv3:
				if (EffectUtil.IsEnable(EffectBase.Type.Confetties_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Confetties_CoinChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsBLv1:
			case SweetsBase.SweetsType.SweetsBLv2:
			case SweetsBase.SweetsType.SweetsBLv3:
			case SweetsBase.SweetsType.MagnetSweets:
				if (EffectUtil.IsEnable(EffectBase.Type.Candys_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Candys_CoinChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsC:
				if (EffectUtil.IsEnable(EffectBase.Type.Cookies_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Cookies_CoinChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsDLv1:
			case SweetsBase.SweetsType.SweetsDLv2:
				if (EffectUtil.IsEnable(EffectBase.Type.Donuts_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Donuts_CoinChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsELv1:
			case SweetsBase.SweetsType.SweetsELv2:
			case SweetsBase.SweetsType.SweetsF:
				if (EffectUtil.IsEnable(EffectBase.Type.Cakes_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Cakes_CoinChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsGLv1:
			case SweetsBase.SweetsType.SweetsGLv2:
			case SweetsBase.SweetsType.SweetsGLv3:
				if (EffectUtil.IsEnable(EffectBase.Type.CottonCandy_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.CottonCandy_CoinChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsHLv1:
			case SweetsBase.SweetsType.SweetsHLv2:
				if (EffectUtil.IsEnable(EffectBase.Type.Macaron_CoinChange))
				{
					AddMedal(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Macaron_CoinChange)));
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Works like CoinChangeSkillHave but grants exp through AddExp, using each family's exp-change
	/// skill.
	/// </summary>
	private bool ExpChangeSkillHave(SweetsBase.SweetsType sweetsType)
	{
		switch (sweetsType)
		{
			case SweetsBase.SweetsType.DropSweetsLv1:
			case SweetsBase.SweetsType.DropSweetsLv2:
			case SweetsBase.SweetsType.DropSweetsLv3:
			case SweetsBase.SweetsType.DropSweetsLv4:
				if (EffectUtil.IsEnable(EffectBase.Type.Chocobi_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Chocobi_ExpChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsALv1:
			case SweetsBase.SweetsType.SweetsALv2:
			case SweetsBase.SweetsType.SweetsALv3:
				if (EffectUtil.IsEnable(EffectBase.Type.Confetties_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Confetties_ExpChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsBLv1:
			case SweetsBase.SweetsType.SweetsBLv2:
			case SweetsBase.SweetsType.SweetsBLv3:
			case SweetsBase.SweetsType.MagnetSweets:
				if (EffectUtil.IsEnable(EffectBase.Type.Candys_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Candys_ExpChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsC:
				if (EffectUtil.IsEnable(EffectBase.Type.Cookies_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Cookies_ExpChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsDLv1:
			case SweetsBase.SweetsType.SweetsDLv2:
				if (EffectUtil.IsEnable(EffectBase.Type.Donuts_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Donuts_ExpChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsELv1:
			case SweetsBase.SweetsType.SweetsELv2:
			case SweetsBase.SweetsType.SweetsF:
				if (EffectUtil.IsEnable(EffectBase.Type.Cakes_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Cakes_ExpChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsGLv1:
			case SweetsBase.SweetsType.SweetsGLv2:
			case SweetsBase.SweetsType.SweetsGLv3:
				if (EffectUtil.IsEnable(EffectBase.Type.CottonCandy_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.CottonCandy_ExpChange)));
					return true;
				}
				break;
			case SweetsBase.SweetsType.SweetsHLv1:
			case SweetsBase.SweetsType.SweetsHLv2:
				if (EffectUtil.IsEnable(EffectBase.Type.Macaron_ExpChange))
				{
					AddExp(Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.Macaron_ExpChange)));
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Scores objects identified only by name; unlike the typed overloads, it counts no missions.
	/// For SweetsSetBonus, SetBonusPoint receives the calculated point value, not the raw one, and
	/// the spin marker appears when spinning.
	/// </summary>
	public void AddScore(long point, string objectName)
	{
		if (tutorialFlag)
		{
			return;
		}

		if (scoreCalculator == null)
		{
			return;
		}

		bool isSpin = RunCommon.player.isSpinning && !RunCommon.player.isDashMode;
		bool isShadowMode = RunCommon.player.isShadowMode;
		point = scoreCalculator.CalculationScore(point, objectName, isSpin, isShadowMode);
		score += point;

		// ハイスコアでBAN対策
		if (score > GameData.textData.point_cap)
		{
			score = GameData.textData.point_cap;
		}

		if (objectName == "SweetsSetBonus")
		{
			if (isSpin)
			{
				float spinBonusRate = scoreCalculator.spinningScoreRate;
				if (isShadowMode && EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Spin_Shadow))
				{
					spinBonusRate += EffectUtil.GetValue(EffectBase.Type.ScoreUp_Spin_Shadow, 10000f);
				}
				GenerateSpinBonusRate(spinBonusRate);
			}

			var setBonusPoint = RefCache.Get<SetBonusPoint>("SetBonusPoint");
			setBonusPoint.bonusPoint = point;
		}
	}

	/// <summary>
	/// Public entry for mission counting. Calls made before InitializeMissionGauge creates
	/// missionCounter are dropped.
	/// </summary>
	public void CountUpObject(string objectName)
	{
		if (missionCounter == null)
		{
			return;
		}
		missionCounter.CountUpObject(objectName);
	}

	public void CountUpObject(string objectName, RunSetting.Enemy enemyType)
	{
		if (missionCounter == null)
		{
			return;
		}
		missionCounter.CountUpObject(objectName, enemyType);
	}

	public void CountUpObject(string objectName, SweetsBase.SweetsType sweetsType)
	{
		if (missionCounter == null)
		{
			return;
		}
		missionCounter.CountUpObject(objectName, sweetsType);
	}

	/// <summary>
	/// Sweets collected in fire mode are not counted. sweetsCount feeds the ground level-up check
	/// in RunModeUpdate and is reset by the first RunModeEnter.
	/// </summary>
	public void AddSweetsCount(int count)
	{
		if (isFireMode)
		{
			return;
		}
		sweetsCount += count;
	}

	/// <summary>
	/// Fills the fire gauge outside fire mode unless NoFire_SweetsScorex10 is enabled. The
	/// multiplier is 1 plus the two bar-up values from EffectUtil.GetValue, each called with 10000
	/// as its second argument, and the total is capped at firePointNorma. Example: 10 points with a
	/// multiplier of 1.5 add 15; at a norma of 600 the total stops at 600, which RunModeUpdate
	/// treats as full.
	/// </summary>
	public void AddFirePoint(int point)
	{
		if (isFireMode)
		{
			return;
		}

		if (EffectUtil.IsEnable(EffectBase.Type.NoFire_SweetsScorex10))
		{
			return;
		}

		var runParameter = RunParameter.instance;

		float equipBarUp = 1f;

		equipBarUp += EffectUtil.GetValue(EffectBase.Type.BarUp_FireMode, 10000f);
		equipBarUp += EffectUtil.GetValue(EffectBase.Type.BarUp_FireMode_x2, 10000f);

		firePoint += point * equipBarUp;
		firePoint = Mathf.Min(runParameter.firePointNorma, firePoint);
	}

	/// <summary>
	/// Sends medals to medal or adultMedal so each later gets its own GetMedal_Up rate at death.
	/// Without the adult skill they go to medal, and with only the adult skill to adultMedal. With
	/// both, they go to adultMedal only when the adult value is strictly larger. Zero is ignored.
	/// </summary>
	public void AddMedal(int point)
	{
		if(point == 0)
			return;

		var skillEffect = RunParameter.instance.skillEffect;
		var adultSkillEffect = RunParameter.instance.adultSkillEffect;

		// 両方ならメダル
		if (!EffectUtil.IsEnableAdultSkill(EffectBase.Type.GetMedal_Up))
		{
			medal += point;
		}
		// 大人のみならこっそりメダル
		else if (!EffectUtil.IsEnableSkill(EffectBase.Type.GetMedal_Up))
		{
			adultMedal += point;
		}
		// メダルアップがあって大人強化のほうが大きいならこっそりメダル
		else if (adultSkillEffect[EffectBase.Type.GetMedal_Up].value > skillEffect[EffectBase.Type.GetMedal_Up])
		{
			adultMedal += point;
		}
		// それ以外ならメダル
		else
		{
			medal += point;
		}
	}

	/// <summary>
	/// exp is posted as run_exp after the weekday bonus and the run_exp_cap clamp.
	/// </summary>
	public void AddExp(int point)
	{
		if(point == 0)
			return;

		exp += point;
	}

	/// <summary>
	/// UFO編成時はUFO以外の敵が通常状態を解除
	/// 通常編成ならUFO含めて全員削除
	/// </summary>
	public void ClearEnemies()
	{
		EnemyContainers.ClearEnemies();
	}

	public void ClearEnemiesWithoutUFO()
	{
		EnemyContainers.ClearEnemiesWithoutUFO();
	}

	/// <summary>
	/// Given to the resurrection dialog through RefCache as its cancel callback; it leads through
	/// CancelResurrection to the result.
	/// </summary>
	public void CancelResurrection()
	{
		stateMachine.SetState(State.CancelResurrection);
	}

	/// <summary>
	/// The dialog's start callback. It marks the result form's run_mutate and begins the rebuild at
	/// RefreshGameSettings.
	/// </summary>
	public void StartResurrection()
	{
		runMutateMode = true;
		stateMachine.SetState(State.RefreshGameSettings);
	}

	/// <summary>
	/// When an adult's falling-object skill ends, finds the matching factory by name and
	/// deactivates it. If the same effect also comes from a regular skill, the factory keeps
	/// running. Any other effect does nothing.
	/// </summary>
	public void StopAdultFallObject(EffectBase.Type effect)
	{
		var runParameter = RunParameter.instance;
		if (runParameter.skillEffect.ContainsKey(effect))
		{
			// skillで既に常駐処理 : 止めない
			return;
		}

		GameObject factory = null;

		switch (effect)
		{
			case EffectBase.Type.FallObject_Heart:
				factory = GameObject.Find("HeartFactory");
				break;
			case EffectBase.Type.FallObject_BuriBuri:
				factory = GameObject.Find("BuriBuriFactory");
				break;
			case EffectBase.Type.FallObject_Yumergy:
				factory = GameObject.Find("YumergyFactory");
				break;
		}

		if (factory)
		{
			factory.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the countdown of every Starting_Barrier adult to 0. On the next frame RunModeUpdate
	/// adds the fading icon if it was not yet added, and on the frame after, with the counter below
	/// zero, it finishes the skill.
	/// </summary>
	public void AdultCharacterAnimationSecondZero()
	{
		for (var i = 0; i < adultController.Length; ++i)
		{
			if (adultController[i] == null)
			{
				continue;
			}

			if (adultController[i].effect_id != EffectBase.Type.Starting_Barrier)
			{
				continue;
			}

			adultTimeCounter[i] = 0;
		}
	}

	/// <summary>
	/// Replaces the Last_Spurt adult's countdown, which RunModeEnter started at 172800 s, with
	/// endDashTime seconds, so the usual four-second fade and finish follow.
	/// </summary>
	public void AdultLastSpurtIconFinish(float endDashTime)
	{
		for (var i = 0; i < adultController.Length; ++i)
		{
			if (adultController[i] == null)
			{
				continue;
			}

			if (adultController[i].effect_id != EffectBase.Type.Last_Spurt)
			{
				continue;
			}

			adultTimeCounter[i] = endDashTime;
		}
	}

	/// <summary>
	/// Sets the FirstDashUp adult's countdown to 1 s. Being under the 4 s mark, it fades at once
	/// and finishes about a second later.
	/// </summary>
	public void AdultFirstRocketSkillTimeSet()
	{
		for (var i = 0; i < adultController.Length; ++i)
		{
			if (adultController[i] == null)
			{
				continue;
			}

			if (adultController[i].effect_id != EffectBase.Type.FirstDashUp)
			{
				continue;
			}

			adultTimeCounter[i] = 1;	// FirstDashUp入った場合は１秒にしておく
		}
	}

	/// <summary>
	/// Nulls effectparams and starts DownloadEffectParams, which ApplyGameSettingsUpdate polls. The
	/// start-dash icon stays visible only when Starting_Rocket / 100 is positive, and the barrier
	/// icon only when the floored Starting_Barrier is positive. Both icons must already be in
	/// RefCache from InitializeReferenceImpl.
	/// </summary>
	protected virtual void ApplyGameSettingsEnter()
	{
		var settings = RunParameter.instance;

		bool startDashIconDisplay = false;
		settings.effectparams = null;
		StartCoroutine("DownloadEffectParams");
		if (settings.skillEffect.ContainsKey(EffectBase.Type.Starting_Rocket))
		{
			var startDashSecond = settings.skillEffect[EffectBase.Type.Starting_Rocket] / 100f;
			startDashIconDisplay = startDashSecond > 0;
		}

		if (!startDashIconDisplay)
		{
			GameObject startDashIconObject = RefCache.Get<GameObject>("StartDashIconObject");
			startDashIconObject.SetActive(false);
		}

		bool barrierIconDisplay = false;
		if (settings.skillEffect.ContainsKey(EffectBase.Type.Starting_Barrier))
		{
			int startBarrierValue = Mathf.FloorToInt(settings.skillEffect[EffectBase.Type.Starting_Barrier]);
			barrierIconDisplay = startBarrierValue > 0;
		}

		if (!barrierIconDisplay)
		{
			var barrierIconObject = RefCache.Get<GameObject>("BarrierIconObject");
			barrierIconObject.SetActive(false);
		}
	}

	/// <summary>
	/// Waits for the effect parameters, then initializes RunParameter from the inspector defaults
	/// and applies them. Factories are created from Resources when the settings need them, and are
	/// named so later code can find them with GameObject.Find. The grilled and drop-sweets
	/// factories get a disabled LifeController that RunModeEnter enables, so their lifetime counts
	/// from the start of the run, not from loading.
	/// </summary>
	protected virtual void ApplyGameSettingsUpdate()
	{
		ProgressBarUpdate();

		var settings = RunParameter.instance;

		if (settings.effectparams == null)
		{
			return;
		}

		var args = new RunParameter.InitizalizeParameters();
		args.spinningScoreRate		= defaultSpinningScoreRate;
		args.fireDuration			= defaultFireDuration;
		args.firePointNorma			= defaultFirePointNorma;
		args.dashDuration			= defaultDashDuration;
		args.ladderDuration			= defaultLadderDuration;
		args.magnetDuration			= defaultMagnetDuration;
		args.giantDuration			= defaultGiantDuration;
		args.shadowDuration			= defaultShadowDuration;
		args.barrierHP				= defaultBarrierHP;
		args.reviveHP				= defaultReviveHP;

		settings.Initialize(args);
		settings.ApplyRunParameter();

		if (settings.needHeartFactory)
		{
			var heartFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/HeartFactory"));
			heartFactory.name = "HeartFactory";
		}

		if (settings.needBuriBuriFactory)
		{
			var buriBuriFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/BuriBuriFactory"));
			buriBuriFactory.name = "BuriBuriFactory";
		}

		if (settings.needYumergyFactory)
		{
			var yumergyFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/YumergyFactory"));
			yumergyFactory.name = "YumergyFactory";
		}

		// Grilled Factory
		if (settings.grilledFactoryLifeTime > 0.0f)
		{
			var grilledFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/DropGrilledFactory"));
			grilledFactory.name = "DropGrilledFactory";
			var lifeController = grilledFactory.AddComponent<LifeController>();
			lifeController.life = settings.grilledFactoryLifeTime;
			lifeController.isDestroy = true;
			lifeController.enabled = false;
		}

		// Chocobi Factory
		if (settings.chocobiFactoryLifeTime > 0.0f)
		{
			var chocobiFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/DropSweetsFactory"));
			chocobiFactory.name = "DropSweetsFactory";
			var lifeController = chocobiFactory.AddComponent<LifeController>();
			lifeController.life = settings.chocobiFactoryLifeTime;
			lifeController.isDestroy = true;
			lifeController.enabled = false;
		}

		stateMachine.SetState(State.InitializeArea);
	}

	/// <summary>
	/// Moves the player to y = -128; InitializeRunModeUpdate places it at y = 1 just before the
	/// run.
	/// </summary>
	protected virtual void ApplyGameSettingsExit()
	{
		Vector3 playerPosition = RunCommon.player.transform.position;
		playerPosition.y = -128;
		RunCommon.player.transform.position = playerPosition;
		progressRatio = 6;
	}

	/// <summary>
	/// Hides the board at once and fades the camera out. CancelResurrectionUpdate waits for the
	/// fade to finish before closing the resurrection view and sending the result.
	/// </summary>
	protected virtual void CancelResurrectionEnter()
	{
		Transform board = RefCache.Get<GameObject>("RunUICameraObject").transform.Find("Board");
		FadeController fade = board.GetComponent<FadeController>();
		fade.ForceFadeOutQuick();
		RunCommon.camera.fade.FadeOut();
	}

	protected virtual void CancelResurrectionUpdate()
	{
		if (RunCommon.camera.fade.IsFinishFadeOut())
		{
			showResurrectionView = false;
			stateMachine.SetState(State.SendResultScore);
		}
	}

	/// <summary>
	/// Runs a collection, waits for pending finalizers, then collects again so that objects freed
	/// by finalizers are also reclaimed. Without a GameData-tagged object the scene goes to Title.
	/// The equipped card's atlas is set, and the resurrection card's atlas falls back to it when
	/// MutateCardID is 0. Each card id must have a cosplay_base row.
	/// </summary>
	protected virtual void CheckPlayableEnter()
	{
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();

		if (!GameObject.FindWithTag("GameData"))
		{
			SceneLoader.LoadLevel("Title");
			return;
		}

		var atlasSettings = gameObject.AddComponent<RunAtlasSettings>();
		string equipCardID	= GameData.userData.GetInt(Api.Key.EquipCardID).ToString();
		string mutateCardID= GameData.userData.GetInt(Api.Key.MutateCardID).ToString();

		var equipCosPlayBase = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find((s) => s["card_id"] == equipCardID);
		atlasSettings.equipCardAtlasID = equipCosPlayBase.index_atlas.ToString();

		if (mutateCardID != "0")
		{
			var mutateCosPlayBase = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find((s) => s["card_id"] == mutateCardID);
			atlasSettings.mutateCardAtlasID = mutateCosPlayBase.index_atlas.ToString();
		}
		else
		{
			atlasSettings.mutateCardAtlasID = equipCosPlayBase.index_atlas.ToString();
		}

		AudioPlayer.PreLoad("PreLoadRunAudioList");

		stateMachine.SetState(State.StartLoadingView);
	}

	/// <summary>
	/// Keeps the normal run logic going during fire mode and switches to FireToRun once endFireTime
	/// has passed.
	/// </summary>
	protected virtual void FireModeUpdate()
	{
		if (endFireTime < Time.time)
		{
			stateMachine.SetState(State.FireToRun);
		}
		RunModeUpdate();
	}

	protected virtual void FireToRunEnter()
	{
		RunCommon.camera.fade.FadeIn();
	}

	/// <summary>
	/// Once the fade-in completes, ends fire mode on the ground, player, supporters and camera,
	/// matches the player's speed to the ground unless dead, resets firePoint and returns to
	/// RunMode. Run logic keeps updating during the fade.
	/// </summary>
	protected virtual void FireToRunUpdate()
	{
		if (RunCommon.camera.fade.IsFinishFadeIn())
		{
			RunCommon.ground.EndFireMode();

			RunCommon.player.EndFireMode();

			if (!RunCommon.player.IsDead())
			{
				RunCommon.player.velocityX = RunCommon.ground.velocityX;
			}

			for (int i = 0; i < 3; ++i)
			{
				if (supporterController[i])
				{
					supporterController[i].EndFireMode();
				}
			}

			RunCommon.camera.EndFireMode();

			isFireMode = false;
			firePoint = 0;

			stateMachine.SetState(State.RunMode);
		}
		RunModeUpdate();
	}

	/// <summary>
	/// Leaving fire mode clears enemies, restores the main background, fades back out and restarts
	/// the run BGM.
	/// </summary>
	protected virtual void FireToRunExit()
	{
		ClearEnemies();
		BackgroundSpriteController.ChangeToMain();
		RunCommon.camera.fade.FadeOut();
		AudioPlayer.PlayBGM("RunA");
	}

	/// <summary>
	/// One step per frame. The first call only finds AreaSettings. Then the area numbers are set
	/// (progress 8), then ChangeBG is retried each frame until it returns true (progress 9).
	/// Finally AreaSettings is destroyed and loading moves to InitializeStage.
	/// </summary>
	protected virtual void InitializeAreaUpdate()
	{
		ProgressBarUpdate();

		if (!areaSettings)
		{
			var areaSettingsObject = GameObject.Find("AreaSettings");
			areaSettings = areaSettingsObject.GetComponent<AreaSettings>();
			return;
		}

		if (progressRatio < 7)
		{
			areaSettings.SetAreaNo();
			areaSettings.SetFireAreaNo();
			progressRatio = 8;
		}
		else if (progressRatio < 9)
		{
			if (!areaSettings.ChangeBG())
			{
				return;
			}
			progressRatio = 9;
		}
		else
		{
			areaSettings = null;
			Destroy(GameObject.Find("AreaSettings"));
			stateMachine.SetState(State.InitializeStage);
		}
	}

	/// <summary>
	/// Starts creating the player asynchronously, with colliders off until the run begins and a
	/// synchronous fallback to card 1000 on error. It then prepares InitializeReferenceImpl for
	/// InitializeReferenceUpdate. When adultReleased is set, adults for the non-zero cheer seats
	/// are created, as bare objects when effects are off. Supporters for the equipped character
	/// load asynchronously, and each callback registers a numbered RefCache key that
	/// InitializeReferenceImpl waits for.
	/// </summary>
	protected virtual void InitializeReferenceEnter()
	{
		int cosPlayID = GameData.userData.GetInt(Api.Key.EquipCardID);
		GetComponent<PlayerFactory>().CreateAsync(cosPlayID, (GameObject instance) =>
			{
				var controller = instance.GetComponent<PlayerController>();
				RefCache.Set("PlayerController", controller);
				instance.GetComponent<BoxCollider2D>().enabled = false;
				instance.GetComponent<CircleCollider2D>().enabled = false;
				GalmeNo.AssetLoader.Unload(instance.name);
			},
			(string errorMessage) =>
			{
				var instance = GetComponent<PlayerFactory>().Create(1000);
				var controller = instance.GetComponent<PlayerController>();
				RefCache.Set("PlayerController", controller);
			});
		coroutine__ = InitializeReferenceImpl();

		if (adultReleased)
		{
			var adultFactory = GetComponent<AdultFactory>();
			var yell1AdultId = 0;
			var yell2AdultId = 0;
			var yell3AdultId = 0;
			
			if (GameData.userData.HasKey(Api.Key.YellSeat1AdultId))
			{
				yell1AdultId = GameData.userData.GetInt(Api.Key.YellSeat1AdultId);
			}
			
			if (GameData.userData.HasKey(Api.Key.YellSeat2AdultId))
			{
				yell2AdultId = GameData.userData.GetInt(Api.Key.YellSeat2AdultId);
			}
			
			if (GameData.userData.HasKey(Api.Key.YellSeat3AdultId))
			{
				yell3AdultId = GameData.userData.GetInt(Api.Key.YellSeat3AdultId);
			}
			
			var yellAdultIds = new List<int>();
			
			if (yell1AdultId != 0)
			{
				yellAdultIds.Add(yell1AdultId);
			}
			
			if (yell2AdultId != 0)
			{
				yellAdultIds.Add(yell2AdultId);
			}
			
			if (yell3AdultId != 0)
			{
				yellAdultIds.Add(yell3AdultId);
			}
			
			if (yellAdultIds != null)
			{
				var length = yellAdultIds.Count;
				adultMenberCount = yellAdultIds.Count;
				
				for (var i = 0; i < length; i++)
				{
					var index = i;
					// Index 0 uses the key AdultRunController and later indices
					// AdultRunController2 and AdultRunController3; the supporter keys below follow
					// the same pattern.
					var reName = string.Format("AdultRunController{0}", (index > 0) ? (index + 1).ToString() : string.Empty);

					if (GameData.effectSetting == GameData.EffectSetting.off)
					{
						var instanceName = string.Format("Adult{0}", yellAdultIds[index]);
						var circle = new GameObject(instanceName);
						circle.AddComponent<AdultRunController>();
						adultController[index] = circle.GetComponent<AdultRunController>();
						adultController[index].adult_id = yellAdultIds[index];
						RefCache.Set(reName, adultController[index]);
					}
					else
					{
						var instance = adultFactory.Create(yellAdultIds[index]);
						
						adultController[index] = instance.GetComponent<AdultRunController>();
						adultController[index].adult_id = yellAdultIds[index];
						RefCache.Set(reName, adultController[index]);
					}
				}
			}
		}

		int equipSupporterID = GameData.userData.GetInt(Api.Key.EquipCharacterID);
		if (equipSupporterID == 0)
		{
			return;
		}

		int[] supporterIDs = null;
		foreach (SupporterBase row in GameData.masterData.GetList("supporter_base"))
		{
			if (row.character_id != equipSupporterID)
			{
				continue;
			}
			supporterIDs = row.SupporterIdList();
			break;
		}

		var factory = GetComponent<SupporterFactory>();
		var supporterCount = supporterIDs.Length;
		// frameOffset = 12 − (count − 1) × 5, multiplied by the slot number: a single supporter
		// gets 12, and three get 2, 4 and 6. Each later supporter also sorts one layer further
		// back.
		var frameOffset = 12 - ((supporterCount - 1) * 5);
		for (var i = 0; i < supporterCount; ++i)
		{
			var index = i;
			var key = string.Format("SupporterRunController{0}", (index > 0) ? (index + 1).ToString() : string.Empty);
			factory.CreateAsync(supporterIDs[index], (GameObject instance) =>
				{
					supporterController[index] = instance.GetComponent<SupporterRunController>();
					supporterController[index].frameOffset = frameOffset * (index + 1);
					var spriteRenderer = instance.GetComponent<SpriteRenderer>();
					spriteRenderer.sortingOrder = spriteRenderer.sortingOrder - index; // 重なり順.
					RefCache.Set(key, supporterController[index]);
					GalmeNo.AssetLoader.Unload(instance.name);
				},
				(string errorMessage) =>
				{
					Debug.Log("error=" + errorMessage);
				});
		}
	}

	/// <summary>
	/// Advances InitializeReferenceImpl one step per frame. The while returns after the first
	/// successful MoveNext, so it acts as an if. When the enumerator ends, it is disposed and
	/// loading moves to ApplyGameSettings. The yielded numbers are never read.
	/// </summary>
	protected virtual void InitializeReferenceUpdate()
	{
		ProgressBarUpdate();

		while (coroutine__.MoveNext())
		{
			return;
		}

		coroutine__.Dispose();
		coroutine__ = null;

		stateMachine.SetState(State.ApplyGameSettings);
	}

	protected virtual void InitializeReferenceExit()
	{
		progressRatio = 5;
	}

	/// <summary>
	/// Registers the scene references in order. Each loop retries every frame until its RefCache
	/// key exists, so later steps can rely on earlier ones. It waits until RunCommon.player is set
	/// before binding the ground to the player's transform, then waits for one key per supporter
	/// and for SupporterScorePoint. With no equipped supporter it ends after the ground.
	/// </summary>
	protected virtual IEnumerator<float> InitializeReferenceImpl()
	{
		while (!RefCache.Contains("PoolContainer"))
		{
			RefCache.Set("PoolContainer", (GameObject)Instantiate(poolContainerPrefabs));
			yield return 1;
		}

		while (!RefCache.Contains("RunSceneController"))
		{
			RefCache.Set("RunSceneController", GetComponent<RunSceneController>());
			yield return 2;
		}

		while (!RefCache.Contains("TouchController"))
		{
			var touchControllerObject = GameObject.FindWithTag("TouchController");
			if (touchControllerObject == null)
			{
				touchControllerObject = (GameObject)Instantiate(touchControllerPrefabs);
			}

			if (touchControllerObject != null)
			{
				var touchController = touchControllerObject.GetComponent<TouchController>();
				RefCache.Set("TouchController", touchController);
			}
			yield return 3;
		}

		// Found before the UI child lookups below, which all search under it.
		GameObject runUICameraObject = null;
		while (!RefCache.Contains("RunUICameraObject"))
		{
			runUICameraObject = GameObject.Find("RunUICamera");
			if (runUICameraObject != null)
			{
				RefCache.Set("RunUICameraObject", runUICameraObject);
			}
			yield return 5;
		}

		while (!RefCache.Contains("MileageRenderer"))
		{
			var mileageRendererTransform = runUICameraObject.transform.Find("MileageBoard/MileageRenderer");
			if (mileageRendererTransform != null)
			{
				mileageRenderer = mileageRendererTransform.GetComponent<SpriteText>();
				RefCache.Set("MileageRenderer", mileageRenderer);
			}
			yield return 6;
		}

		while (!RefCache.Contains("ScoreRenderer"))
		{
			var scoreRendererTransform = runUICameraObject.transform.Find("ScoreBoard/ScoreRenderer");
			if (scoreRendererTransform != null)
			{
				scoreRenderer = scoreRendererTransform.GetComponent<SpriteText>();
				RefCache.Set("ScoreRenderer", scoreRenderer);
			}
			yield return 7;
		}

		while (!RefCache.Contains("FireGaugeController"))
		{
			var fireGaugeTransform = runUICameraObject.transform.Find("FireGauge");
			if (fireGaugeTransform != null)
			{
				fireGaugeController = fireGaugeTransform.GetComponent<GaugeController>();
				RefCache.Set("FireGaugeController", fireGaugeController);
			}
			yield return 8;
		}

		while (!RefCache.Contains("MissionGaugeController"))
		{
			var missionGaugeTransform = runUICameraObject.transform.Find("MissionGauge");
			if (missionGaugeTransform != null)
			{
				missionGaugeController = missionGaugeTransform.GetComponent<GaugeController>();
				RefCache.Set("MissionGaugeController", missionGaugeController);
			}
			yield return 9;
		}

		while (!RefCache.Contains("StartDashIconObject"))
		{
			var startDashIconObject = runUICameraObject.transform.Find("StartDashIcon");
			if (startDashIconObject != null)
			{
				RefCache.Set("StartDashIconObject", startDashIconObject.gameObject);
			}
			yield return 10;
		}

		while (!RefCache.Contains("BarrierIconObject"))
		{
			var barrierIconObject = runUICameraObject.transform.Find("BarrierIcon");
			if (barrierIconObject != null)
			{
				RefCache.Set("BarrierIconObject", barrierIconObject.gameObject);
			}
			yield return 11;
		}

		while (!RefCache.Contains("SetBonusPoint"))
		{
			var setBonusPointObject = GameObject.Find("SetBonusPoint");
			if (setBonusPointObject != null)
			{
				RefCache.Set("SetBonusPoint", setBonusPointObject.GetComponent<SetBonusPoint>());
			}
			yield return 12;
		}

		while (!RefCache.Contains("PauseButtonController"))
		{
			pauseButton = GameObject.Find("PauseButton").GetComponent<PauseButtonController>();
			RefCache.Set("PauseButtonController", pauseButton);
			yield return 13;
		}

		while (!RefCache.Contains("CameraController"))
		{
			var runCameraObject = GameObject.FindWithTag("SubCamera");
			var cameraController = runCameraObject.GetComponent<CameraController>();
			RefCache.Set("CameraController", cameraController);
			yield return 14;
		}

		while (RunCommon.player == null)
		{
			yield return 15;
		}

		while (!RefCache.Contains("GroundController"))
		{
			var groundGenerator = GameObject.FindWithTag("GroundGenerator");
			if (groundGenerator == null)
			{
				groundGenerator = (GameObject)Instantiate(groundGeneratorPrefabs);
			}

			if (groundGenerator != null)
			{
				var groundController = groundGenerator.GetComponent<GroundController>();
				if (groundController != null)
				{
					groundController.playerTransform = RunCommon.player.transform;
					RefCache.Set("GroundController", groundController);
				}
			}
			yield return 16;
		}

		int supporterID = GameData.userData.GetInt(Api.Key.EquipCharacterID);
		if (supporterID == 0)
		{
			yield break;
		}
		
		int[] supporterIDs = null;
		foreach (SupporterBase row in GameData.masterData.GetList("supporter_base"))
		{
			if (row.character_id != supporterID)
			{
				continue;
			}
			supporterIDs = row.SupporterIdList();
			break;
		}

		while (!RefCache.Contains("SupporterRunController"))
		{
			yield return 17;
		}
		if (supporterIDs.Length >= 2)
		{
			while (!RefCache.Contains("SupporterRunController2"))
			{
				yield return 18;
			}
		}
		if (supporterIDs.Length == 3)
		{
			while (!RefCache.Contains("SupporterRunController3"))
			{
				yield return 19;
			}
		}

		while (!RefCache.Contains("SupporterScorePoint"))
		{
			var supporterScorePointObject = GameObject.Find("SupporterScorePoint");
			if (supporterScorePointObject != null)
			{
				var supporterScorePoint = supporterScorePointObject.GetComponent<SupporterScorePoint>();
				RefCache.Set("SupporterScorePoint", supporterScorePoint);
			}
			yield return 20;
		}
	}

	/// <summary>
	/// Fades in; InitializeResurrectionUpdate waits for the fade to finish before opening the
	/// dialog.
	/// </summary>
	protected virtual void InitializeResurrectionEnter()
	{
		RunCommon.camera.fade.FadeIn();
	}

	/// <summary>
	/// Once faded in, opens the resurrection dialog a single time. A death during fire mode first
	/// ends fire mode everywhere and restores the run BGM. The callbacks and display values reach
	/// MutateModeController through RefCache keys, with numbers as strings. Mileage logging stops
	/// until ReturnRunModeUpdate restarts it.
	/// </summary>
	protected virtual void InitializeResurrectionUpdate()
	{
		if (!RunCommon.camera.fade.IsFinishFadeIn())
		{
			return;
		}

		// 既に表示中なら開かせない
		if (showResurrectionView)
		{
			return;
		}

		if (isFireMode)
		{
			// スキップ
			RunCommon.ground.EndFireMode();
			RunCommon.player.EndFireMode();

			for (int i = 0; i < 3; ++i)
			{
				if (supporterController[i])
				{
					supporterController[i].EndFireMode();
				}
			}

			RunCommon.camera.EndFireMode();
			isFireMode					= false;
			firePoint = 0.0f;

			AudioPlayer.PlayBGM("RunA");
		}

		Transform board		= RefCache.Get<GameObject>("RunUICameraObject").transform.Find("Board");
		FadeController fade = board.GetComponent<FadeController>();
		fade.ForceFadeInQuick();

		// mutateコントローラのリフレクション用に設定
		var onClickMutateCancel = new OnClickMutateCancel(CancelResurrection);
		var onClickMutateStart = new OnClickMutateStart(StartResurrection);
		RefCache.Set("MutateModeController.onClickMutateCancel", onClickMutateCancel);
		RefCache.Set("MutateModeController.onClickMutateStart", onClickMutateStart);
		RefCache.Set("MutateModeController.currentScore.ToString", currentResultScore.ToString());
		RefCache.Set("MutateModeController.highScore.ToString", bestScore.ToString());
		RefCache.Set("MutateModeController.price.ToString", resurrectionPrice.ToString());
		RefCache.Set("MutateModeController.resurrectionKinds", resurrectionKinds);
		RefCache.Set("MutateModeController.resurrectionType", ((int)resurrectionType).ToString());

		// Mutate modeを表示
		RunDialogController.SetOnClosedLastDialog(null);
		RunDialogController.ShowDialogImmediate("Mutate/MutateMode", null); // 自分でClearするため
		AudioUtil.PlaySingleVoice("say_mutate");

		// 各種パラメータ更新.
		showResurrectionView = true;

		// Logging止める
		this.Publish("MileageLogger.LoggingStop");
	}

	/// <summary>
	/// The last loading steps, one per frame: first ground group (91), mission gauge (92), waits
	/// for audio preload (93) and atlases (94), a collection split over three frames (95, 96), then
	/// one point per frame up to 100. When the shown bar also reaches 100, the start skills are
	/// applied, the player is placed at y = 1 with colliders on, the loading references are
	/// dropped, the ScoreCalculator and MileageLogger are created, and RunMode begins.
	/// </summary>
	protected virtual void InitializeRunModeUpdate()
	{
		ProgressBarUpdate();

		if (progressRatio < 91)
		{
			RunCommon.ground.SetFirstGroup();
			progressRatio = 91;
		}
		else if (progressRatio < 92)
		{
			InitializeMissionGauge();
			progressRatio = 92;
		}
		else if (progressRatio < 93)
		{
			if (AudioPlayer.isPreloaded)
			{
				progressRatio = 93;
			}
		}
		else if (progressRatio < 94)
		{
			if (!AtlasLoaderBase.isFinishLoad)
			{
				return;
			}
			System.GC.Collect();
			progressRatio = 94;
		}
		else if (progressRatio < 95)
		{
			System.GC.WaitForPendingFinalizers();
			progressRatio = 95;
		}
		else if (progressRatio < 96)
		{
			System.GC.Collect();
			progressRatio = 96;
		}
		else if (progressRatio < 100)
		{
			progressRatio++;
		}
		else if (progressDisplay == 100)
		{
			var settings = RunParameter.instance;

			// StartSkillをセットする.
			if (EffectUtil.IsEnable(EffectBase.Type.Starting_Revive))
			{
				RunCommon.player.SetReviveHP(Mathf.FloorToInt(
					EffectUtil.GetValue(EffectBase.Type.Starting_Revive)
				));
			}

			if (EffectUtil.IsEnableSkill(EffectBase.Type.Starting_Barrier))
			{
				RunCommon.player.StartBarrierMode(
					Mathf.FloorToInt(settings.skillEffect[EffectBase.Type.Starting_Barrier])
				);
			}

			if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Starting_Barrier))
			{
				RunCommon.player.StartAdultBarrierMode(
					Mathf.FloorToInt(settings.adultSkillEffect[EffectBase.Type.Starting_Barrier].value)
				);
			}

			if (EffectUtil.IsEnable(EffectBase.Type.Starting_Rocket))
			{
				// Starting_Rocket is read with 100 as the second argument; a positive value also
				// counts a StartDash mission object.
				float value = EffectUtil.GetValue(EffectBase.Type.Starting_Rocket, 100f);
				RunCommon.player.SetStartDashTime(value);

				if (value > 0)
				{
					CountUpObject("StartDash");
				}
			}

			if (EffectUtil.IsEnable(EffectBase.Type.Starting_Ladder))
			{
				RunCommon.player.SetStartLadderTime(
					EffectUtil.GetValue(EffectBase.Type.Starting_Ladder, 100f)
				);
			}

			if (EffectUtil.IsEnable(EffectBase.Type.Starting_Gigantic))
			{
				RunCommon.player.SetStartGigantTime(
					EffectUtil.GetValue(EffectBase.Type.Starting_Gigantic, 100f)
				);
			}

			if (EffectUtil.IsEnable(EffectBase.Type.Starting_Shadow))
			{
				RunCommon.player.SetStartShadowTime(
					EffectUtil.GetValue(EffectBase.Type.Starting_Shadow, 100f)
				);
			}

			// 見栄え位置調整
			Vector3 position	= RunCommon.player.transform.position;
			position.y			= 1f;
			RunCommon.player.transform.position = position;

			// 描画
			RunCommon.player.transform.GetComponent<BoxCollider2D>().enabled	= true;
			RunCommon.player.transform.GetComponent<CircleCollider2D>().enabled = true;

			RefCache.Remove("LoadingUI");
			RefCache.Remove("Loading");
			loadingUI = null;
			mutateMode = false;
			runMutateMode = false;

			scoreCalculator = new ScoreCalculator(
				settings.spinningScoreRate,
				settings.skillEffect,
				settings.adultSkillEffect
			);

			AudioPlayer.StopBGM();
			AudioPlayer.StopLoopSE();

			gameObject.AddComponent<MileageLogger>();

			stateMachine.SetState(State.RunMode);
		}
	}

	/// <summary>
	/// Maps ground preload progress from 0..1 onto loading 9..89, then 90 when done. Example:
	/// progress 0.5 gives 9 + 40 = 49. At 90, unused assets are unloaded and InitializeRunMode
	/// follows.
	/// </summary>
	protected virtual void InitializeStageUpdate()
	{
		ProgressBarUpdate();

		if (progressRatio < 90)
		{
			float progress = RunCommon.ground.PreLoad();
			if (progress < 1)
			{
				progressRatio = 9 + Mathf.FloorToInt(80 * progress);
			}
			else
			{
				progressRatio = 90;
			}
		}
		else
		{
			Util.UnloadUnusedAssets();
			stateMachine.SetState(State.InitializeRunMode);
		}
	}

	/// <summary>
	/// RunDataUpdate sets the next state itself.
	/// </summary>
	protected virtual void OverwriteRunSettingsEnter()
	{
		StartCoroutine("RunDataUpdate");
	}

	/// <summary>
	/// First resurrection step. It restores the main background, destroys the falling-object
	/// factories from the first life, refreshes the parameters and loads the extra ground data.
	/// ReturnRunModeUpdate creates the factories again from the refreshed settings.
	/// </summary>
	protected virtual void RefreshGameSettingsEnter()
	{
		BackgroundSpriteController.ChangeToMain();

		var settings = RunParameter.instance;
		if (settings.needHeartFactory)
		{
			var factory = GameObject.Find("HeartFactory");
			Destroy(factory);
		}

		if (settings.needBuriBuriFactory)
		{
			var factory = GameObject.Find("BuriBuriFactory");
			Destroy(factory);
		}

		if (settings.needYumergyFactory)
		{
			var factory = GameObject.Find("YumergyFactory");
			Destroy(factory);
		}

		settings.RefreshParameter();
		RunCommon.ground.ExtraLoad();
	}

	/// <summary>
	/// Same initialization as ApplyGameSettingsUpdate, but applies the resurrection parameters
	/// before moving to RefreshReference.
	/// </summary>
	protected virtual void RefreshGameSettingsUpdate()
	{
		var settings = RunParameter.instance;

		var args = new RunParameter.InitizalizeParameters();
		args.spinningScoreRate		= defaultSpinningScoreRate;
		args.fireDuration			= defaultFireDuration;
		args.firePointNorma			= defaultFirePointNorma;
		args.dashDuration			= defaultDashDuration;
		args.ladderDuration			= defaultLadderDuration;
		args.magnetDuration			= defaultMagnetDuration;
		args.giantDuration			= defaultGiantDuration;
		args.shadowDuration			= defaultShadowDuration;
		args.barrierHP				= defaultBarrierHP;
		args.reviveHP				= defaultReviveHP;

		settings.Initialize(args);
		settings.ApplyResurrectionParameter();

		stateMachine.SetState(State.RefreshReference);
	}

	/// <summary>
	/// Clears enemies, ground groups and adults, then creates the player for the resurrection card.
	/// PlayerRefresh is the success callback and also completes the fallback, which uses card 1000
	/// renamed after the resurrection card. RefreshReferenceUpdate is empty, so the state waits
	/// until PlayerRefresh moves on.
	/// </summary>
	protected virtual void RefreshReferenceEnter()
	{
		// 敵を一旦削除する
		ClearEnemies();

		RunCommon.ground.ClearGroups();

		// 大人消す
		AdultRemove();

		// プレイヤーを消して生成
		GetComponent<PlayerFactory>().CreateAsync(GameData.userData.GetInt(Api.Key.MutateCardID),
			PlayerRefresh,
			(string errorMessage) =>
			{
				GameObject instance = GetComponent<PlayerFactory>().Create(1000);
				instance.name = string.Format("Player{0}", GameData.userData.GetInt(Api.Key.MutateCardID));
				PlayerRefresh(instance);							
			});
	}

	protected virtual void RefreshReferenceUpdate()
	{
	}

	/// <summary>
	/// Swaps in the new player. cpc holds the old one; the new one goes to the camera's x at y =
	/// 32768 with its body asleep, is registered in RefCache, and gets the death distance plus 5 s
	/// of invincibility and ladder mode. Camera, ground, pause button and supporters then refresh
	/// their references, and both start icons are hidden. The old player is destroyed last, before
	/// RefreshStage.
	/// </summary>
	protected virtual void PlayerRefresh(GameObject instance)
	{
		PlayerController cpc = RunCommon.player;

		PlayerController pc = instance.GetComponent<PlayerController>();
		Vector3 playerPosition = cpc.transform.position;
		playerPosition.x = RunCommon.camera.transform.position.x;
		playerPosition.y = 32768;
		pc.transform.position = playerPosition;

		RefCache.Set("PlayerController", pc);

		pc.GetComponent<Rigidbody2D>().Sleep();

		// 死んだ時点の距離と入れ替える
		pc.SetDeadMileage(mileage);

		// 無敵
		pc.StartInvincibleMode(5.0f/*INVINCIBLE_DURATION*/);
		// ハシゴ中として扱う
		pc.StartLadderMode(5.0f/*LADDER_DURATION*/);

		RunCommon.camera.RefreshReference();
		RunCommon.ground.RefreshReference();
		pauseButton.RefreshReference();

		// サポーター情報をセットする
		for (int i = 0, length = supporterController.Length; i < length; ++i)
		{
			if (supporterController[i])
			{
				supporterController[i].RefreshReference();
			}
		}

		GameObject startDashIconObject = RefCache.Get<GameObject>("StartDashIconObject");
		GameObject barrierIconObject = RefCache.Get<GameObject>("BarrierIconObject");
		startDashIconObject.SetActive(false);
		barrierIconObject.SetActive(false);

		Destroy(cpc.gameObject);

		stateMachine.SetState(State.RefreshStage);
	}

	/// <summary>
	/// Destroys each adult object and its icon by name; the controller array keeps its entries.
	/// </summary>
	protected virtual void AdultRemove()
	{
		for (var i = 0; i < adultController.Length; ++i)
		{
			if (adultController[i] == null)
			{
				continue;
			}

			Destroy(GameObject.Find(string.Format("Adult{0}", adultController[i].adult_id.ToString())));
			Destroy(GameObject.Find(string.Format("AdultIcon{0}", (i + 1).ToString())));
		}

	}

	/// <summary>
	/// Sets the resurrection ground group, places the player 19.5 units left of the camera at y =
	/// 1, resumes through the pause button and moves to ReturnRunMode.
	/// </summary>
	protected virtual void RefreshStageUpdate()
	{
		RunCommon.ground.SetResurrectionGroup();

		Vector3 playerPosition = RunCommon.player.transform.position;
		playerPosition.x = RunCommon.camera.transform.position.x - 19.5f;
		playerPosition.y = 1f;
		RunCommon.player.transform.position = playerPosition;

		pauseButton.Play();

		stateMachine.SetState(State.ReturnRunMode);
	}

	/// <summary>
	/// Completes the resurrection. It re-applies the starting barrier and revive, resets the defeat
	/// counters, places and wakes the player, and rebuilds the ScoreCalculator from the
	/// resurrection settings. It then closes the resurrection view, marks resurrected, restarts
	/// logging, tells the UFO event about the mutation and recreates the factories. score and
	/// resultMedal carry over from the first life.
	/// </summary>
	protected virtual void ReturnRunModeUpdate()
	{
		var settings = RunParameter.instance;

		if (settings.skillEffect.ContainsKey(EffectBase.Type.Starting_Barrier))
		{
			int startBarrierValue = Mathf.FloorToInt(settings.skillEffect[EffectBase.Type.Starting_Barrier]);
			RunCommon.player.StartBarrierMode(startBarrierValue);
		}

		if (settings.skillEffect.ContainsKey(EffectBase.Type.Starting_Revive))
		{
			int startReviveValue = Mathf.FloorToInt(settings.skillEffect[EffectBase.Type.Starting_Revive]);
			RunCommon.player.SetReviveHP(startReviveValue);
		}

		defeatCount_Magnet = 0;
		defeatCount_Rocket = 0;
		defeatCount_Ladder = 0;
		defeatCount_Barrier = 0;
		defeatCount_Giant = 0;
		defeatCount_Shadow = 0;

		Vector3 playerPosition	= RunCommon.player.transform.position;
		playerPosition.x		= RunCommon.camera.transform.position.x - 19.5f;
		playerPosition.y		= 1f;
		RunCommon.player.transform.position = playerPosition;

		RunCommon.player.GetComponent<Rigidbody2D>().WakeUp();

		scoreCalculator = new ScoreCalculator(
			settings.spinningScoreRate,
			settings.skillEffect,
			settings.adultSkillEffect
		);

		Transform board = RefCache.Get<GameObject>("RunUICameraObject").transform.Find("Board");
		FadeController fade = board.GetComponent<FadeController>();
		fade.ForceFadeOutQuick();

		showResurrectionView = false;
		RunCommon.camera.fade.FadeOut();

		resurrected = true;

		// Logging再開
		this.Publish("MileageLogger.LoggingStart");

		if (RefCache.Contains("UFOEvent"))
		{
			RefCache.Get<UFOEvent>("UFOEvent").SetMutated();
		}

		if (settings.needHeartFactory)
		{
			var heartFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/HeartFactory"));
			heartFactory.name = "HeartFactory";
		}

		if (settings.needBuriBuriFactory)
		{
			var buriBuriFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/BuriBuriFactory"));
			buriBuriFactory.name = "BuriBuriFactory";
		}

		if (settings.needYumergyFactory)
		{
			var yumergyFactory = (GameObject)Instantiate(Resources.Load("Prefabs/Factorys/YumergyFactory"));
			yumergyFactory.name = "YumergyFactory";
		}

		stateMachine.SetState(State.RunMode);
	}

	/// <summary>
	/// Entered at start, after each fire mode and after resurrection, but the one-time start-up
	/// runs only while initialized is false. That start-up plays the start jingle with the run BGM
	/// 4.02 s later and one of four voices chosen by frameCount % 4, starts the timed factories and
	/// sets up the adults. Every entry matches the player's speed to the ground.
	/// </summary>
	protected virtual void RunModeEnter()
	{
		// 走行準備が出来てればスキップ.
		if (!initialized)
		{
			firePoint = 0;

			// 走行開始ジングルを再生
			AudioPlayer.PlayOneShotBGM("Jingle_Run");
			AudioPlayer.PlayDelayedBGM("RunA", 4.02f);

			switch (Time.frameCount % 4)
			{
			case 0:
				AudioUtil.PlaySingleVoice("say_start_a");
				break;
			case 1:
				AudioUtil.PlaySingleVoice("say_start_b");
				break;
			case 2:
				AudioUtil.PlaySingleVoice("say_start_c");
				break;
			case 3:
				AudioUtil.PlaySingleVoice("say_start_d");
				break;
			}
			sweetsCount = 0;

			RunCommon.touch.ClearInput();

			if (RunParameter.instance.chocobiFactoryLifeTime > 0)
			{
				var chocobiFactory = GameObject.Find("DropSweetsFactory");
				if (chocobiFactory)
				{
					var controller = chocobiFactory.GetComponent<LifeController>();
					controller.enabled = true;
				}
			}

			if (RunParameter.instance.grilledFactoryLifeTime > 0)
			{
				var grilledFactory = GameObject.Find("DropGrilledFactory");
				if (grilledFactory)
				{
					var controller = grilledFactory.GetComponent<LifeController>();
					controller.enabled = true;
				}
			}
		}

		if (!initialized)
		{
			var settings = RunParameter.instance;

			for (var i = 0; i < adultController.Length; ++i)
			{
				if (adultController[i] == null)
				{
					continue;
				}

				adultFinishFlg[i] = false;

				if (GameData.effectSetting == GameData.EffectSetting.on)
				{
					// Start distance is (i + 3 − member count) × 7, so with two adults, slots 0
					// and 1 get 7 and 14. Each further slot also starts i / 1.6 s later.
					adultController[i].SetDistance((i + (adultController.Length - adultMenberCount)) * 7.0f);
					adultController[i].RunWaitStartTime(i / 1.6f);
					adultController[i].RunStart();
				}

				//走行時のエフェクトをセットしなおす
				foreach (var skillEffect in settings.adultSkillEffect)
				{
					if (skillEffect.Value.adult_id != adultController[i].adult_id)
					{
						continue;
					}

					adultController[i].effect_id = skillEffect.Key;
				}
			}

			var effect = 0;
			List<Dictionary<string, string>> masterData = GameData.masterData.GetList("adult_effect");

			var voiceControl = GetComponent<AdultVoiceController>();

			// Each adult skill effect takes the next index in dictionary order, and that index is
			// used for adultController, adultTimeCounter and the AdultIcon(n+1) object, so effects
			// and seats must line up and there can be at most three. The countdown is second / 100
			// seconds (3000 gives 30 s), and Last_Spurt starts at 172800 s. A zero countdown hides
			// that adult and its icon at once and marks the slot finished; others are registered
			// for voice lines.
			foreach (var skillEffect in settings.adultSkillEffect)
			{
				var adult_id = skillEffect.Value.adult_id;
				var item_id = skillEffect.Value.item_id;

				var adultEffect = (AdultEffect)masterData.Find((a) => a["adult_id"] == adult_id.ToString() && a["item_id"] == item_id.ToString());

				StartCoroutine(SetAdultIcon(effect, adultEffect));

				switch (skillEffect.Key)
				{
				case EffectBase.Type.Last_Spurt:
					adultTimeCounter[effect] = 172800f;
					break;
				default:
					adultTimeCounter[effect] = skillEffect.Value.second / 100f;
					break;
				}
				
				if (adultTimeCounter[effect] == 0)
				{
					adultFinishFlg[effect] = true;
					
					var adultObject = GameObject.Find(string.Format("Adult{0}", adult_id));
					if (adultObject.activeSelf)
					{
						adultObject.SetActive(false);
					}
					
					var adultIcon = GameObject.Find(string.Format("AdultIcon{0}", effect + 1));
					if (adultIcon.activeSelf)
					{
						adultIcon.SetActive(false);
					}

					Destroy(adultController[effect].gameObject.GetComponent<AdultItemIconController>());
				}
				else
				{
					voiceControl.SetAdultMenber(adult_id);
				}

				effect++;
			}

			voiceControl.RunStart();
		}

		RunCommon.player.velocityX = RunCommon.ground.velocityX;
		initialized = true;
	}

	/// <summary>
	/// Per-frame play logic, also called from the fire transitions and from fire mode. On death,
	/// the adults and icons stop unless already in resurrection mode, this life's medals are
	/// boosted and added to resultMedal, and the state moves to resurrection or to the result.
	/// Otherwise the adult countdowns run, the ground may level up, a full fire gauge starts
	/// RunToFire, and the HUD is refreshed.
	/// </summary>
	protected virtual void RunModeUpdate()
	{
		// 死んでる.
		if (RunCommon.player.IsDead())
		{
			if (!mutateMode)
			{
				for (var i = 0; i < adultController.Length; ++i)
				{
					if (adultController[i] == null)
					{
						continue;
					}

					if (GameData.effectSetting == GameData.EffectSetting.on)
					{
						adultController[i].PlayerDeadStateChange();
					}

					var adultIcon = GameObject.Find(string.Format("AdultIcon{0}", (i + 1).ToString()));
					if (adultIcon == null)
					{
						continue;
					}
					if (adultIcon.activeSelf)
					{
						adultIcon.SetActive(false);
					}
				}

				var voiceControl = GetComponent<AdultVoiceController>();
				if (voiceControl != null)
					voiceControl.AllAdultMemberFinish();
			}

			// The medal counters reset once folded into resultMedal, so a second life adds only
			// its own medals. Example: medal 100 with GetMedal_Up 2000 adds floor(100 × 12000 /
			// 10000) = 120.
			resultMedal += EffectUpMedal() + EffectUpAdultMedal();
			medal		= 0;
			adultMedal	= 0;

			if (IsResurrection())
			{
				mutateMode = true;
				stateMachine.SetState(State.InitializeResurrection);				
			}
			else
			{
				stateMachine.SetState(State.SendResultScore);
			}
			return;
		}

		if (!mutateMode)
		{
			for (var i = 0; i < adultController.Length; ++i)
			{
				if (adultController[i] == null)
				{
					continue;
				}

				if (adultFinishFlg[i])
				{
					continue;
				}

				adultTimeCounter[i] -= Time.deltaTime;

                // Under 4 s left, the fading icon component is added once. Below 0, reached only
                // after that branch has run, the slot finishes: the adult runs off, the fade
                // components are removed, the icon hides, AdultSkillFinish ends the matching skill
                // and the voice controller is told.
                if (adultTimeCounter[i] < 4.0f && !adultAlphaFlg[i])
                {
					if (GameData.effectSetting == GameData.EffectSetting.on)
					{
						var adultObject = ((MonoBehaviour)adultController[i]).gameObject;
						adultObject.AddComponent<AdultItemIconController>();
	
						adultObject.transform.FindChild("RocketEffect").gameObject.AddComponent<AdultItemIconController>();
					}
	
					GameObject.Find(string.Format("AdultIcon{0}", i + 1)).AddComponent<AdultItemIconController>();
					adultAlphaFlg[i] = true;
                }
                else if(adultTimeCounter[i] < 0.0f && !adultFinishFlg[i])
				{
					adultFinishFlg[i] = true;
					
					if (GameData.effectSetting == GameData.EffectSetting.on)
					{
						adultController[i].RunFinish();
						
						var adultObject = ((MonoBehaviour)adultController[i]).gameObject;
						Destroy(adultObject.GetComponent<AdultItemIconController>());						
						Destroy(adultObject.transform.Find("RocketEffect").GetComponent<AdultItemIconController>());
					}

					var adultIcon = GameObject.Find(string.Format("AdultIcon{0}", i + 1));
					if (adultIcon.activeSelf)
					{
						adultIcon.SetActive(false);
					}

					var finishAdultId = adultController[i].adult_id;
					var settings = RunParameter.instance;
					
					foreach (var skillEffect in settings.adultSkillEffect)
					{
						if (skillEffect.Value.adult_id != finishAdultId)
						{
							continue;
						}

						AdultSkillFinish(skillEffect.Key);
						break;
					}

					var voiceControl = GetComponent<AdultVoiceController>();
					voiceControl.FinishAdultMember(finishAdultId);
				}
			}
		}

		// レベルアップ.
		if (RunCommon.ground.IsLevelUp(score, sweetsCount, mileage))
		{
			AudioPlayer.PlaySE("SpeedUp");
			RunCommon.ground.LevelUp();
			RunCommon.player.velocityX = RunCommon.ground.velocityX;
		}

		// バーが満タン.
		if (firePoint >= RunParameter.instance.firePointNorma)
		{
			stateMachine.SetState(State.RunToFire);
		}

		ApplyToGameUI();
	}

	/// <summary>
	/// Switches off an adult skill's effect when its countdown ends. Cases that return skip the
	/// final SetAdultSecondZero; cases that break, and the default, reach it. FirstDashUp turns a
	/// boosted first-rocket rate back into 1 plus the regular skill's value / 10000.
	/// </summary>
	private void AdultSkillFinish(EffectBase.Type effect)
	{
		var settings = RunParameter.instance;
		switch (effect)
		{
			case EffectBase.Type.FirstDashUp:
				if (RunCommon.player.firstRocketTimeRate > 1)
				{
					RunCommon.player.firstRocketTimeRate = 1;
					if (EffectUtil.IsEnableSkill(EffectBase.Type.FirstDashUp))
					{
						RunCommon.player.firstRocketTimeRate +=	settings.skillEffect[EffectBase.Type.FirstDashUp] / 10000f;
					}
				}
				break;

			case EffectBase.Type.Starting_Barrier:
				RunCommon.player.SetAdultHpZero();
				return;

			case EffectBase.Type.Skill_TripleJump:
				RunCommon.player.SetAdultTripleJumpOff();
				return;

			case EffectBase.Type.Skill_Gliding:
				RunCommon.player.SetAdultGlidingOff();
				return;

			case EffectBase.Type.Resist_Onion:
			case EffectBase.Type.Resist_Pimento:
			case EffectBase.Type.Resist_BlackCloud:
			case EffectBase.Type.Resist_Gas:
			case EffectBase.Type.Resist_RedPimento:
			case EffectBase.Type.Resist_YellowPimento:
			case EffectBase.Type.Resist_GreenPimento:
			case EffectBase.Type.Resist_Cactus:
			case EffectBase.Type.Resist_Carrot:
			case EffectBase.Type.Resist_Broccoli:
			case EffectBase.Type.Resist_Tomato:
			case EffectBase.Type.Resist_Eggplant:
			case EffectBase.Type.Resist_Pumpkin:
			case EffectBase.Type.Resist_Soldier:
			case EffectBase.Type.Resist_Nursepaddy:
				RunCommon.player.SetEnemyInvincibleOFF(effect);
				return;

			case EffectBase.Type.AddScore_Jump:
			case EffectBase.Type.AddScore_DoubleJump:
			case EffectBase.Type.AddScore_Distance10m:
			case EffectBase.Type.AddScore_Distance100m:
			case EffectBase.Type.AddScore_Distance500m:
			case EffectBase.Type.AddScore_Distance1000m:
			case EffectBase.Type.SingleJumpUp:
			case EffectBase.Type.LongPress_Jump:
			case EffectBase.Type.Distance_Rocket:
			case EffectBase.Type.Distance_Magnet:
			case EffectBase.Type.Distance_Ladder:
			case EffectBase.Type.Distance_Gigantic:
				RunCommon.player.SetAdultSkillValueOff(effect);
				break;

			case EffectBase.Type.ScoreUp_Spin:
				settings.SetAdultScoreUpSpinOff();

				if (scoreCalculator != null)
				{
					scoreCalculator.SetDefaultSpinningScoreRate(settings.spinningScoreRate);
				}
				break;

			case EffectBase.Type.TimePlus_Ladder:
			case EffectBase.Type.TimePlus_Magnet:
			case EffectBase.Type.TimePlus_Rocket:
			case EffectBase.Type.TimePlus_Fire:
			case EffectBase.Type.TimePlus_Giant:
			case EffectBase.Type.TimePlus_Shadow:
				settings.SetAdultDurationOff(effect);
				break;

			case EffectBase.Type.Donuts_Magnet:
			case EffectBase.Type.Cakes_Magnet:
			case EffectBase.Type.Cookies_Magnet:
			case EffectBase.Type.Chocobi_Magnet:
			case EffectBase.Type.Confetties_Magnet:
			case EffectBase.Type.Candys_Magnet:
			case EffectBase.Type.CottonCandy_Magnet:
			case EffectBase.Type.Macaron_Magnet:
			case EffectBase.Type.Curry_Magnet:
			case EffectBase.Type.Medal_Magnet:
				RunCommon.player.DisableSweetsMangetType(effect);
				break;

			case EffectBase.Type.FallObject_Heart:
			case EffectBase.Type.FallObject_BuriBuri:
			case EffectBase.Type.FallObject_Yumergy:
				StopAdultFallObject(effect);
				break;

			case EffectBase.Type.CosHeartScoreUp_1:
			case EffectBase.Type.CosHeartScoreUp_2:
				settings.SetAdultHeartSkillEffect();
				break;

			case EffectBase.Type.CosBuriBuriScoreUp_1:
			case EffectBase.Type.CosBuriBuriScoreUp_2:
				settings.SetAdultBuriBuriSkillEffect();
				break;

			case EffectBase.Type.OtomoScoreUpPlus_x1_2:
			case EffectBase.Type.OtomoScoreUpPlus_x1_5:
				settings.SetAdultScoreUpPlusOff();
				break;

			default:
				break;
		}

		settings.SetAdultSecondZero(effect);
	}

	/// <summary>
	/// Returns floor(medal × (10000 + GetMedal_Up) / 10000) when the regular skill is on, and medal
	/// unchanged otherwise. EffectUpAdultMedal does the same for adultMedal with the adult skill's
	/// value.
	/// </summary>
	private int EffectUpMedal()
	{
		if (!EffectUtil.IsEnableSkill(EffectBase.Type.GetMedal_Up))
		{
			return medal;
		}
		float skill = 10000f + RunParameter.instance.skillEffect[EffectBase.Type.GetMedal_Up];
		return Mathf.FloorToInt(medal * skill / 10000f);
	}

	private int EffectUpAdultMedal()
	{
		if (!RunParameter.instance.adultSkillEffect.ContainsKey(EffectBase.Type.GetMedal_Up))
		{
			return adultMedal;
		}
		float skill = 10000f + RunParameter.instance.adultSkillEffect[EffectBase.Type.GetMedal_Up].value;
		return Mathf.FloorToInt(adultMedal * skill / 10000f);
	}

	/// <summary>
	/// Loads the adult's icon atlas over several frames, waits until its texture exists, and builds
	/// a sprite from entry no_NN, the image index padded to two digits (3 becomes no_03). The atlas
	/// y is flipped for Sprite.Create: with a texture height of 1024, y 100 and height 64, the rect
	/// starts at 1024 − 100 − 64 = 860. The sprite uses 30 pixels per unit and a bottom-left pivot.
	/// </summary>
	private IEnumerator SetAdultIcon(int index, AdultEffect adultEffect)
	{
		var spriteRenderer = GameObject.Find(string.Format("AdultIcon{0}", index + 1)).GetComponent<SpriteRenderer>();

		yield return null;

		var textureGameObj = Resources.Load<GameObject>(string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico", adultEffect.adult_id, adultEffect.IndexAtlas()));

		yield return null;

		var atlas = textureGameObj.GetComponent<UIAtlas>();

		yield return null;
		
		while (atlas.texture == null) yield return null;

		Texture2D tex2d = (Texture2D)atlas.texture;
		int tex2d_Height = tex2d.height;

		var spriteDate = atlas.GetSprite(string.Format("no_{0}", adultEffect.IndexImage().ToString().PadLeft(2, '0')));

		yield return null;

		Rect rect = new Rect(spriteDate.x, tex2d_Height - spriteDate.y - spriteDate.height, spriteDate.width, spriteDate.height);

		Vector2 pivot = Vector2.zero;

		yield return null;

		spriteRenderer.sprite = Sprite.Create(tex2d, rect, pivot, 30f);

		yield break;
	}

	/// <summary>
	/// Starts fire mode. The gauge empties, endFireTime is set to now + fireDuration + the fade
	/// duration so the fire period is measured after the fade, and the player gets 1 s of
	/// invincibility. The actual switch waits for the fade-in in RunToFireUpdate.
	/// </summary>
	protected virtual void RunToFireEnter()
	{
		isFireMode = true;

		firePoint = 0;
		endFireTime = Time.time + RunParameter.instance.fireDuration + RunCommon.camera.fade.duration;

		RunCommon.camera.fade.FadeIn();
		RunCommon.player.StartInvincibleMode(1.0f);
		CountUpObject("FireMode");
	}

	/// <summary>
	/// Switches the ground, player, supporters and camera to fire mode once the fade-in finishes,
	/// clearing enemies on the way. Run logic keeps running, and while the transition lasts the
	/// player is held at y ≥ −4 with vertical speed zeroed whenever it is clamped.
	/// </summary>
	protected virtual void RunToFireUpdate()
	{
		if (RunCommon.camera.fade.IsFinishFadeIn())
		{
			RunCommon.ground.StartFireMode();

			RunCommon.player.StartFireMode();

			if (!RunCommon.player.IsDead())
			{
				RunCommon.player.velocityX = RunCommon.ground.velocityX;
			}

			for (int i = 0; i < 3; ++i)
			{
				if (supporterController[i])
				{
					supporterController[i].StartFireMode();
				}
			}

			ClearEnemies();

			RunCommon.camera.StartFireMode();

			stateMachine.SetState(State.FireMode);
		}
		RunModeUpdate();

		if (RunCommon.player.transform.position.y < -4.0f)
		{
			Vector3 position	= RunCommon.player.transform.position;
			position.y			= -4.0f;
			RunCommon.player.transform.position = position;
			Vector2 velocity	= RunCommon.player.GetComponent<Rigidbody2D>().velocity;
			velocity.y			= 0.0f;
			RunCommon.player.GetComponent<Rigidbody2D>().velocity = velocity;
		}
	}

	/// <summary>
	/// Switches to the fire background, fades out and plays the event BGM when a UFOEvent is
	/// cached, or the fire BGM otherwise; the voice line depends on frame parity.
	/// </summary>
	protected virtual void RunToFireExit()
	{
		BackgroundSpriteController.ChangeToFire();
		RunCommon.camera.fade.FadeOut();

		if(RefCache.Contains("UFOEvent"))
		{
			AudioPlayer.PlayBGM("Event");
		}
		else
		{
			AudioPlayer.PlayBGM("Fire");
		}

		if ((Time.frameCount % 2) == 1)
		{
			AudioUtil.PlaySingleVoice("say_fire_a");
		}
		else
		{
			AudioUtil.PlaySingleVoice("say_fire_b");
		}
	}

	/// <summary>
	/// Builds and posts the result. The record is floor(distance × 10) + score + rank bonus, capped
	/// at point_cap. From it, CalculationMedal and CalculationExp give the base medals and exp,
	/// while resultMedal and exp are the in-run extras; each value gets the weekday bonus and then
	/// its own cap. The form adds mission totals under event_mission_ or mission_ keys by mission
	/// kind, plus a checks log signed with an MD5 of the checks JSON and the one-time key.
	/// </summary>
	protected virtual void SendResultScoreEnter()
	{
		// ミラクルアイテムを反映させた走行距離
		var userLevel = GameData.userData.GetString(Api.Key.Level);
		var user = (UserRank)GameData.masterData.GetList("user_rank").Find((s) => s["no"] == userLevel);
		float scoreBonus = user != null ? user.score_bonus : 0.0f;

		var tmpSpinScore = spinScore;
		// スピン中獲得スコアの上限補正
		if (tmpSpinScore > GameData.textData.point_cap)
		{
			tmpSpinScore = GameData.textData.point_cap;
		}

		// 走破距離と獲得スコアを加算したものを走破記録とする
		float resultMileage = mileage;
		// The rank bonus rate is truncated to int only for the result display; the bonus itself
		// uses the float rate.
		var resultRankBonusRate = (int)scoreBonus;
		var resultRankBonus = (long)Mathf.Floor((Mathf.Floor(resultMileage * 10) + score) * scoreBonus / 100);
		var resultRecord = Mathf.FloorToInt(resultMileage * 10) + score + resultRankBonus;
		if (resultRecord > GameData.textData.point_cap)
		{
			resultRecord = GameData.textData.point_cap;
		}

		// 獲得メダルと獲得経験値を計算
		var calcMedal = CalculationMedal(resultRecord);
		// Example: a record of 50000 gives 45 base medals and round(45 / 0.65) = 69 base exp
		// before the weekday bonus and caps.
		var resultMedalValue = GameData.weekdayBonus.calcBonus(WeekdayBonus.BonusIdType.Medal, calcMedal);
		var resultMedalPlus = GameData.weekdayBonus.calcBonus(WeekdayBonus.BonusIdType.Medal, resultMedal);
		if (resultMedalValue > GameData.textData.medal_cap)
		{
			resultMedalValue = GameData.textData.medal_cap;
		}
		if (resultMedalPlus > GameData.textData.run_medal_cap)
		{
			resultMedalPlus = GameData.textData.run_medal_cap;
		}
		var calcExp = CalculationExp(calcMedal);
		var resultExp = exp;
		var resultExpValue = GameData.weekdayBonus.calcBonus(WeekdayBonus.BonusIdType.Exp, calcExp);
		var resultExpPlus = GameData.weekdayBonus.calcBonus(WeekdayBonus.BonusIdType.Exp, resultExp);
		if (resultExpValue > GameData.textData.exp_cap)
		{
			resultExpValue = GameData.textData.exp_cap;
		}
		if (resultExpPlus > GameData.textData.run_exp_cap)
		{
			resultExpPlus = GameData.textData.run_exp_cap;
		}

		var form = new Dictionary<string, string>
		{
			{"onetime_key",					onetimeKey.ToString()},
			{"stage_id",					RunCommon.ground.level.ToString()},
			{"character_id",				GameData.userData.GetString(Api.Key.EquipCharacterID)},
			{"distance",					Mathf.FloorToInt(mileage * 10).ToString()},
			{"defeat",						CalculationDefeat().ToString()},
			{"mission_kind",				availableMissionKind.ToString()},
			{"point",						resultRecord.ToString()},
			{"exp",							resultExpValue.ToString()},
			{"run_exp",						resultExpPlus.ToString()},
			{"medal",						resultMedalValue.ToString()},
			{"run_medal",					resultMedalPlus.ToString()},
			{"is_mutate",					mutateMode ? "1" : "0"},
			{"run_mutate",					runMutateMode ? "1" : "0"}
		};
		// リザルトの広告を出す管理用
		RefCache.Set("runResultIntersBG", RefCache.Get<GameObject>("UI Root").transform.FindChild("IntersBG").gameObject);

		// リザルトの管理には累計値を登録する
		RefCache.Set("runResultMileage",			resultMileage);
		RefCache.Set("runResultScore",				score);
		RefCache.Set("runResultRankBonusRate",		resultRankBonusRate);
		RefCache.Set("runResultRankBonus",			resultRankBonus);
		RefCache.Set("runResultMedal",				resultMedalValue);  // 最終獲得コイン
		RefCache.Set("runResultPlusMedal",			resultMedalPlus);  // 最終獲得コイン
		RefCache.Set("runResultExp",				resultExpValue);
		RefCache.Set("runResultPlusExp",			resultExpPlus);
		RefCache.Set("runResultResultRecord",		resultRecord);
		// Starts as "0"; ScoreRegist replaces it with prev_hi_point.
		RefCache.Set("runResultMaxRecord",			"0");

		// ミッション用の集計をする
		Dictionary<MissionType, int> missionTypeCounter = new Dictionary<MissionType, int>();
		// Every MissionType starts at 0 so the form lines below can index any type.
		foreach (MissionType missionType in Enum.GetValues(typeof(MissionType)))
		{
			missionTypeCounter[missionType] = 0;
		}
		// Named counters map directly. Any other key falls into exactly one family (sweets,
		// enemies, event bosses, or everything else) and then into sub-types through
		// MissionCounter.IsEqualToMissionType or a substring. Several names can feed one type,
		// such as NormalEnemy and FlyingEnemy into GreenPiment and GemLv1 to GemLv3 into Gem.
		foreach (KeyValuePair<string, int> kv in missionCounter.aggregate)
		{
			switch (kv.Key)
			{
				case "Glide":			missionTypeCounter[MissionType.Glide] += kv.Value; break;
				case "StartDash":		missionTypeCounter[MissionType.StartDash] += kv.Value; break;
				case "LastSpurt":		missionTypeCounter[MissionType.LastSpurt] += kv.Value; break;
				case "ItemDash":		missionTypeCounter[MissionType.ItemDash] += kv.Value; break;
				case "ItemMagnet":		missionTypeCounter[MissionType.ItemMagnet] += kv.Value; break;
				case "ItemLadder":		missionTypeCounter[MissionType.ItemLadder] += kv.Value; break;
				case "ItemGiant":		missionTypeCounter[MissionType.ItemGiant] += kv.Value; break;
				case "Damage":			missionTypeCounter[MissionType.Damage] += kv.Value; break;
				case "FireMode":		missionTypeCounter[MissionType.FireMode] += kv.Value; break;
			}

			if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsAll))
			{
				missionTypeCounter[MissionType.SweetsAll] += kv.Value;
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsConfeito))
				{
					missionTypeCounter[MissionType.SweetsConfeito] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsCandy))
				{
					missionTypeCounter[MissionType.SweetsCandy] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsCookie))
				{
					missionTypeCounter[MissionType.SweetsCookie] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsDonut))
				{
					missionTypeCounter[MissionType.SweetsDonut] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsCake))
				{
					missionTypeCounter[MissionType.SweetsCake] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsChocobi))
				{
					missionTypeCounter[MissionType.SweetsChocobi] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsCottonCandy))
				{
					missionTypeCounter[MissionType.SweetsCottonCandy] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.SweetsMacaron))
				{
					missionTypeCounter[MissionType.SweetsMacaron] += kv.Value;
				}
				if (kv.Key.IndexOf("DropSweetsLv1") != -1)
				{
					missionTypeCounter[MissionType.DropSweetsLv1] += kv.Value;
				}
				if (kv.Key.IndexOf("DropSweetsLv2") != -1)
				{
					missionTypeCounter[MissionType.DropSweetsLv2] += kv.Value;
				}
				if (kv.Key.IndexOf("DropSweetsLv3") != -1)
				{
					missionTypeCounter[MissionType.DropSweetsLv3] += kv.Value;
				}
				if (kv.Key.IndexOf("DropSweetsLv4") != -1)
				{
					missionTypeCounter[MissionType.DropSweetsLv4] += kv.Value;
				}
			}
			else if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.EnemyAll))
			{
				missionTypeCounter[MissionType.EnemyAll] += kv.Value;
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.EnemyPiment))
				{
					missionTypeCounter[MissionType.EnemyPiment] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.EnemyCarrot))
				{
					missionTypeCounter[MissionType.EnemyCarrot] += kv.Value;
				}
				if (kv.Key.IndexOf("YellowEnemy") != -1)
				{
					missionTypeCounter[MissionType.YellowPiment] += kv.Value;
				}
				if (kv.Key.IndexOf("RedEnemy") != -1)
				{
					missionTypeCounter[MissionType.RedPiment] += kv.Value;
				}
				if (kv.Key.IndexOf("NormalEnemy") != -1)
				{
					missionTypeCounter[MissionType.GreenPiment] += kv.Value;
				}
				if (kv.Key.IndexOf("FlyingEnemy") != -1)
				{
					missionTypeCounter[MissionType.GreenPiment] += kv.Value;
				}
				if (kv.Key.IndexOf("Meteo") != -1)
				{
					missionTypeCounter[MissionType.Meteo] += kv.Value;
				}
				if (kv.Key.IndexOf("TallCactus") != -1)
				{
					missionTypeCounter[MissionType.Cactus] += kv.Value;
				}
				if (kv.Key.IndexOf("NormalCactus") != -1)
				{
					missionTypeCounter[MissionType.Cactus] += kv.Value;
				}
				if (kv.Key.IndexOf("Broccoli") != -1)
				{
					missionTypeCounter[MissionType.Broccoli] += kv.Value;
				}
				if (kv.Key.IndexOf("EggPlant") != -1)
				{
					missionTypeCounter[MissionType.Eggplant] += kv.Value;
				}
				if (kv.Key.IndexOf("Tomato") != -1)
				{
					missionTypeCounter[MissionType.Tomato] += kv.Value;
				}
				if (kv.Key.IndexOf("Pumpkin") != -1)
				{
					missionTypeCounter[MissionType.Pumpkin] += kv.Value;
				}
			}
			else if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.EventBoss))
			{
				missionTypeCounter[MissionType.EventBoss] += kv.Value;
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.KaizamuRobo))
				{
					missionTypeCounter[MissionType.KaizamuRobo] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.Zombilibee))
				{
					missionTypeCounter[MissionType.Zombilibee] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.Babambaban))
				{
					missionTypeCounter[MissionType.Babambaban] += kv.Value;
				}
			}
			else
			{
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.Curry))
				{
					missionTypeCounter[MissionType.Curry] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.Medal))
				{
					missionTypeCounter[MissionType.Medal] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.TripleJump))
				{
					missionTypeCounter[MissionType.TripleJump] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.DoubleJump))
				{
					missionTypeCounter[MissionType.DoubleJump] += kv.Value;
				}
				if (missionCounter.IsEqualToMissionType(kv.Key, MissionType.Jump))
				{
					missionTypeCounter[MissionType.Jump] += kv.Value;
				}
				if (kv.Key.IndexOf("Needle") != -1)
				{
					missionTypeCounter[MissionType.Needle] += kv.Value;
				}
				if (kv.Key.IndexOf("BlackCloud") != -1)
				{
					missionTypeCounter[MissionType.BlackCloud] += kv.Value;
				}
				if (kv.Key.IndexOf("Heart") != -1)
				{
					missionTypeCounter[MissionType.Heart] += kv.Value;
				}
				if (kv.Key.IndexOf("BuriBuri") != -1)
				{
					missionTypeCounter[MissionType.Buriburi] += kv.Value;
				}
				if (kv.Key.IndexOf("GemLv1") != -1)
				{
					missionTypeCounter[MissionType.Gem] += kv.Value;
				}
				if (kv.Key.IndexOf("GemLv2") != -1)
				{
					missionTypeCounter[MissionType.Gem] += kv.Value;
				}
				if (kv.Key.IndexOf("GemLv3") != -1)
				{
					missionTypeCounter[MissionType.Gem] += kv.Value;
				}
				if (kv.Key.IndexOf("RedPant") != -1)
				{
					missionTypeCounter[MissionType.RedPants] += kv.Value;
				}
				if (kv.Key.IndexOf("Grilled") != -1)
				{
					missionTypeCounter[MissionType.Grilled] += kv.Value;
				}
				if (kv.Key.IndexOf("DogSoldier") != -1)
				{
					missionTypeCounter[MissionType.Soldier] += kv.Value;
				}
				if (kv.Key.IndexOf("Yumergy") != -1)
				{
					missionTypeCounter[MissionType.Yumergy] += kv.Value;
				}
				if (kv.Key.IndexOf("Nursepaddy") != -1)
				{
					missionTypeCounter[MissionType.Nursepaddy] += kv.Value;
				}
				if (kv.Key.IndexOf("BlackPanda") != -1)
				{
					missionTypeCounter[MissionType.BlackPanda] += kv.Value;
				}
			}
		}

		#region reservePost

		// Event missions post event_mission_ fields. Daily missions post rank, series id and
		// weekday id, normal missions post rank, start and end, and both then post the mission_
		// fields. The medal and exp totals add the base and in-run values.
		if (availableMissionKind == (int)AvailableMissionKind.Event)
		{
			form["mission_id"]						= availableEventMissionId.ToString();
			form["event_mission_score"]				= form["point"];
			form["event_mission_spin_score"]		= tmpSpinScore.ToString();
			form["event_mission_distance"]			= form["distance"];
			form["event_mission_sweets"]			= missionTypeCounter[MissionType.SweetsAll].ToString();
			form["event_mission_confeito"]			= missionTypeCounter[MissionType.SweetsConfeito].ToString();
			form["event_mission_candy"]				= missionTypeCounter[MissionType.SweetsCandy].ToString();
			form["event_mission_cookie"]			= missionTypeCounter[MissionType.SweetsCookie].ToString();
			form["event_mission_donut"]				= missionTypeCounter[MissionType.SweetsDonut].ToString();
			form["event_mission_cake"]				= missionTypeCounter[MissionType.SweetsCake].ToString();
			form["event_mission_chocobi"]			= missionTypeCounter[MissionType.SweetsChocobi].ToString();
			form["event_mission_normal_chocobi"]	= missionTypeCounter[MissionType.DropSweetsLv1].ToString();
			form["event_mission_silver_chocobi"]	= missionTypeCounter[MissionType.DropSweetsLv2].ToString();
			form["event_mission_gold_chocobi"]		= missionTypeCounter[MissionType.DropSweetsLv3].ToString();
			form["event_mission_rainbow_chocobi"]	= missionTypeCounter[MissionType.DropSweetsLv4].ToString();
			form["event_mission_cotton_candy"]		= missionTypeCounter[MissionType.SweetsCottonCandy].ToString();
			form["event_mission_macaron"]			= missionTypeCounter[MissionType.SweetsMacaron].ToString();
			form["event_mission_curry"]				= missionTypeCounter[MissionType.Curry].ToString();
			form["event_mission_vegetables"]		= missionTypeCounter[MissionType.EnemyAll].ToString();
			form["event_mission_piment"]			= missionTypeCounter[MissionType.EnemyPiment].ToString();
			form["event_mission_red_piment"]		= missionTypeCounter[MissionType.RedPiment].ToString();
			form["event_mission_yellow_piment"]		= missionTypeCounter[MissionType.YellowPiment].ToString();
			form["event_mission_green_piment"]		= missionTypeCounter[MissionType.GreenPiment].ToString();
			form["event_mission_carrot"]			= missionTypeCounter[MissionType.EnemyCarrot].ToString();
			form["event_mission_black_cloud"]		= missionTypeCounter[MissionType.BlackCloud].ToString();
			form["event_mission_onion"]				= missionTypeCounter[MissionType.Meteo].ToString();
			form["event_mission_gas"]				= missionTypeCounter[MissionType.Needle].ToString();
			form["event_mission_jump"]				= missionTypeCounter[MissionType.Jump].ToString();
			form["event_mission_double_jump"]		= missionTypeCounter[MissionType.DoubleJump].ToString();
			form["event_mission_triple_jump"]		= missionTypeCounter[MissionType.TripleJump].ToString();
			form["event_mission_glide"]				= missionTypeCounter[MissionType.Glide].ToString();
			form["event_mission_start_dash"]		= missionTypeCounter[MissionType.StartDash].ToString();
			form["event_mission_last_spurt"]		= missionTypeCounter[MissionType.LastSpurt].ToString();
			form["event_mission_medal"]				= (resultMedalValue + resultMedalPlus).ToString();
			form["event_mission_exp"]				= (resultExpValue + resultExpPlus).ToString();
			form["event_mission_get_medal_item"]	= missionTypeCounter[MissionType.Medal].ToString();
			form["event_mission_fire_mode"]			= missionTypeCounter[MissionType.FireMode].ToString();
			form["event_mission_get_crayon_rocket"]	= missionTypeCounter[MissionType.ItemDash].ToString();
			form["event_mission_get_ladder"]		= missionTypeCounter[MissionType.ItemLadder].ToString();
			form["event_mission_get_magnet"]		= missionTypeCounter[MissionType.ItemMagnet].ToString();
			form["event_mission_consume_barrier"]	= missionTypeCounter[MissionType.Damage].ToString();
			form["event_mission_get_milk"]			= missionTypeCounter[MissionType.ItemGiant].ToString();
			form["event_mission_get_treasure"]		= missionTypeCounter[MissionType.Gem].ToString();
			form["event_mission_get_heart"]			= missionTypeCounter[MissionType.Heart].ToString();
			form["event_mission_get_buriburi"]		= missionTypeCounter[MissionType.Buriburi].ToString();
			form["event_mission_get_hero_pants"]	= missionTypeCounter[MissionType.RedPants].ToString();
			form["event_mission_cactus"]			= missionTypeCounter[MissionType.Cactus].ToString();
			form["event_mission_grilled"]			= missionTypeCounter[MissionType.Grilled].ToString();
			form["event_mission_broccoli"]			= missionTypeCounter[MissionType.Broccoli].ToString();
			form["event_mission_eggplant"]			= missionTypeCounter[MissionType.Eggplant].ToString();
			form["event_mission_tomato"]			= missionTypeCounter[MissionType.Tomato].ToString();
			form["event_mission_pumpkin"]			= missionTypeCounter[MissionType.Pumpkin].ToString();
			form["event_mission_soldier"]			= missionTypeCounter[MissionType.Soldier].ToString();
			form["event_mission_yumergy"]			= missionTypeCounter[MissionType.Yumergy].ToString();
			form["event_mission_nursepaddy"]		= missionTypeCounter[MissionType.Nursepaddy].ToString();
			form["event_mission_kaizamu_robo"]		= missionTypeCounter[MissionType.KaizamuRobo].ToString();
			form["event_mission_zombilibee"]		= missionTypeCounter[MissionType.Zombilibee].ToString();
			form["event_mission_babambaban"]		= missionTypeCounter[MissionType.Babambaban].ToString();
			form["event_mission_event_boss"]		= missionTypeCounter[MissionType.EventBoss].ToString();
			form["event_mission_blackpanda"]		= missionTypeCounter[MissionType.BlackPanda].ToString();

		}
		else
		{
			if (availableMissionKind == (int)AvailableMissionKind.Daily)
			{
				form["mission_rank"]		= missionCounter.rank.ToString();
				form["mission_series_id"]	= availableDailyMissionSeriesId.ToString();
				form["mission_weekday_id"]	= availableDailyMissionWeekDayId.ToString();
			}
			else
			{
				form["mission_rank"]		= missionCounter.rank.ToString();
				form["mission_start_at"]	= missionCounter.startAt.ToString();
				form["mission_end_at"]		= missionCounter.endAt.ToString();
			}
			form["mission_score"]				= form["point"];
			form["mission_distance"]			= form["distance"];
			form["mission_sweets_all"]			= missionTypeCounter[MissionType.SweetsAll].ToString();
			form["mission_sweets_confeito"]		= missionTypeCounter[MissionType.SweetsConfeito].ToString();
			form["mission_sweets_candy"]		= missionTypeCounter[MissionType.SweetsCandy].ToString();
			form["mission_sweets_cookie"]		= missionTypeCounter[MissionType.SweetsCookie].ToString();
			form["mission_sweets_donut"]		= missionTypeCounter[MissionType.SweetsDonut].ToString();
			form["mission_sweets_cake"]			= missionTypeCounter[MissionType.SweetsCake].ToString();
			form["mission_sweets_chocobi"]		= missionTypeCounter[MissionType.SweetsChocobi].ToString();
			form["mission_enemy_all"]			= missionTypeCounter[MissionType.EnemyAll].ToString();
			form["mission_enemy_piment"]		= missionTypeCounter[MissionType.EnemyPiment].ToString();
			form["mission_enemy_carrot"]		= missionTypeCounter[MissionType.EnemyCarrot].ToString();
			form["mission_double_jump"]			= missionTypeCounter[MissionType.DoubleJump].ToString();
			form["mission_jump"]				= missionTypeCounter[MissionType.Jump].ToString();
			form["mission_cotton_candy"]		= missionTypeCounter[MissionType.SweetsCottonCandy].ToString();
			form["mission_macaron"]				= missionTypeCounter[MissionType.SweetsMacaron].ToString();
			form["mission_curry"]				= missionTypeCounter[MissionType.Curry].ToString();
			form["mission_red_piment"]			= missionTypeCounter[MissionType.RedPiment].ToString();
			form["mission_yellow_piment"]		= missionTypeCounter[MissionType.YellowPiment].ToString();
			form["mission_medal_price"]			= (resultMedalValue + resultMedalPlus).ToString();
			form["mission_exp"]					= (resultExpValue + resultExpPlus).ToString();
			form["mission_black_cloud"]			= missionTypeCounter[MissionType.BlackCloud].ToString();
			form["mission_onion"]				= missionTypeCounter[MissionType.Meteo].ToString();
			form["mission_gas"]					= missionTypeCounter[MissionType.Needle].ToString();
			form["mission_glide"]				= missionTypeCounter[MissionType.Glide].ToString();
			form["mission_triple_jump"]			= missionTypeCounter[MissionType.TripleJump].ToString();
			form["mission_spin_score"]			= tmpSpinScore.ToString();
			form["mission_fire_mode"]			= missionTypeCounter[MissionType.FireMode].ToString();
			form["mission_get_crayon_rocket"]	= missionTypeCounter[MissionType.ItemDash].ToString();
			form["mission_get_ladder"]			= missionTypeCounter[MissionType.ItemLadder].ToString();
			form["mission_get_magnet"]			= missionTypeCounter[MissionType.ItemMagnet].ToString();
			form["mission_get_treasure"]		= missionTypeCounter[MissionType.Gem].ToString();
			form["mission_get_heart"]			= missionTypeCounter[MissionType.Heart].ToString();
			form["mission_get_buriburi"]		= missionTypeCounter[MissionType.Buriburi].ToString();
			form["mission_get_hero_pants"]		= missionTypeCounter[MissionType.RedPants].ToString();
			form["mission_normal_chocobi"]		= missionTypeCounter[MissionType.DropSweetsLv1].ToString();
			form["mission_silver_chocobi"]		= missionTypeCounter[MissionType.DropSweetsLv2].ToString();
			form["mission_gold_chocobi"]		= missionTypeCounter[MissionType.DropSweetsLv3].ToString();
			form["mission_rainbow_chocobi"]		= missionTypeCounter[MissionType.DropSweetsLv4].ToString();
			form["mission_start_dash"]			= missionTypeCounter[MissionType.StartDash].ToString();
			form["mission_last_spurt"]			= missionTypeCounter[MissionType.LastSpurt].ToString();
			form["mission_green_piment"]		= missionTypeCounter[MissionType.GreenPiment].ToString();
			form["mission_medal"]				= missionTypeCounter[MissionType.Medal].ToString();
			form["mission_consume_barrier"]		= missionTypeCounter[MissionType.Damage].ToString();
			form["mission_get_milk"]			= missionTypeCounter[MissionType.ItemGiant].ToString();
			form["mission_cactus"]				= missionTypeCounter[MissionType.Cactus].ToString();
			form["mission_grilled"]				= missionTypeCounter[MissionType.Grilled].ToString();
			form["mission_broccoli"]			= missionTypeCounter[MissionType.Broccoli].ToString();
			form["mission_eggplant"]			= missionTypeCounter[MissionType.Eggplant].ToString();
			form["mission_tomato"]				= missionTypeCounter[MissionType.Tomato].ToString();
			form["mission_pumpkin"]				= missionTypeCounter[MissionType.Pumpkin].ToString();
			form["mission_soldier"]				= missionTypeCounter[MissionType.Soldier].ToString();
			form["mission_yumergy"]				= missionTypeCounter[MissionType.Yumergy].ToString();
			form["mission_nursepaddy"]			= missionTypeCounter[MissionType.Nursepaddy].ToString();
			form["mission_kaizamu_robo"]		= missionTypeCounter[MissionType.KaizamuRobo].ToString();
			form["mission_zombilibee"]			= missionTypeCounter[MissionType.Zombilibee].ToString();
			form["mission_babambaban"]			= missionTypeCounter[MissionType.Babambaban].ToString();
			form["mission_event_boss"]			= missionTypeCounter[MissionType.EventBoss].ToString();
			form["mission_blackpanda"]			= missionTypeCounter[MissionType.BlackPanda].ToString();
		}

		if(GameData.isAutoPlay) {
			var autoTestCtl = GetComponent<AutoTestPlay>();
			if (autoTestCtl != null) {
				form["auto_testplay_score"] = Conversion.Json.Encode(autoTestCtl.autoTestplayScore);
			}
		}

		#endregion

		// チェック情報をPOSTにくっつける
		List<object> checks = GetComponent<MileageLogger>().GetLog();
		// checks_hash is the hex MD5 of the encoded checks followed by the one-time key text, both
		// already in the form.
		form["checks"]		= Conversion.Json.Encode(checks);
		form["checks_hash"]	= Util.BytesToHexString(Util.CalculateMD5(form["checks"] + form["onetime_key"]));

		StartCoroutine(ScoreRegist(form));
	}

	/// <summary>
	/// Returns ceil(log base 6 of ((record + 10000) / 10000) × 45). Examples: 50000 gives log6(6) =
	/// 1, so 45; 350000 gives log6(36) = 2, so 90; 0 gives 0.
	/// </summary>
	private int CalculationMedal(long resultRecord)
	{
		return (int)Math.Ceiling(Math.Log((resultRecord + 10000.0) / 10000.0, 6.0) * 45.0);
	}

	/// <summary>
	/// Returns round(medal / 0.65); 45 medals give 69.23, which rounds to 69.
	/// </summary>
	private int CalculationExp(int medal)
	{
		return Mathf.RoundToInt(medal / 0.65f);
	}

	/// <summary>
	/// Resets the run values through their properties so the masked fields hold a real zero, and
	/// sets the display caches to −1 to force the first HUD redraw.
	/// </summary>
	protected virtual void StartLoadingViewEnter()
	{
		displayMileage = -1;
		displayScore = -1;
		score = 0;
		spinScore = 0;
		firePoint = 0;

		resultMedal = 0;
		medal = 0;
		adultMedal = 0;
		exp = 0;

		isFireMode = false;
		initialized = false;
	}

	/// <summary>
	/// Registers the UI root and loading objects once, starts the tips request, and moves to
	/// UpdateUserInfo when the loading component reports its connection finished.
	/// </summary>
	protected virtual void StartLoadingViewUpdate()
	{
		if (!RefCache.Contains("UI Root"))
		{
			RefCache.Set("UI Root", rootUI);
		}

		if (!RefCache.Contains("LoadingUI"))
		{
			RefCache.Set("LoadingUI", loadingUI);
		}

		if (!RefCache.Contains("Loading"))
		{
			RefCache.Set("Loading", loadingUI.GetComponent<Loading>());
		}

		Loading loading = RefCache.Get<Loading>("Loading");
		if (!loading)
		{
			return;
		}

		if (!loading.connectionStarted)
		{
			loading.StartGetTips();
		}

		if (loading.connectionFinished)
		{
			stateMachine.SetState(State.UpdateUserInfo);
		}
	}

	protected virtual void StartLoadingViewExit()
	{
		progressRatio = 1;
	}

	/// <summary>
	/// Shows the queued result dialogs; after the last one closes, unused pooled objects are
	/// destroyed and RunResultIntersAd leads to the menu. It restores timeScale to 1, marks game
	/// over for the back key, picks the new-record or normal jingle from runResultIsScoreUpdate,
	/// shows the board and runs a full collection.
	/// </summary>
	protected virtual void StartResultViewEnter()
	{
		RunDialogController.SetOnClosedLastDialog(delegate() {
			PoolContainer.DestroyUnusedObjects();
			RunResultIntersAd();
		});
		RunDialogController.ShowDialog(null);

		Time.timeScale = 1;

		isGameOver = true;

		AudioPlayer.StopBGM();

		// スコア更新の有無でBGMと独り言セリフを変更する
		if (Boolean.Parse((RefCache.Get<object>("runResultIsScoreUpdate").ToString())))
		{
			AudioPlayer.PlayOneShotBGM("Jingle_NewRecord");
			AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.ResultHiScore);
		}
		else
		{
			AudioPlayer.PlayOneShotBGM("Jingle_Result");
			AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.ResultNormalScore);
		}

		Transform board = RefCache.Get<GameObject>("RunUICameraObject").transform.Find("Board");
		FadeController boardFade = board.GetComponent<FadeController>();
		boardFade.ForceFadeInQuick();

		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
	}

	/// <summary>
	/// UserUpdate sets the next state itself.
	/// </summary>
	protected virtual void UpdateUserInfoEnter()
	{
		StartCoroutine("UserUpdate");
	}

	protected virtual void UpdateUserInfoUpdate()
	{
		ProgressBarUpdate();
	}

	protected virtual void UpdateUserInfoExit()
	{
		progressRatio = 2;
	}

	// オーディオのアセットバンドルをディスクキャッシュに送り込む
	private IEnumerator AssetBundleDiskCache()
	{
		AudioList audioList = Resources.Load<AudioList>("AudioXLS/AudioList");
		yield return null;

		var isWorking = false;
		var sheets = audioList.sheets;
		for (var i = 0; i < sheets.Count; i++)
		{
			var paramList = sheets[i].list;
			for (var j = 0; j < paramList.Count; j++)
			{
				var param = paramList[j];
				if (param.version > 0)
				{
					isWorking = true;
					Util.AssetBundleDiskCacheOnly(GetAssetBundleFromAudioList(param),
						        (bool fromCache) => {
							isWorking = false;
						},
						(string errorMessage) => {
							isWorking = false;
						});

					while (isWorking)
					{
						yield return null;
					}
				}
				yield return null;
			}
			yield return null;
		}
		yield break;
	}

	private AssetBundleVersion GetAssetBundleFromAudioList(AudioList.Param param)
	{
		return new AssetBundleVersion(param.path, param.version, param.checksum_android);
	}
}
