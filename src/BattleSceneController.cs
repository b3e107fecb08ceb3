/*
 * Runs one multiplayer battle scene. A state machine built in Start steps through the loading
 * phases in this order: playable check, loading view, pre-battle sync, reference caching, game
 * settings, area setup, player gauges, the battle-start API, stage preload and run-ready, and then
 * run mode. SessionController callbacks bring in peer events. On the host (session.isServer),
 * ready reports are counted before the host's own state advances, and most player events are
 * relayed to the other peers. Clients advance themselves and send packets. State is shared through
 * the PlayersManager and BattleParameter singletons and through RefCache string keys that later
 * phases read back. During play, each frame updates mission progress, ranks and gauges, and a part
 * ends when the local mission count reaches the threshold.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using OnlineRunner;

/// <summary>
/// ゲーム中のルールを管理するスクリプトです.
/// </summary>
public class BattleSceneController : MonoBehaviour
{
	/// <summary>
	/// プレイヤーの速度.
	/// </summary>
	public float defaultGlideDuration;
	/// <summary>
	/// Copied into parameters.barrierHP by ApplyGameSettingsUpdate together with the other default*
	/// values.
	/// </summary>
	public int defaultBarrierHP;

	/// <summary>
	/// The pool container prefabs.
	/// </summary>
	public GameObject poolContainerPrefabs;

	/// <summary>
	/// プレイヤー操作入力プレハブ.
	/// </summary>
	public GameObject touchControllerPrefabs;

	/// <summary>
	/// The ground generator prefabs.
	/// </summary>
	public GameObject groundGeneratorPrefabs;

	// ユーザーインターフェース関係.
	/// <summary>
	/// The root user interface.
	/// </summary>
	public GameObject rootUI;

	/// <summary>
	/// The loading user interface.
	/// </summary>
	public GameObject loadingUI;

	/// <summary>
	/// The battle start ani.
	/// </summary>
	private GameObject battleStartAni;

	/// <summary>
	/// The battle part result panel.
	/// </summary>
	private GameObject battlePartResultPanel;

	/// <summary>
	/// Seessionが切れたときのダイアログ.
	/// </summary>
	private GameObject connectError;

	/// <summary>
	/// Target percentage (0 to 100) for the loading bar, set from LoadingNo values.
	/// AreaInitializeUpdate also uses it as its sub-step marker, and Update raises it to 100 once
	/// the load finish time has passed.
	/// </summary>
	private int progressRatio = 0;			///	全体プログレス数.
	/// <summary>
	/// Value actually shown on the bar, which ProgressBarUpdate moves one step at a time toward
	/// progressRatio. RunReadyUpdate also uses the values 98, 99 and 100 as its step counter.
	/// </summary>
	private int progressDisplay = 0;		///	バーに反映するカウンタ.
	/// <summary>
	/// Records whether Update has dropped the frame rate for a zero time scale, so that
	/// targetFrameRate is written only when that condition changes.
	/// </summary>
	private bool lowerFPSMode = false;

	/// <summary>
	/// The current state of the machine.
	/// </summary>
	StateMachine<State> stateMachine = new StateMachine<State>();

	/// <summary>
	/// 現在のミッションの種別.
	/// </summary>
	public RunSceneController.MissionType currentMissionType;

	/// <summary>
	/// プレイヤー操作.
	/// </summary>
	protected BattlePlayerController playerController;

	/// <summary>
	/// ステージ.
	/// </summary>
	protected BattleGroundController groundController;

	/// <summary>
	/// The camera controller.
	/// </summary>
	protected BattleCameraController cameraController;

	/// <summary>
	/// The touch controller.
	/// </summary>
	protected TouchController touchController;

	/// <summary>
	/// ゲージ関係.
	/// </summary>
	protected GaugeController fireGaugeController;			//	必殺技UIゲージ.
	protected GaugeController missionGaugeController;		//	ミッションゲージ.

	/// <summary>
	/// ミッション記録用のコレクション.
	/// </summary>
	protected Dictionary<string, int> missionCounter = new Dictionary<string, int>();

	/// <summary>
	/// 背景設定.
	/// </summary>
	private BattleAreaSettings areaSettings;

	/// <summary>
	/// プレイヤー速度変化.
	/// </summary>
	[HideInInspector]
	public float[] speedList;

	/// <summary>
	/// セッションコントローラ.
	/// </summary>
	private SessionController session;

	/// <summary>
	/// 全員がロード完了するまでのカウンタ.
	/// </summary>
	private int loadReadyCount = 0;

	/// <summary>
	/// 走り過ぎたときにぶつけるやつ.
	/// </summary>
	private ObjectFollower exiter;
	/// <summary>
	/// 出現させるやつ.
	/// </summary>
	private ObjectFollower creater;

	/// <summary>
	/// 最後尾のプレイヤー.
	/// </summary>
	private GameObject later;

	/// <summary>
	/// 先頭のプレイヤー.
	/// </summary>
	private GameObject faster;

	/// <summary>
	/// Size of playerTimer, and the highest slot whose gauge, icon and name PlayersGaugeEnter hides
	/// when fewer players join.
	/// </summary>
	private const int PLAYER_MAX = 4;

	/// <summary>
	/// 対戦人数.
	/// </summary>
	[HideInInspector]
	public int players = 0;

	/// <summary>
	/// 順位.
	/// </summary>
	public int playerRank = 0;

	/// <summary>
	/// Indexed by slot minus one. PlayersGaugeEnter appends a zero for every slot it visits, and
	/// ApplyToGameUI writes the distance of every other connected player.
	/// </summary>
	public List<float> mileageForMarker = new List<float>();
	/// <summary>
	/// Holds a copy of mileageForMarker for the same slot, taken on each frame before the start
	/// animation has ended.
	/// </summary>
	public List<float> submileageForMarker = new List<float>();

	/// <summary>
	/// 必殺技獲得数.
	/// </summary>
	public int firePoint { get; private set; }
	/// <summary>
	/// The default* values are copied into BattleParameter.InitizalizeParameters in
	/// ApplyGameSettingsUpdate; runtime code reads BattleParameter, not these fields.
	/// </summary>
	public float defaultFireDuration = 8.0f;
	public float defaultFirePointNorma = 600.0f;
	public float defaultDashDuration = 1.0f;
	public float defaultLadderDuration = 5.0f;
	public int defaultSweetsThreshold = 20;
	public int defaultEnemyThreshold = 10;
	/// <summary>
	/// Local player's x position divided by 3.34, clamped to at least 0. ApplyToGameUI refreshes it
	/// only during GamePlay.
	/// </summary>
	public float mileage { get; private set; }
	/// <summary>
	/// Follows mileage until the start animation ends. After that it stays fixed, so a Distance
	/// mission counts only floor(mileage - submileage).
	/// </summary>
	public float submileage { get; private set; }

	/// <summary>
	/// Reset to zero in RunModeEnter only on the scene's first entry into run mode.
	/// </summary>
	public int sweetsCount { get; private set; }
	public int enemyCount { get; private set; }

	/// <summary>
	/// ゲームの進行状態.
	/// </summary>
	public enum GameModeType
	{
		GameSetting,		///	セットアップ.
		GamePlay,			///	プレイ中.
		GameDisConnect,		///	回線切断.
		GameMiddleResult,	///	途中集計.
		GameFinalResult,	///	終了,
	}
	/// <summary>Play mode compared with gameModeType: RUN is the phase of a round being played.</summary>
	public enum ModeType { RUN = (int)GameModeType.GamePlay }
	/// <summary>
	/// Stored as an int and compared with casts of GameModeType; 0 means GameSetting. Update moves
	/// it from GameSetting to GamePlay when the start animation reports that it has ended.
	/// </summary>
	public int gameModeType { get; set;}

	/// <summary>
	/// False from StartLoadingViewEnter until the first RunModeEnter, so the intro jingle and
	/// counter reset happen once per scene.
	/// </summary>
	public bool initialized { get; private set;}

	/// <summary>
	/// 登録結果フラグ.
	/// </summary>
	public bool registResultFlg =  false;

	/// <summary>
	/// Plaing time of each player
	/// </summary>
	float[] playTime;

	/// <summary>
	/// Loading finish time
	/// </summary>
	float loadFinishTime = 0;

	/// <summary>
	/// 固定化現在のミッションの目標値.
	/// </summary>
	public long currentMissionThreshold { get; private set; }

	/// <summary>
	/// 固定化現在のミッションの進捗.
	/// </summary>
	public long currentMissionCount { get; private set; }

	/// <summary>
	/// The current mission percentage.
	/// </summary>
	protected Dictionary <int, GameObject> playerStatusGauge = new Dictionary <int, GameObject> ();

	/// <summary>
	/// 距離を比較するやつ.
	/// </summary>
	protected Dictionary<int, long> RankingList = new Dictionary<int, long>();

	/// <summary>
	/// 距離を比較するやつ.
	/// </summary>
	public Dictionary<int, int> RankData = new Dictionary<int, int>();
	/// <summary>
	/// Indexed by a 0-based rank from RankData: rank 0 maps to 4 and rank 3 maps to 1, which covers
	/// ranks 0 to 3.
	/// </summary>
	private List<int> StampList = new List<int>{4,3,2,1};

	/// <summary>
	/// One entry per slot, indexed by slot minus one. Each entry holds the latest glide and spin
	/// state received for a remote player and the playTime at which Update should apply it.
	/// </summary>
	PlayerTimer[] playerTimer;
	/// <summary>
	/// Because this is a value type, the handlers change fields through the array element
	/// (playerTimer[slot-1].glideFlag) rather than through a copy.
	/// </summary>
	private struct PlayerTimer 
	{
		public float glideTime;
		public float spinTime;
		public bool glideFlag;
		public bool spinFlag;
	}

	/// <summary>
	/// Copied from the local player's controller on each RunModeUpdate. ApplyToGameUI uses it to
	/// choose between the percent display and the decrease animation.
	/// </summary>
	public bool isUnrivalMode;
	/// <summary>
	/// The host calls LoadReady for itself from methods that run every frame. These three flags
	/// (applyEnd, areaInitialized, initializeEnd) keep it to one self-report per phase, so
	/// loadReadyCount is not inflated.
	/// </summary>
	private bool applyEnd;
	private bool areaInitialized ;
	private bool initializeEnd;
	private bool runReady;

	/// <summary>
	/// Adds up deltaTime in RunModeUpdate until it reaches the start animation duration computed
	/// there.
	/// </summary>
	private float battleStartAniTimer = 0;

	/// <summary>
	/// Position sent in the last periodic sync, used to detect a player that has barely moved.
	/// </summary>
	private Vector3 previousSyncPosition = Vector3.zero;
	/// <summary>
	/// Mission progress is broadcast only when it crosses a 5 percent boundary. For example, 37%
	/// floors to 35, so nothing is sent until the value reaches 40.
	/// </summary>
	private const int SyncPercentUnit = 5;
	private int previousSyncPercent = 0;

	/// <summary>
	/// Counts GameReady reports on the host, including its own, and is compared with the lobby
	/// size.
	/// </summary>
	private int battleStartCount = 0;
	/// <summary>
	/// Slots that have already reported a part result; a repeated report from the same slot is
	/// ignored.
	/// </summary>
	private List<int> partEndCount = new List<int>();

	/// <summary>
	/// The numeric values matter: LoadReady receives (int)State and casts it back, and
	/// OnPeerDisconnected compares ordinals. Declaration order (PreBattle=0 … RunMode=11) is not
	/// the flow order, because AreaInitialize(8) runs before PlayersGauge(7).
	/// </summary>
	private enum State
	{
		PreBattle,							//	戦闘前

		PlayableCheck,			//	プレイ確認.
		StartLoadingView,		//	画面開始.
		ReferenceInitialize,	//	参照初期化
		ApplyGameSettings,		//	ゲーム設定適応.
		BattleMissionData,		// ミッションＤＢ処理.
		BattleStartApi,			//	ゲーム開始API(DB登録).

		/// <summary>
		/// Declared here but entered after AreaInitialize, through the LoadReady target chosen in
		/// AreaInitializeUpdate.
		/// </summary>
		PlayersGauge,

		AreaInitialize,			//	エリア初期化.
		StageInitialize,		//	ステージ初期化.
		RunReady,				//	準備完了.
		RunMode,				//	走行中.
	}

	//--------------------------------------------
	//	loading progress.

	enum LoadingNo
	{
		/// <summary>
		/// Bar percentages. The members count up from 1 (StartLoadinView) to 10 (SetNum), then
		/// MaxNum is 97 and RunReady is 98.
		/// </summary>
		LoadingStartLoadinView = 1,
		LoadingUpdateUserInfo,
		LoadingReferenceInitialize,		//  3%
		LoadingApplyGameSettings,		//	4%
		LoadingAreaInitialize_SetAreaNo,
		LoadingAreaInitialize_notChangeBG,
		LoadingBattleMissionData,		
		LoadingGaugeMarkerData,			
		LoadingBattleStartAPI,
		LoadingSetNum,
		/// <summary>
		/// StageInitializeUpdate maps preload progress onto 9 + floor(88 × done / total), which
		/// reaches exactly 97 when done equals total.
		/// </summary>
		LoadingMaxNum			= 97,
		/// <summary>
		/// Once preload finishes, the target jumps straight here. RunReadyUpdate acts when the
		/// displayed value reaches 98 and again at 99.
		/// </summary>
		LoadingRunReady			= 98,
	}
		

	/// <summary>
	/// Sends the player to the Title scene when no object named GameData exists in the scene.
	/// </summary>
	void Awake()
	{
		if (GameObject.Find ("GameData") == null) {
			SceneLoader.LoadLevel("Title",false);
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		//	インスタンス準備.
		BattleParameter battleParameter = BattleParameter.instance;
		// Shared battle state that survives across rounds; later phases read it instead of local
		// fields.
		PlayersManager battleSetting = PlayersManager.instance;
		// RefCache is cleared, and every phase checks Contains before Set, so all cached
		// references are rebuilt from this scene's objects.
		battleParameter.Clear();
		RefCache.Clear();

		// Restores normal time, because a zero time scale would make Update switch to the 5 fps
		// mode.
		Time.timeScale = 1.0f;
		Util.UnloadUnusedAssets ();

		battleSetting.scene = this.GetComponent<BattleSceneController>();

		// If mission data exists, its per-player data is reset. Otherwise, when a battle is
		// already marked as in progress, changeMissionData advances to the next round.
		if (battleSetting.btlMissionData != null)
		{
			battleSetting.btlMissionData.initPlayerDatas();
		}
		else
		{
			if (battleSetting.nowBattleFlg)
			{
				changeMissionData();
			}
		}

		// Current-round threshold and type are loaded only from initialized mission data;
		// otherwise currentMissionThreshold keeps its default.
		if (battleSetting.btlMissionData != null && battleSetting.btlMissionData.initialized)
		{
			battleSetting.nowBtlMissionSetting = battleSetting.btlMissionData.getNowMissionData();
			currentMissionThreshold = battleSetting.nowBtlMissionSetting.threshold;
			currentMissionType = (RunSceneController.MissionType)battleSetting.nowBtlMissionSetting.mission_type_id;
			currentMissionCount = 0;
		}

		//	stateMachineを作る.
		//	準備動作.
		stateMachine.Add(State.PlayableCheck, PlayableCheckEnter);

		//	開始ローディング.
		stateMachine.Add(State.StartLoadingView, StartLoadingViewEnter, StartLoadingViewUpdate, StartLoadingViewExit);

		//	開始前.
		stateMachine.Add(State.PreBattle, PreBattleEnter, null, PreBattleExit);

		//	リファレンス初期化.
		stateMachine.Add(State.ReferenceInitialize, null,ReferenceInitializeUpdate, ReferenceInitializeExit);

		//	ゲーム設定はパラメータリスト.
		stateMachine.Add(State.ApplyGameSettings, ApplyGameSettingsEnter, ApplyGameSettingsUpdate, ApplyGameSettingsExit);

		///	エリア初期化.
		stateMachine.Add(State.AreaInitialize, AreaInitializeEnter, AreaInitializeUpdate, null);

		//	ステージ初期化
		stateMachine.Add(State.StageInitialize, null, StageInitializeUpdate, null);

		//	ゲーム開始API(DB登録).
		stateMachine.Add(State.BattleStartApi,BattleStartApiEnter, null, null);

		// Playerゲージ作成.
		stateMachine.Add(State.PlayersGauge,PlayersGaugeEnter, null, PlayersGaugeExit);

		//	始動準備.
		stateMachine.Add(State.RunReady, RunReadyEnter, RunReadyUpdate, null);

		//	ゲーム開始.
		stateMachine.Add(State.RunMode, RunModeEnter, RunModeUpdate, null);

		// Each state is registered with enter, update and exit delegates, where null means no
		// callback. Execution starts here, and every later transition is made by a callback
		// through SetState.
		stateMachine.SetState(State.PlayableCheck);

		// 0 is GameSetting, which keeps gameplay-only code inactive until the start animation
		// ends.
		gameModeType = 0;

		// playTime is allocated only inside this block, so it exists only when a SessionController
		// object is found.
		GameObject sessionObj = GameObject.Find("SessionController");
		if (sessionObj) {
			session = sessionObj.GetComponent<SessionController>();

			// Routes every network event to a handler. Most handlers ignore the local slot, act on
			// the remote player, and, on the host, send the packet on to the others.
			session.onGameReady = OnGameReady;
			session.onChangeSeed = OnChangeSeed;
			session.onReceiveBananaUse = OnReceiveBananaUse;
			session.areaSetting = AreaSetting;
			session.onLoadReady = LoadReady;
			session.onNextBattle = NextBattle;
			session.onPartEnd = OnPartEnd;
			session.onPartResult = OnPartResut;
			session.onBananaDamage = OnBananaDamage;
			session.onJump = OnJump;
			session.onGlide = OnGlide;
			session.onSpin = OnSpin;
			session.onPosition = OnPosition;
			session.onDead = OnDead;
			session.onMissionCount = OnMissionCount;
			session.onUnrivalMode = OnUnrivalMode;
			session.onRocketMode = OnRocketMode;
			session.onSpeedChange = OnSpeedChange;
			session.onPeerDisconnected = OnPeerDisconnected;
			session.onLadder = OnLadder;
			session.onBarrier = OnBarrier;

			// Per-slot play clock indexed by slot minus one. Update advances all four entries
			// every frame, and glide/spin timestamps and load finish times are compared against
			// these entries.
			playTime = new float[4];
			for (int i=0; i<playTime.Length; i++) {
				playTime [i] = 0;
			}
		}

		// Starts each slot with no pending glide or spin state.
		playerTimer = new PlayerTimer[PLAYER_MAX];
		for (int i=0; i<playerTimer.Length; i++) {
			PlayerTimer buf = new PlayerTimer ();
			buf.glideTime = 0f;
			buf.spinTime = 0f;
			buf.spinFlag = false;
			buf.glideFlag = false;
			playerTimer [i] = buf;
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		//	最適制御.
		if (Time.timeScale > 0.0f) {
			// When time is stopped, the frame rate drops to 5; when time runs again, it returns to
			// 60. lowerFPSMode ensures each switch happens only once.
			if (lowerFPSMode) {
				Application.targetFrameRate = 60;
				lowerFPSMode = false;
			}
		} else {
			if (!lowerFPSMode) {
				Application.targetFrameRate = 5;
				lowerFPSMode = true;
			}
		}

		//	スタートシーケンス処理開始
		if (gameModeType == (int)GameModeType.GameSetting) {
			// This is the one place where the GameSetting-to-GamePlay switch happens, so the start
			// animation controller decides when play actually begins.
			BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
			if (battleStartController != null && battleStartController.getEndStartAnim()) {
				gameModeType = (int)GameModeType.GamePlay;
			}
		}

		PlayersManager battleSetting = PlayersManager.instance;

		//各プレイヤーのタイム監視.
		for (int i = 0; i < playTime.Length; i++) {
			// Every slot's clock runs, including the local one, before the per-slot checks skip
			// anything.
			playTime [i] += Time.deltaTime;
			// The local player's glide and spin come from local input, so only remote players are
			// driven from playerTimer.
			if (i == battleSetting.myStatus.slot - 1) {
				continue;
			}

			if (gameModeType == (int)GameModeType.GameSetting) {
				continue;
			}

			BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==i+1);
			if (player == null) {
				continue;
			}

			//滑空処理.
			if (player.glideFlag != playerTimer [i].glideFlag && playerTimer [i].glideTime < playTime [i]) {
				// A remote flag takes effect only after the local clock for that slot passes the
				// time in the packet. For example, with glideTime 12.5 the flag is applied on the
				// first frame where playTime[i] is above 12.5.
				player.glideFlag = playerTimer [i].glideFlag;
			}

			//回転処理.
			if (player.spinFlag != playerTimer [i].spinFlag && playerTimer [i].spinTime < playTime [i]) {
				player.spinFlag = playerTimer [i].spinFlag;
			}

		}

		//	ロードが終わる時間に達したらプログレスを進めて止める.
		if (loadFinishTime > 0 && loadFinishTime < playTime[battleSetting.myStatus.slot - 1]) {
			progressRatio = 100;
		}

		// Runs after the clock and mode updates, so state callbacks see this frame's values.
		stateMachine.Update();
	}

	/// <summary>
	/// Clears the shared singletons and cache, stops looping sound effects and restores the time
	/// scale so the next scene starts clean.
	/// </summary>
	void OnDestroy () {
		BattleParameter battleParameter = BattleParameter.instance;
		battleParameter.Clear();
		RefCache.Clear();
		AudioPlayer.StopLoopSE();
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Both pausing and any focus change outside an active round are treated as the local peer
	/// leaving. In OnPeerDisconnected, the own-peer case shows the error dialog and sets
	/// GameDisConnect, and then the session is ended.
	/// </summary>
	void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus || session.status != SessionStatus.InRound) {
			OnPeerDisconnected(session.myPeerInfo.peerID);
			session.EndSession();
		}
	}

	void OnApplicationFocus (bool focusStatus) {
	}

	void PlayableCheckEnter()
	{
		// Collects, waits for finalizers and collects again, so that objects freed by finalizers
		// are also reclaimed before loading.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();

		// Uses a tag lookup, whereas Awake looks the object up by name; either missing check
		// returns to Title.
		if (GameObject.FindWithTag("GameData")) {
			stateMachine.SetState(State.StartLoadingView);
		}
		else{
			SceneLoader.LoadLevel("Title",false);
		}
	}

	/// <summary>
	/// ローディング画面準備.
	/// </summary>
	void StartLoadingViewEnter()
	{
		// Resets the frame rate and the fire points, and marks the scene as not yet initialized.
		Application.targetFrameRate = 60;
		firePoint = 0;

		initialized = false;

		//スタート前スタンバイ用.
		BattleAtlasSettings btlAtlas = base.gameObject.AddComponent<BattleAtlasSettings>();
		// Looks up the cosplay_base master row whose card_id matches the equipped card and passes
		// its atlas index to BattleAtlasSettings.
		var cardID = GameData.userData.GetInt(Api.Key.EquipCardID);
		CosplayBase coslay = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find (s => s["card_id"] == cardID.ToString());
		btlAtlas.equipCardAtlasID = coslay.index_atlas.ToString();

		// The start animation is created under the UI root with unit scale, so it lays out in UI
		// space.
		battleStartAni = Instantiate(Resources.Load<GameObject>("Prefabs/Battle/BattleStartAni")) as GameObject;
		battleStartAni.transform.parent = rootUI.transform;
		battleStartAni.transform.localScale = Vector3.one;
		battleStartAni.name = "BattleStartAni";

		// 参照ノード.
		if (!RefCache.Contains("UI Root")) {
			RefCache.Set("UI Root", rootUI);
		}

		if (!RefCache.Contains("LoadingUI")) {
			RefCache.Set("LoadingUI", loadingUI);
		}
		if (!RefCache.Contains("BattleStart")) {
			RefCache.Set("BattleStart", battleStartAni);
		}

		// UI参照.
		if (!RefCache.Contains("Loading")) {
			RefCache.Set("Loading", loadingUI.GetComponent<BattleLoading>());
		}
		if (!RefCache.Contains("BattleStartController")) {
			RefCache.Set("BattleStartController", battleStartAni.GetComponent<BattleStartController>());
		}

		if (!RefCache.Contains("SessionController")) {
			RefCache.Set("SessionController", session);
		}
	}

	/// <summary>
	/// Waits until the loading view reports that it is shown before the pre-battle sync starts.
	/// </summary>
	void StartLoadingViewUpdate()
	{
		BattleLoading loading = RefCache.Get<BattleLoading>("Loading");
		if (!loading)	{return;}

		if (loading.loadingView) {
			stateMachine.SetState(State.PreBattle);
		}
	}

	void StartLoadingViewExit()
	{
		// The first bar step (1%) is set when leaving the loading view.
		progressRatio = (int)LoadingNo.LoadingStartLoadinView;
	}

	/// <summary>
	/// ミッション情報に応じたアニメーションの再設定.
	/// </summary>
	public void reStartAnimation()
	{
		PlayersManager battleSetting = PlayersManager.instance;
		BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
		// Reset and Init run before AnimationStart, which receives the round number, the mission
		// type id and the threshold from the current mission setting.
		battleStartController.Reset();
		battleStartController.Init();
		battleStartController.AnimationStart(battleSetting.btlMissionData.missionNowCount ,battleSetting.nowBtlMissionSetting.mission_type_id,battleSetting.nowBtlMissionSetting.threshold);
		battleStartController.gameObject.SetActive(true);
	}

	void PreBattleEnter()
	{
		// The host counts itself through NextBattle. A client reports with a packet, and the
		// host's NextBattle counts these reports up to the lobby size.
		if (session.isServer) {
			NextBattle();
		}
		else{
			session.SendPacket(new NextBattlePacket());
		}
	}

	void PreBattleExit()
	{
		PlayersManager battleSetting = PlayersManager.instance;
		// Resets the counter so the next round's pre-battle sync starts from zero.
		battleSetting.nextPlayerCount = 0;
	}

	/// <summary>
	/// リファレンス情報を事前に登録するステート.
	/// </summary>
	void ReferenceInitializeUpdate()
	{
		// Each phase with an Update callback calls this first so the bar keeps moving while work
		// continues.
		ProgressBarUpdate();
			
		// Each frame fills only the first missing key in this chain, so references are built one
		// per frame in a fixed order; later branches can rely on earlier keys.
		if (!RefCache.Contains("PoolContainer")) {
			GameObject poolContainer = Instantiate(poolContainerPrefabs) as GameObject;
			RefCache.Set("PoolContainer", poolContainer);
		}
		else if(!RefCache.Contains("BattleSceneController")) {
			RefCache.Set("BattleSceneController", this.GetComponent<BattleSceneController>());
		}
		else if (!RefCache.Contains("PlayerController")) {
			// A placeholder is stored under PlayerController so that this branch runs once while
			// players are created asynchronously. The local player's completion callback later
			// replaces it with the real controller.
			RefCache.Set("PlayerController", new object());

			PlayersManager battleSetting = PlayersManager.instance;
			// Used only for controllers whose slot is 0: they receive 1, 2 and so on in completion
			// order. The counter advances on every completion, including those that already had a
			// slot.
			int no = 1;

			foreach (string key in battleSetting.playersStatus.Keys) {
				StatusInfo _player = battleSetting.playersStatus [key];
				// Disconnected slots get no player object, and the final check in this method also
				// excludes them.
				if (battleSetting.disConnectedSlot.Contains (_player.slot)) {
					continue;
				}

				PlayerFactory pf = base.GetComponent<PlayerFactory> ();
				// A failed load falls back to the default runner (1000), registered the same way.
				PlayerFactory.Completed completed = delegate(GameObject instance) {
					BattlePlayerController con = instance.GetComponent<BattlePlayerController>();
					con.slot = _player.slot;
					if (con.slot == 0) {
						con.slot = no;
					}
					no++;
					battleSetting.AddPlayerControllers(_player.peerID, con);
					if (_player.peerID.Equals (battleSetting.myStatus.peerID)) {
						con.isMyPlayer = true;
						playerController = con;
						RefCache.Set("PlayerController", playerController);
					}
				};
				// The error callback creates a replacement synchronously and passes it through the
				// same completion path.
				pf.CreateBattleAsync (_player.cosplayID, completed, delegate(string errorMessage) {
					completed(GetComponent<PlayerFactory>().Create(1000));
				});
			}
		}
		else if(!RefCache.Contains("GroundGenerator"))
		{
			// ステージ用参照オブジェクトを用意.
			RefCache.Set("GroundGenerator", Instantiate(groundGeneratorPrefabs));
		}
		else if(!RefCache.Contains("BattleGroundController"))
		{
			GameObject groundGenerate = RefCache.Get<GameObject>("GroundGenerator");
			// The ground controller waits until the real local player controller exists. The null
			// check returns and retries on the next frame.
			groundController = groundGenerate.GetComponent<BattleGroundController>();
			if (groundController) {
				BattlePlayerController player = RefCache.Get<BattlePlayerController>("PlayerController");
				if (player == null) {
					return;
				}
				groundController.playerTransform = player.transform;

				RefCache.Set("BattleGroundController", groundController);
			}
		}
		else{
			// ゲージ等のUI部分を参照.
			GameObject cameraObject = null;
			// Once the UI camera is found, it is cached and the method returns, so the gauges are
			// looked up on the next frame.
			if(!RefCache.Contains("RunUICameraObject"))
			{
				cameraObject = GameObject.Find("RunUICamera");
				if(!cameraObject)	{return;}

				RefCache.Set("RunUICameraObject", cameraObject);
				// Returns even on success, so the lookups below start on the following frame.
				return;
			}
			else{
				cameraObject = RefCache.Get<GameObject>("RunUICameraObject");
			}

			// 参照ノード.
			if (!RefCache.Contains("FireGaugeController")) {
				Transform fireGauge = cameraObject.transform.Find("FireGauge");
				if (!fireGauge) {
					return;
				}
				fireGaugeController = fireGauge.GetComponent<GaugeController>();
				RefCache.Set("FireGaugeController", fireGaugeController);
			}
			else if (!RefCache.Contains("MissionGaugeController")) {
				Transform missionGauge = cameraObject.transform.Find("MissionGauge");
				if (!missionGauge) {
					return;
				}
				missionGaugeController = missionGauge.GetComponent<GaugeController>();
				RefCache.Set("MissionGaugeController", missionGaugeController);
			}
			else if (!RefCache.Contains("ItemButton")) {
				ItemButton item = cameraObject.transform.Find("ItemButton").GetComponent<ItemButton>();
				if (!item) {
					return;
				}
				RefCache.Set("ItemButton", item);
			}
			else if (!RefCache.Contains("CameraController")) {
				GameObject camera = GameObject.FindWithTag("SubCamera") ;
				cameraController = camera.GetComponent<BattleCameraController>();
				RefCache.Set("CameraController", cameraController);
			}
			else if (!RefCache.Contains("TouchControllerObject")) {
				// Reuses an object tagged TouchController if one exists; otherwise the prefab is
				// instantiated.
				GameObject touchController = GameObject.FindWithTag("TouchController") ?? Instantiate(touchControllerPrefabs) as GameObject;
				RefCache.Set("TouchControllerObject", touchController);
			}
			else if (!RefCache.Contains("TouchController")) {
				GameObject touchController = RefCache.Get<GameObject>("TouchControllerObject");
				this.touchController = touchController.GetComponent<TouchController>();
				RefCache.Set("TouchController", this.touchController);
			}
			else if (!RefCache.Contains("ExiterTrigger")) {
				GameObject obj = GameObject.FindWithTag("ExiterTrigger") ;
				exiter = obj.GetComponent<ObjectFollower>();
				RefCache.Set("ExiterTrigger", exiter);
			}
			else if (!RefCache.Contains("CreaterTrigger")) {
				GameObject obj = GameObject.FindWithTag("CreaterTrigger") ;
				creater = obj.GetComponent<ObjectFollower>();
				RefCache.Set("CreaterTrigger", creater);
			}
			else if (!RefCache.Contains("SweetsFactory")) {
				GameObject obj = GameObject.Find("SweetsFactory") ;
				RefCache.Set("SweetsFactory", obj.GetComponent<SweetsFactory>());
			}
			else if (!RefCache.Contains("BananaFactory")) {
				GameObject obj = GameObject.Find("BananaFactory") ;
				RefCache.Set("BananaFactory", obj.GetComponent<BananaFactory>());
			}
			else
			{
				BattleParameter battle = BattleParameter.instance;
				// Falls back to the local player's supporter level if BattleParameter has none
				// yet.
				if (battle.supporterLv == null) {
					PlayersManager battleSetting = PlayersManager.instance;
					battle.supporterLv = battleSetting.myStatus.supporter;
				}
					
				// Proceeds only when every connected player's controller has been registered,
				// meaning all asynchronous creations have completed.
				if (PlayersManager.instance.playerControllers.Count == PlayersManager.instance.playersStatus.Values.Count(s => !PlayersManager.instance.disConnectedSlot.Contains(s.slot))) {
					stateMachine.SetState(State.ApplyGameSettings);
				}
			}
		}
	}

	void ReferenceInitializeExit()
	{
		// Bar target becomes 3% once all references are cached.
		progressRatio = (int)LoadingNo.LoadingReferenceInitialize;
	}

	/// <summary>
	/// ゲーム設定を登録開始.
	/// </summary>
	void ApplyGameSettingsEnter()
	{
	}

	/// <summary>
	/// ゲーム設定を登録実行.
	/// </summary>
	void ApplyGameSettingsUpdate()
	{
		ProgressBarUpdate();

		// 各クラスのパラメータをインスタンスから取得.
		BattleParameter battleParameter = BattleParameter.instance;
			
		// A fresh parameter set is built from the inspector defaults on every call, and Initialize
		// applies it.
		BattleParameter.InitizalizeParameters parameters = new BattleParameter.InitizalizeParameters ();

		parameters.fireDuration 		= defaultFireDuration;
		parameters.firePointNorma		= defaultFirePointNorma;
		parameters.dashDuration			= defaultDashDuration;
		parameters.ladderDuration		= defaultLadderDuration;
		parameters.barrierHP			= defaultBarrierHP;
		parameters.sweetsThreshold		= defaultSweetsThreshold;
		parameters.enemyThreshold		= defaultEnemyThreshold;

		battleParameter.Initialize (parameters);

		// A client applies the settings once, moves straight on and reports to the host. The host
		// applies them once (applyEnd) and counts itself, but stays in this state until LoadReady
		// has counted every lobby member.
		if (!session.isServer) {
			battleParameter.ApplyRunParameter ();
			stateMachine.SetState (State.AreaInitialize);
			session.SendPacket (new LoadReadyPacket ((int)State.AreaInitialize));
		} else if (!applyEnd) {
			battleParameter.ApplyRunParameter ();
			LoadReady ((int)State.AreaInitialize);
			applyEnd = true;
		}
	}

	/// <summary>
	/// ゲーム設定終了時の処理.
	/// </summary>
	void ApplyGameSettingsExit()
	{
		progressRatio = (int)LoadingNo.LoadingApplyGameSettings;
	}


	void AreaInitializeEnter()
	{
	}

	/// <summary>
	/// エリア初期化
	/// </summary>
	void AreaInitializeUpdate()
	{
		ProgressBarUpdate();

		// Waits until an AreaSettings object exists in the scene.
		if (!areaSettings) {
			GameObject obj = GameObject.Find("AreaSettings");
			if (obj) {
				//	負荷軽減のためシーン中に一度だけ作る.
				if (this.areaSettings == null){
					this.areaSettings = obj.GetComponent<BattleAreaSettings>();
				}
			}
		} else {
			// progressRatio doubles as a step marker: below 5 it sets the area number, below 6 it
			// retries ChangeBG until that returns true, and otherwise it finishes the phase.
			if (progressRatio < (int)LoadingNo.LoadingAreaInitialize_SetAreaNo ) {
				areaSettings.SetAreaNo();
				progressRatio = (int)LoadingNo.LoadingAreaInitialize_SetAreaNo;
			} else if (progressRatio < (int)LoadingNo.LoadingAreaInitialize_notChangeBG ) {
				if(!areaSettings.ChangeBG()) {
					return;
				}

				progressRatio = (int)LoadingNo.LoadingAreaInitialize_notChangeBG;
			} else {
				//	エリア情報取得遅延破棄.
				areaSettings = null; 

				// The settings object is destroyed after use and the cached reference cleared;
				// AreaSetting looks the object up again if it needs it.
				Destroy (GameObject.Find ("AreaSettings"));

				PlayersManager battleSetting = PlayersManager.instance;
				// Sends the local slot's battle status before reporting that this phase is done.
				battleSetting.SendBattleStatus(battleSetting.myStatus.slot);

				// Same pattern as ApplyGameSettingsUpdate: a client advances and reports, while
				// the host counts itself once through areaInitialized and waits for everyone.
				if (!session.isServer) {
					stateMachine.SetState (State.PlayersGauge);
					session.SendPacket (new LoadReadyPacket ((int)State.PlayersGauge));
				} else if (!areaInitialized) {
					LoadReady ((int)State.PlayersGauge);
					areaInitialized = true;
				}
			}
		} 
	}

	void PlayersGaugeEnter()
	{
		PlayersManager battleSetting = PlayersManager.instance;

		// Counts every status entry, disconnected ones included, so slot numbers 1 to players are
		// all visited.
		players = battleSetting.playersStatus.Count;

		for (int no = 1; no <= players; no++) {
			if (battleSetting.disConnectedSlot.Contains (no)) {
				// For a disconnected slot, the gauge, icon and name objects with that slot's
				// number are hidden.
				string[] objName = { "playerGauge_{0}p", "CosplayIcon_{0}","name{0}p" };
				for (int i = 0; i < 3; i++) {
					GameObject _gaugeObj = GameObject.Find (string.Format (objName [i], no));
					if (_gaugeObj != null) {
						_gaugeObj.SetActive (false);
					}
				}
			} else {
				GameObject _gaugeObj = GameObject.Find (string.Format ("playerGauge_{0}p", no));
				GameObject _nameObj = GameObject.Find (string.Format ("name{0}p", no));
				if (_gaugeObj == null || _nameObj == null) {
					return;
				}

				BattlePlayerMissionGauge _gauge = _gaugeObj.GetComponent <BattlePlayerMissionGauge>();
				if (_gauge == null) {
					return;
				}
					
				_gauge.playerCount = players;

				StatusInfo sInfo = battleSetting.playersStatus.Values.FirstOrDefault (s => s.slot == no);
				if (sInfo == null) {
					return;
				}

				_gauge.cosplayId = sInfo.cosplayID;

				int _slot = battleSetting.myStatus.slot;
				_gauge.myPlayer = no == _slot;

				_gauge.Init ();

				// Cached under the object's own name, for example playerGauge_2p, which
				// PlayersGaugeExit reads back.
				RefCache.Set (_gaugeObj.name, _gaugeObj);

				// Spreads the name labels evenly from -600 across 1180 units. For example, with 3
				// players the spacing is 295, giving x positions of -305, -10 and 285.
				_nameObj.transform.localPosition = new Vector3 (-600f + (1180f / (players + 1)) * no, _nameObj.transform.localPosition.y, 1f);
				PeerInfo peer = session.lobbyMember [sInfo.peerID];
				if (peer == null) {
					return;
				}
				_nameObj.GetComponent<UILabel>().text = peer.displayName;
			}
			// Each visited slot adds one zero to both marker lists, so the lists are indexed by
			// slot minus one.
			mileageForMarker.Add(0);
			submileageForMarker.Add(0);
		}

		// Slots above the player count, up to PLAYER_MAX, are hidden and still receive marker
		// entries. For example, with 2 players, slots 3 and 4 are hidden.
		for (int no = players + 1; no <= PLAYER_MAX; no++) {
			string[] objName = { "playerGauge_{0}p", "CosplayIcon_{0}","name{0}p" };
			for (int i = 0; i < 3; i++) {
				GameObject _gaugeObj = GameObject.Find (string.Format (objName [i], no));
				if (_gaugeObj != null) {
					_gaugeObj.SetActive (false);
				}
			}
			mileageForMarker.Add(0);
			submileageForMarker.Add(0);
			continue;
		}

		// Moves to the battle-start phase directly from the enter callback, without waiting on
		// LoadReady.
		stateMachine.SetState(State.BattleStartApi);

	}

	void PlayersGaugeExit()
	{

		PlayersManager battleSetting = PlayersManager.instance;
		// Uses 0-based indices: playerStatusGauge is keyed by slot minus one, and RankingList by
		// slot.
		for (int no = 0; no < players; no++) {
			if (battleSetting.disConnectedSlot.Contains (no + 1)) {
				continue;
			}

			GameObject _gaugeObj = null;
			_gaugeObj = RefCache.Get<GameObject>(string.Format("playerGauge_{0}p",no + 1));
			if (_gaugeObj != null) {
				// Connected slots whose cached gauge exists are stored for the per-player gauge
				// updates in ApplyToGameUI.
				if (!playerStatusGauge.ContainsKey (no)) {
					playerStatusGauge.Add (no, _gaugeObj);
				}
			}
			// 開始時の距離ランキング値を登録
			if (!playerStatusGauge.ContainsKey(no)){
				// Both branches leave RankingList[slot] at 0 for each connected slot at the start
				// of a round.
				RankingList.Add (no + 1, 0);
			}
			else{
				RankingList[no + 1] = 0;
			}
		}

		// Bar target becomes 8% once the gauges are set up.
		progressRatio = (int)LoadingNo.LoadingGaugeMarkerData;
	}

	void BattleStartApiEnter()
	{
		// Only the host calls the battle-start API, and the coroutine moves it to StageInitialize
		// afterwards. Clients move there directly.
		if (session.isServer) {
			StartCoroutine ("BattleStartSession");
		} else {
			stateMachine.SetState (State.StageInitialize);
		}

		progressRatio = (int)LoadingNo.LoadingBattleStartAPI;
	}

	/// <summary>
	/// ステージ初期化
	/// </summary>
	void StageInitializeUpdate()
	{
		// The span of bar percentages that the preload fills, added on top of the BattleStartAPI
		// value of 9.
		float taikisu = 88;
		ProgressBarUpdate();
		
		// Recreates the ground generator if the cache no longer holds it, and takes the ground
		// controller from it.
		if (!RefCache.Contains("GroundGenerator")) {

			// ステージ用参照オブジェクトを用意.
			RefCache.Set("GroundGenerator", Instantiate(groundGeneratorPrefabs));
			GameObject groundGenerate = RefCache.Get<GameObject>("GroundGenerator");
			groundController = groundGenerate.GetComponent<BattleGroundController>();
		}

			// While the target is below 97, PreLoad runs once per frame. For example, with 50 of
			// 100 steps done the target is 9 + floor(88 × 0.5) = 53.
			if (progressRatio < (int)LoadingNo.LoadingMaxNum) {
				
				//	durationを通知して初期化
				if (!groundController.PreLoad())
				{
					progressRatio = (int)LoadingNo.LoadingBattleStartAPI + Mathf.FloorToInt (taikisu * groundController.progressCount / groundController.progressCountMax);
					// 状態遷移.
					return;
				}
				// Jumps to 98 once PreLoad returns true, so the next frame takes the else branch.
				progressRatio = (int)LoadingNo.LoadingRunReady;
			}  else {
				
				// A client advances and reports. The host counts itself once through initializeEnd
				// and advances when all members are ready.
				if (!session.isServer) {
					stateMachine.SetState (State.RunReady);
					session.SendPacket (new LoadReadyPacket ((int)State.RunReady));
				} else if (!initializeEnd) {
					LoadReady ((int)State.RunReady);
					initializeEnd = true;
				}
			}
	}

	void RunReadyEnter(){
	}

	void RunReadyUpdate()
	{
		ProgressBarUpdate();

		PlayersManager battleSetting = PlayersManager.instance;

		// The displayed value reaches 98 through ProgressBarUpdate. At that point the host places
		// the first ground group, and the counter is pushed to 99.
		if (progressDisplay == (int)LoadingNo.LoadingRunReady) {
			
			if (session.isServer) {
				groundController.SetFirstGroup ();
			}
			// Moving to 99 means this branch runs only once; the next branch handles the ready
			// report.
			progressDisplay = (int)LoadingNo.LoadingRunReady + 1;
		} else if (progressDisplay == (int)LoadingNo.LoadingRunReady + 1) {

			// A client sends its slot and its own play clock once. The host reports for slot 1
			// using playTime[0], going straight to OnGameReady.
			if (!session.isServer && !runReady) {
				session.SendPacket (new GameReadyPacket ((int)battleSetting.myStatus.slot, playTime [battleSetting.myStatus.slot - 1]));
				runReady = true;
			} else if (session.isServer && !runReady) {
				OnGameReady (1, playTime [0]);
				runReady = true;
			}
		} else if (progressDisplay >= 100) {
			// 状態遷移.
			battleSetting.nowBattleFlg = true;

			// nowBattleFlg is set before leaving; the next Start reads it to decide whether to
			// call changeMissionData. Audio is stopped and its cache cleared so RunModeEnter can
			// start the battle music.
			AudioPlayer.StopBGM ();
			AudioPlayer.ClearCache ();

			stateMachine.SetState(State.RunMode);
		} else {
			// Below 98, this steps the counter every frame, in addition to ProgressBarUpdate's
			// step every other frame.
			progressDisplay++;
		}
	}

	void RunModeEnter(){
		// The intro jingle, the BGM delayed by 3 seconds and the counter reset happen only on the
		// scene's first entry into run mode.
		if (!initialized) {
			AudioPlayer.PlayOneShotBGM ("Jingle_BattleIntro");
			AudioPlayer.PlayDelayedBGM("Battle",3.0f);
			firePoint = 0;
			sweetsCount = 0;
			enemyCount = 0;
		}

		PlayersManager battleSetting = PlayersManager.instance;
		// Every player starts at the ground's velocity, remote players included.
		foreach (string key in battleSetting.playerControllers.Keys) {
			battleSetting.playerControllers [key].velocityX = groundController.velocityX;
		}

		//	スタートシーケンス処理開始
		BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
		// Starts the start animation with the round, the mission type and the threshold; Update
		// waits for it to end before switching to GamePlay.
		battleStartController.AnimationStart(battleSetting.btlMissionData.missionNowCount ,battleSetting.nowBtlMissionSetting.mission_type_id,battleSetting.nowBtlMissionSetting.threshold);

		initialized = true;
	}

	void RunModeUpdate()
	{
		// Allows 1.2 seconds per player. For example, with 3 players, 3.6 seconds pass before an
		// inactive start controller is reactivated.
		float startAniDuration = 0.9f * players + 0.3f * players;

		if (battleStartAniTimer < startAniDuration) {
			BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
			battleStartAniTimer+=Time.deltaTime;
			if (!battleStartController.gameObject.activeSelf) {
				if (battleStartAniTimer >= startAniDuration) {
					battleStartController.gameObject.SetActive (true);
				}
			}
		}

		// The mission check runs before the death check, so a part can still end while the local
		// player is dead.
		checkMissionStatus ();

		//	デッド時の処理抑制.
		if (playerController.IsDead()) {
			// The fire, target-follow, rank, UI and position-sync steps below are all skipped
			// while the local player is dead.
			return;
		}

		BattleParameter battle = BattleParameter.instance;
		PlayersManager btl = PlayersManager.instance;

		// Full fire points are spent: the counter resets, and unrivalled mode starts locally with
		// this slot's battle-status duration and is broadcast.
		if(firePoint >= battle.firePointNorma) {

			PlayersManager.BattleStatus btlStatus = btl.battleStatus[playerController.slot];

			firePoint = 0;
			playerController.StartUnrivalMode(btlStatus.unrivalDuration);
			sendUnrivalMode(playerController.slot, btlStatus.unrivalDuration);
		}

		// 無敵モードの判定.
		if(isUnrivalMode != playerController.isUnrivalMode) {
			isUnrivalMode = playerController.isUnrivalMode;
		}

		//	プレイヤーの位置を補助用に配置.
		foreach (string key in btl.playerControllers.Keys) {
			if (btl.playerControllers [key] == null) {
				continue;
			}
			GameObject targetObject = btl.playerControllers [key].gameObject;

			//二番目の人より後ろになったとき対象を切り替える.
			if (later == null || targetObject.transform.position.x < later.transform.position.x) {

				// `later == null` uses Unity's object comparison, so a destroyed target also
				// causes a new target to be picked.
				later = targetObject;
				exiter.ChangeTarget (later);
			}
			//二番目の人より前になったとき対象を切り替える.
			if (faster) {
				// A player who is not ahead of the current front player skips the creater update
				// for this pass.
				if (targetObject.transform.position.x <= faster.transform.position.x) {
					continue;
				}
			}

				// Reached by the first player when no front target exists, or by any player whose
				// x is greater than the current front player's.
				faster = targetObject;
				creater.ChangeTarget (faster);
		}

		// Ranks and UI are updated even during the intro; ApplyToGameUI has its own GamePlay
		// check.
		UpdateDistanceRank ();
		ApplyToGameUI();

		// 状態遷移.
		//イントロ中はここで終了.
		if(gameModeType != (int)GameModeType.GamePlay) {	return ; }

		int slotNo = btl.myStatus.slot;
		// Each slot sends on a different frame of a 180-frame cycle: slot 1 at remainder 15, slot
		// 2 at 30, and so on.
		if(Time.frameCount % 180 == slotNo * 15) {
			BattlePlayerController player = btl.playerControllers.Values.FirstOrDefault(p => p.slot ==slotNo);
			if (player == null) {
				return;
			}

			// If the player has moved less than 1 unit since the last sync, it is raised 1 unit in
			// y before its position is sent.
			if (Vector3.Distance (previousSyncPosition, player.transform.position) < 1) {
				var buf = player.transform.position;
				buf.y += 1;
				player.transform.position = buf;
			}
			sendPosition (player.slot, player.transform.position);
			previousSyncPosition = player.transform.position;
		}
	}

	
	/// <summary>
	/// ミッションのdatabase.
	/// </summary>
	private IEnumerator RegistPartResultDB()
	{
		//	ロードが残ってる時は待機.
		PlayersManager battleSetting = PlayersManager.instance;
		// availableApi works as a busy flag shared with BattleStartSession, so only one request is
		// in flight at a time.
		while (battleSetting.availableApi) {
			yield return 0;
		}

		// The server's round number is one more than missionNowCount, and the same value is used
		// to read each slot's result.
		int round = battleSetting.btlMissionData.missionNowCount;
		BattleMissionData missionData  = battleSetting.btlMissionData;
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add("battle_id", battleSetting.battleID.ToString());
		data.Add("round", (round+1).ToString());
		data.Add("mission_id", battleSetting.nowBtlMissionSetting.mission_type_id.ToString());

		// One entry per battleStatus slot, in key order. rank_data carries each result's userId
		// and point_data its missionValue, and both are comma-joined.
		List<string> rankData = new List<string>();
		List<string> pointData = new List<string>();
		List<int> keyList = new List<int>(battleSetting.battleStatus.Keys);
		foreach (int key in keyList) {
			BattleMissionData.BattleResultOne one = missionData.getResultPlayerData ((round+1), key);
			rankData.Add(one.userId.ToString());
			pointData.Add (one.missionValue.ToString());
		}

		data.Add("rank_data", string.Join(",", rankData.ToArray()));
		data.Add("point_data", string.Join(",", pointData.ToArray()));

		RequestController request = RequestController.Create(Api.RequestApi.BattlePartHistory, data);

		// The flag is held for the whole request so that other API coroutines keep waiting.
		battleSetting.availableApi = true;
		yield return StartCoroutine(request.SendRequest());
		battleSetting.availableApi = false;

		// On an error, the session-disconnect dialog is shown unless one is already open.
		if (request.error && connectError == null) {
			// エラーダイアログ.
			connectError = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/Battle/Error/SessionDisconnect")) as GameObject;
			// 見た目の調整用.
			connectError.transform.parent = rootUI.transform;
			connectError.transform.localScale = Vector3.one;
			connectError.SetActive(true);
		}
	}

	/// <summary>
	/// ゲーム開始通知.
	/// </summary>
	private IEnumerator BattleStartSession()
	{
		//	ロードが残ってる時は待機.
		PlayersManager battleSetting = PlayersManager.instance;
		while (battleSetting.availableApi) {
			yield return 0;
		}

		// The battle is registered only on the first part; later rounds reuse the stored battleID.
		if (!battleSetting.nowBattleFlg) {

			// Builds a comma list of every other player's userID, for example "12,34,", and then
			// drops the trailing comma.
			string guestIDs = string.Empty;
			foreach (string key in battleSetting.playersStatus.Keys) {
				if (battleSetting.playersStatus [key].peerID == battleSetting.myStatus.peerID) {
					continue;
				}

				guestIDs += battleSetting.playersStatus [key].userID + ",";
			}
			guestIDs = guestIDs.Remove(guestIDs.Length - 1, 1);

			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("host", GameData.userData.GetString (Api.Key.UserID));
			data.Add ("guests", guestIDs);

			RequestController request = RequestController.Create (Api.RequestApi.BattleStart, data);
			
			battleSetting.availableApi = true;
			yield return StartCoroutine(request.SendRequest());
			battleSetting.availableApi = false;
			// On an error, the dialog is shown and the coroutine stops, leaving the state in
			// BattleStartApi.
			if (request.error) {
				if (connectError == null) {
					// エラーダイアログ.
					connectError = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/Battle/Error/SessionDisconnect")) as GameObject;
					// 見た目の調整用.
					connectError.transform.parent = rootUI.transform;
					connectError.transform.localScale = Vector3.one;
					connectError.SetActive(true);
				}
				yield break;
			}
			// The id returned by the server is stored for RegistPartResultDB.
			int battleID = int.Parse(request.apiResult["battle_id"].ToString());

			battleSetting.battleID = battleID;
		}
		// Reached after registration or directly on later rounds; it moves the host on to stage
		// preload.
		stateMachine.SetState(State.StageInitialize);
	}

	/// <summary>
	/// プログレスバーの更新.
	/// </summary>
	private void ProgressBarUpdate()
	{
		BattleLoading loading = RefCache.Get<BattleLoading>("Loading");
		if (!loading)	{return;}

		// Moves at most one percent per two frames. For example, at 60 fps the displayed value
		// climbs by 30 per second.
		if (Time.frameCount % 2 == 0 && progressDisplay < progressRatio) {
			progressDisplay++;
		}

			// The slider takes 0 to 1, so the percentage is divided by 100.
			loading.SetSliderValue(progressDisplay / 100.0f);
	}

	/// <summary>
	/// ゲーム状態をUIに反映.
	/// </summary>
	private void ApplyToGameUI()
	{
		// プレイヤーが既にデッドの場合はUI更新処理をスキップ
		if (playerController.IsDead()) {
			return;
		}

		// スタートシーケンス処理終了まで処理抑制.
		if(gameModeType != (int)GameModeType.GamePlay) {
			return ; 
		}

		BattleParameter battle = BattleParameter.instance;
		BattlePlayerController player = RefCache.Get<BattlePlayerController>("PlayerController");
		if (player == null) {
			return;
		}
		// The same formula is applied to the other players below, so mileage and the marker values
		// are comparable.
		mileage = Mathf.Max(0.0f, player.transform.position.x / 3.34f );

		PlayersManager battleSetting = PlayersManager.instance;
		// The loop covers every other connected slot, and their marker values are stored at slot
		// minus one.
		for (int i = 0; i < players; i++) {
			if (i+1 == player.slot) {
				continue;
			}
			if (battleSetting.disConnectedSlot.Contains (i + 1)) {
				continue;

			}
			BattlePlayerController iPlayer = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==(i+1));
			if (iPlayer == null) {
				continue;
			}
			mileageForMarker[i] = Mathf.Max(0.0f, iPlayer.transform.position.x / 3.34f );
		}
			
		// ゲージを設定.
		BattleFireGaugeController fireGauge = fireGaugeController.GetComponent<BattleFireGaugeController>();
		// Outside unrivalled mode the gauge shows floor(firePoint × 100 / norma); for example, 150
		// of 600 gives 25. In unrivalled mode it plays its decrease animation instead.
		if (!isUnrivalMode)
		{
			fireGaugeController.percent = Mathf.FloorToInt(firePoint * 100.0f / battle.firePointNorma);
			fireGauge.playerSlot = playerController.slot;
			fireGauge.PointReset ();
		}
		else{
			fireGauge.DecreaseGaugeAnimation();
		}

		// The local player's gauge uses the local count; the per-player gauges below use the
		// synced missionCounts.
		missionGaugeController.percent = CalculationMissionClearPercent();

		for (int i = 0; i < players; i++) {
			if (battleSetting.disConnectedSlot.Contains (i + 1)) {
				continue;
			}

			// playerStatusGauge is keyed by slot minus one, as filled in PlayersGaugeExit.
			GaugeController pMissionGauge = playerStatusGauge[i].GetComponent<GaugeController>();
			pMissionGauge.percent = CalculationMissionClearPercentForGauge(i);
		}
		CheckArriveSameTime ();
	}

	/// <summary>
	/// 同時刻到着判定
	/// </summary>
	void CheckArriveSameTime()
	{
		PlayersManager battleSetting = PlayersManager.instance;

		// Ranks are recomputed only until the part result is registered, which freezes them for
		// the result screen.
		if (!registResultFlg) {
			
			// Disconnected slots rank with a count of 0; the others use the shared missionCounts.
			for (int i = 0; i < players; i++) {
				if (battleSetting.disConnectedSlot.Contains (i + 1)) {
					this.RankingList [i + 1] = 0;
				} else {
					this.RankingList [i + 1] = battleSetting.missionCounts [i + 1];
				}
			}


			// The keys are sorted by their counts in ascending order, and then both arrays are
			// reversed, giving the highest count first.
			int[]  keys = new int[this.RankingList.Count];
			long[] vals = new long[this.RankingList.Count];
			this.RankingList.Keys.CopyTo(keys, 0);
			this.RankingList.Values.CopyTo(vals, 0);

			// Array.Sort does not keep the order of equal values, so tied slots may come out in
			// any order; the rank loop gives them the same rank.
			System.Array.Sort(vals, keys);
			System.Array.Reverse(vals);
			System.Array.Reverse(keys);
			System.Collections.Generic.Dictionary<int, long> sortedPairs
			= new System.Collections.Generic.Dictionary<int, long>();
			for (int i = 0; i < keys.Length; i++) {
				sortedPairs.Add(keys[i], vals[i]);
			}

			int slot = battleSetting.myStatus.slot;

			// ゴールしていない場合の順位判定
			int count = 0;
			// Tied counts share a rank through diff. For example, counts 50, 30, 30 and 10 give
			// ranks 0, 1, 1 and 3; three equal counts all get 0.
			int diff = 0;
			long now = 0;
			foreach(int key in sortedPairs.Keys){
				if(count > 0){
					if(sortedPairs[key] == now)
					{
						diff--;
					}
					else
					{
						diff = 0;
					}
				}
				if(RankData.ContainsKey(key)){
					RankData[key] = count + diff;
					}
				else{
					RankData.Add(key, count + diff);
				}

				now = sortedPairs[key];
				count++;
			}

			// Stores the local slot's 0-based rank for other components to read.
			playerRank = RankData[slot];
		}
	}

	/// <summary>
	/// 進捗値を%に変換
	/// </summary>
	/// <returns>The to percent.</returns>
	/// <param name="count">Count.</param>
	private int CountToPercent(long count)
	{
		// Rounds down. For example, a count of 37 against a threshold of 200 gives 18.
		return Mathf.FloorToInt(count * 100.0f / currentMissionThreshold);
	}

	/// <summary>
	/// %を進捗値に変換
	/// </summary>
	/// <returns>The to count.</returns>
	/// <param name="percent">Percent.</param>
	private int PercentToCount(int percent)
	{
		// Rounds up, converting back to a count at a percentage boundary. For example, 15% of 200
		// gives 30.
		return Mathf.CeilToInt(percent * currentMissionThreshold / 100.0f);
	}

	/// <summary>
	/// パーセントを指定の単位で切り捨てる
	/// </summary>
	/// <returns>The to unit.</returns>
	/// <param name="value">Value.</param>
	/// <param name="unit">Unit.</param>
	private int FloorToUnit(int value, int unit)
	{
		// For example, 18 with a unit of 5 gives 15. Combined with the two helpers above, a count
		// of 37 of 200 is sent as 30.
		int frac = value % unit;
		return value - frac;
	}

	/// <summary>
	/// ミッションゲージ算出（絶対値の場合）.
	/// </summary>
	/// <returns>The challenge percent.</returns>
	protected int CalculationMissionClearPercent()
	{
		// Score missions always show 0 here.
		if (currentMissionType == RunSceneController.MissionType.Score) {
			return 0;
		}

		BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
		// While the start animation runs, the distance baseline follows the current mileage, so
		// progress starts from zero when play begins.
		if(!battleStartController.getEndStartAnim()) {
			submileage = mileage;
			return 0;
		}

		if (currentMissionType == RunSceneController.MissionType.Distance) {
			PlayersManager battleSetting = PlayersManager.instance;
			// A Distance mission's count is the distance covered since the baseline, stored in the
			// shared counts and capped at the threshold.
			currentMissionCount = Mathf.FloorToInt(mileage - submileage);
			int _slot = battleSetting.myStatus.slot;
			battleSetting.missionCounts [_slot] = currentMissionCount;
			if(battleSetting.missionCounts[_slot] > currentMissionThreshold){
				battleSetting.missionCounts[_slot] = currentMissionThreshold;
			}

			// During GamePlay, the count is broadcast at the 5% boundary value whenever a new
			// boundary is crossed.
			int progress5 = FloorToUnit(CountToPercent(currentMissionCount), SyncPercentUnit);
			//5%刻みで送信する.
			if (progress5 > previousSyncPercent) {
				if (gameModeType == (int)GameModeType.GamePlay) {
					sendMissionCount (_slot, PercentToCount (progress5));
				}
				previousSyncPercent = progress5;
			}
		}
		
		// For other mission types, currentMissionCount is advanced by CountUpObject; the result is
		// clamped to 100 or floored as a percentage.
		if (currentMissionCount >= currentMissionThreshold) {
			return 100;	//	絶対値は100を返す.
		}

		return Mathf.FloorToInt(currentMissionCount * 100.0f / currentMissionThreshold);
	}

	// 相対値を返す.
	protected int CalculationMissionClearPercentForGauge(int slot)
	{
		// slot here is 0-based; the count is read from missionCounts at slot + 1.
		long count = 0; 
		if (currentMissionType == RunSceneController.MissionType.Score) {
			return 0;
		}

		BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
		// Captures the marker baseline during the intro and returns 0, matching the local gauge.
		if (!battleStartController.getEndStartAnim()) {
			submileageForMarker[slot] = mileageForMarker[slot];
			return 0;
		}

		PlayersManager battleSetting = PlayersManager.instance;

		count = battleSetting.missionCounts[slot + 1];

		if (count >= currentMissionThreshold) {
			return 100;	//	絶対値は100を返す.
		}
		return Mathf.FloorToInt (count * 100.0f / currentMissionThreshold);
		
	}

	private void UpdateDistanceRank()
	{
		PlayersManager battleSetting = PlayersManager.instance;
		// Disconnected players are left out, and the remaining players are ranked by x in
		// descending order, with rank 0 for the player furthest ahead.
		Dictionary<int, float> posList = new Dictionary<int, float>();
		foreach (BattlePlayerController player in battleSetting.playerControllers.Values) {
			if (battleSetting.disConnectedSlot.Contains (player.slot)) {
				continue;
			}

			posList.Add(player.slot, player.transform.position.x);
		}
		// AddFirePoint reads the resulting distanceRank to double points for every player except
		// the one in front.
		var orderdPoslist = posList.OrderByDescending(p => p.Value);
		int rank = 0;
		foreach (KeyValuePair<int, float> pair in orderdPoslist) {
			battleSetting.distanceRank[pair.Key] = rank;
			rank++;
		}
	}

	/// <summary>
	/// ミッション状態をチェックして条件を満たしたら終了させる.
	/// </summary>
	void checkMissionStatus()
	{
		PlayersManager btl = PlayersManager.instance;
		// Only runs during GamePlay, so a client that has switched to GameMiddleResult stops
		// checking.
		if (gameModeType != (int)GameModeType.GamePlay) {
			return;
		}

		BattlePlayerController player = RefCache.Get<BattlePlayerController>("PlayerController");
		int slot = player.slot;
		// Reaching the threshold clamps the count and ends the part. The host ends it directly,
		// and a client notifies the host; Start wires session.onPartEnd to OnPartEnd.
		if (btl.missionCounts [slot] >= currentMissionThreshold) {
			btl.missionCounts [slot] = currentMissionThreshold;
			if (session.isServer) {
				OnPartEnd ();
			} else {
				// The mode changes before the packet is sent, which stops both this check and
				// gameplay updates on the client.
				gameModeType = (int)GameModeType.GameMiddleResult;
				session.SendPacket (new PartEndPacket ());
			}
		}
	}

	void PartResultView()
	{
		Util.UnloadUnusedAssets ();
		// registResultFlg lets the result be recorded and shown only once per part;
		// changeMissionData clears it.
		if (registResultFlg) {return;}

		PlayersManager btl = PlayersManager.instance;

		BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
		// Marking the start animation as not ended makes the percent methods return 0 and capture
		// baselines again for the next round.
		battleStartController.setEndStartAnim(false);
		int round = btl.btlMissionData.missionNowCount;
		RegistPartResult (round);

		// The result panel is created under the UI root and initialized before it is shown.
		battlePartResultPanel = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/Battle/BattlePartResult")) as GameObject;
		battlePartResultPanel.transform.parent = rootUI.transform;
		battlePartResultPanel.transform.localScale = Vector3.one;
		BattlePartResult battlePartResult = battlePartResultPanel.GetComponent<BattlePartResult> ();
		battlePartResult.Initialize ();
		battlePartResult.gameObject.SetActive (true);

		registResultFlg = true;
	}

	void RegistPartResult(int round)
	{
		PlayersManager battleSetting = PlayersManager.instance;

		// Slots without a status entry or without a peer in the lobby are skipped.
		Dictionary <string, PeerInfo> lobby = session.getLobbyMember ();

		foreach (int slot in battleSetting.battleStatus.Keys) {
			long missionCount = battleSetting.missionCounts [slot];
			
			StatusInfo st = battleSetting.playersStatus.Values.FirstOrDefault(s => s.slot ==slot);
			// Every remaining slot recomputes the ranks, and because registResultFlg is still
			// false each time, they all see the same ranking.
			if (st == null || !lobby.ContainsKey (st.peerID)) {
				continue;
			}
			PeerInfo _peer = lobby [st.peerID];

			// 先のスコア計算を利用しているので、CheckArriveSameTimeを利用してランク決定
			// PlayerManager に値を入れるのは避けて、ここで順位とスタンプを計算
			CheckArriveSameTime ();

			// Each slot's rank indexes StampList, so rank 0 receives a stamp value of 4.
			battleSetting.btlMissionData.setPlayerData (slot,RankData[slot], StampList[RankData[slot]], missionCount, _peer.displayName, st.cosplayID, _peer.peerID, st.userID);
		}

		// The round's results are stored before the per-player data is reset below.
		battleSetting.btlMissionData.setBattleResult (round);

		// 報告.（サーバーのみ実行する）
		if (session.isServer) {
			// Only the host sends the round result to the server.
			StartCoroutine("RegistPartResultDB");
		}
		// Clears per-player data so the next round starts empty.
		battleSetting.btlMissionData.initPlayerDatas();
	}

	/// <summary>
	/// キー結果をもとにミッション判定タイプを取得。
	/// </summary>
	/// <returns>ミッションの種別</returns>
	protected RunSceneController.MissionType GetMissionType(string key)
	{
		// Matches substrings in order, and within each group the more specific names are tested
		// first. For example, "NormalEnemy(Clone)" gives EnemyPiment, while a name containing
		// "Meteo" gives EnemyAll only if it also contains "Enemy".
		if (key.IndexOf ("Enemy") != -1) {
			if (key.IndexOf ("NormalEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;
			} else if (key.IndexOf ("FlyingEnemy") != -1) {
				return RunSceneController.MissionType.EnemyPiment;
			} else if (key.IndexOf ("TallEnemy") != -1) {
				return RunSceneController.MissionType.EnemyCarrot;
			}
			else if (key.IndexOf ("Meteo") != -1) {
				// A name containing "Enemy" that matches none of these four falls through to None
				// at the end.
				return RunSceneController.MissionType.EnemyAll;
			}
		}
		else if (key.IndexOf ("Sweets") != -1) {
			// "MagnetSweets" is tested before the lettered names, so a magnet item always counts
			// as candy; names with no listed pattern become SweetsAll.
			if (key.IndexOf ("MagnetSweets") != -1) {
				return RunSceneController.MissionType.SweetsCandy;
			} 
			else if (key.IndexOf ("DropSweets") != -1) {
				return RunSceneController.MissionType.SweetsChocobi;
			} 
			else if (key.IndexOf ("SweetsA") != -1) {
				return RunSceneController.MissionType.SweetsConfeito;
			} 
			else if (key.IndexOf ("SweetsB") != -1) {
				return RunSceneController.MissionType.SweetsCandy;
			} 
			else if (key.IndexOf ("SweetsC(") != -1) {
				// The opening parenthesis is part of the pattern, so a name matches only when
				// "SweetsC" is followed directly by "(".
				return RunSceneController.MissionType.SweetsCookie;
			} 
			else if (key.IndexOf ("SweetsD") != -1) {
				return RunSceneController.MissionType.SweetsDonut;
			} 
			else if (key.IndexOf ("SweetsE") != -1) {
				return RunSceneController.MissionType.SweetsCake;
			}
			else if (key.IndexOf ("SweetsF") != -1) {
				return RunSceneController.MissionType.SweetsCake;
			}
			else if (key.IndexOf ("SetBonus") != -1) {
				return RunSceneController.MissionType.None;
			}
			else {
				return RunSceneController.MissionType.SweetsAll;
			}
		}
		else if (key.IndexOf ("Jump") != -1) {
			// TripleJump is tested before the plain Jump check, so a triple jump counts for no
			// mission.
			if (key.IndexOf ("DoubleJump") != -1) {
				return RunSceneController.MissionType.DoubleJump;
			}
			else if (key.IndexOf ("TripleJump") != -1) {
				return RunSceneController.MissionType.None;
			}
			else if (key.IndexOf ("Jump") != -1) {
				return RunSceneController.MissionType.Jump;
			}
		}

		// Names outside the enemy, sweets and jump groups give None.
		return RunSceneController.MissionType.None;
	}

	/// <summary>
	///  キーに含まれるミッション名と判定。
	/// </summary>
	protected bool IsEqualToMissionType(string key, RunSceneController.MissionType type)
	{
		// 判定用の名前を取得

		RunSceneController.MissionType _type = GetMissionType(key);
		// An exact match counts, and so does the group-wide mission. For example, an item that
		// maps to EnemyCarrot counts toward an EnemyAll mission.
		if (_type == type){
			return true;
		}

		// Types outside the two groups match only exactly.
		switch (_type) {
			// 敵全般
		case RunSceneController.MissionType.EnemyAll:
		case RunSceneController.MissionType.EnemyPiment:
		case RunSceneController.MissionType.EnemyCarrot:
			return type == RunSceneController.MissionType.EnemyAll;

			// スイーツ全般
		case RunSceneController.MissionType.SweetsAll:
		case RunSceneController.MissionType.SweetsConfeito:
		case RunSceneController.MissionType.SweetsCandy:
		case RunSceneController.MissionType.SweetsCookie:
		case RunSceneController.MissionType.SweetsDonut:
		case RunSceneController.MissionType.SweetsCake:
		case RunSceneController.MissionType.SweetsChocobi:
			return type == RunSceneController.MissionType.SweetsAll;
		}

		return false;
	}

	/// <summary>
	/// 取得したアイテムオブジェクトの名前を記録する.
	/// </summary>
	/// <param name="objectName">Object name.</param>
	public void CountUpObject(string objectName)
	{
		// Pickups are recorded only during GamePlay.
		if (gameModeType != (int)GameModeType.GamePlay) {
			return;
		}

		// カウント登録で記録.
		if (missionCounter.ContainsKey(objectName)) {
			// Every pickup name is tallied, whatever the mission type.
			missionCounter[objectName]++;
		}
		else {
			missionCounter[objectName] = 1;
		}

		// 指定があるとき、ミッションの列記を行う.
		if (currentMissionType == RunSceneController.MissionType.None) {
			// None, Score and Distance missions are not advanced by pickups.
			return;
		}

		if (currentMissionType == RunSceneController.MissionType.Score) {
			return;
		}

		// 指定がされているので対象のみ記録.
		if (currentMissionType == RunSceneController.MissionType.Distance) {
			return;
		}

		// Gated by the start animation as well: pickups made before the animation has ended are
		// not counted.
		if (IsEqualToMissionType(objectName, currentMissionType)) {
			
			BattleStartController battleStartController = RefCache.Get<BattleStartController>("BattleStartController");
			if(battleStartController.getEndStartAnim()) {
				currentMissionCount++;
			}
			PlayersManager battleSetting = PlayersManager.instance;

			// Converts the byte slot to int. A slot of 0 is replaced with the controller's slot,
			// which is also written back as a byte.
			int slot = int.Parse (battleSetting.myStatus.slot.ToString());

			if (slot == 0) {
				BattlePlayerController player = RefCache.Get<BattlePlayerController>("PlayerController");
				slot = player.slot;
				battleSetting.myStatus.slot = byte.Parse (slot.ToString());
			}

			// The shared count is capped at the threshold, while currentMissionCount itself keeps
			// rising.
			battleSetting.missionCounts [slot] = currentMissionCount;
			if(battleSetting.missionCounts[slot] > currentMissionThreshold){
				battleSetting.missionCounts[slot] = currentMissionThreshold;
			}

			// Uses the same 5% step broadcast as Distance missions, but without a GamePlay check,
			// since this method already requires it.
			int progress5 = FloorToUnit(CountToPercent(currentMissionCount), SyncPercentUnit);
			//5%刻みで送信する.
			if (progress5 > previousSyncPercent) {
				sendMissionCount (slot, PercentToCount (progress5));
				previousSyncPercent = progress5;
			}

		}
	}

	/// <summary>
	/// 打った必殺技加算する.
	/// </summary>
	/// <param name="point">ポイント.</param>
	public void AddFirePoint(int point)
	{
		if (gameModeType != (int)GameModeType.GamePlay) {
			return;
		}

		// No points are gained while unrivalled mode is active.
		if (!playerController.isUnrivalMode) {
			BattleParameter battle = BattleParameter.instance;
			PlayersManager battleSetting = PlayersManager.instance;
			// Any rank other than first (0) doubles the points. For example, with a point value of
			// 50 in second place, 100 is added.
			if (battleSetting.distanceRank [battleSetting.myStatus.slot] > 0) {
				firePoint += point * 2;
			} else {
				firePoint += point;
			}
			// Capped at the norma, which RunModeUpdate uses as the trigger for unrivalled mode.
			firePoint = Mathf.Min ((int)battle.firePointNorma, firePoint);
		}
	}

	/// <summary>
	/// ミッション情報の再設定.
	/// </summary>
	public void changeMissionData()
	{
		PlayersManager battleSetting = PlayersManager.instance;

		// Advances to the next round, and loads its mission setting, threshold and type.
		battleSetting.btlMissionData.missionNowCount++;

		battleSetting.nowBtlMissionSetting = battleSetting.btlMissionData.getNowMissionData();
		currentMissionThreshold = battleSetting.nowBtlMissionSetting.threshold;
		currentMissionType = (RunSceneController.MissionType)battleSetting.nowBtlMissionSetting.mission_type_id;

		// Per-round status and counters are reset, and the result flag is cleared so the next part
		// can register.
		battleSetting.ResetBattleStatus();

		currentMissionCount = 0;

		registResultFlg = false;

		// Returning to GameSetting holds gameplay code back until the next start animation ends.
		gameModeType = (int)GameModeType.GameSetting;

		// Clears the controllers; ReferenceInitializeUpdate creates them again for the new round.
		battleSetting.playerControllers.Clear ();
	}

	public void sendBanana(int slot, bool large)
	{
		// Like the send methods below, this wraps the arguments in a packet and sends it through
		// the session.
		session.SendPacket (new BattleBananaPacket (slot, large));
	}

	public void sendBananaDamage(int slot)
	{
		session.SendPacket (new BananaDamagePacket (slot));
	}

	public void sendJump(int slot, Vector3 position)
	{
		session.SendPacket (new JumpPacket (slot, position));
	}

	public void sendGlide(int slot, bool enable, float time)
	{
		// A time of 0 is replaced with the current clock for that slot; receivers compare the
		// value with their own playTime before applying it.
		if (time == 0) {
			time = playTime[slot-1];
		}
		session.SendPacket (new GlidePacket (slot, enable, time));
	}

	public void sendSpin(int slot, bool enable, float time)
	{
		if (time == 0) {
			time = playTime[slot-1];
		}
		session.SendPacket (new SpinPacket (slot, enable, time));
	}

	public void sendPosition(int slot, Vector3 position)
	{
		session.SendPacket (new BattlePositionPacket (slot, position));
	}

	public void sendDead(int slot, Vector3 position)
	{
		session.SendPacket (new DeadPacket (slot, position));
	}

	public void sendMissionCount(int slot, long count)
	{
		// thresholdを超えていたら止める.
		if (count > currentMissionThreshold) {
			// A count above the threshold is clamped before sending, and the clamped value is also
			// stored in the local shared counts.
			count = currentMissionThreshold;
			PlayersManager battleSetting = PlayersManager.instance;
			battleSetting.missionCounts[slot] = count;
		}
		session.SendPacket (new MissionCountPacket (slot, count));
	}

	public void sendUnrivalMode(int slot, float duration)
	{
		session.SendPacket (new UnrivalModePacket (slot, duration));
	}

	public void sendRocketMode(int slot, float duration)
	{
		session.SendPacket (new RocketModePacket (slot, duration));
	}

	public void sendSpeedChange(int slot, int speed)
	{
		session.SendPacket (new SpeedChengePacket (slot, speed));
	}

	public void sendLadder(int slot, float duration)
	{
		session.SendPacket (new LadderPacket (slot, duration));
	}

	public void sendBarrier(int slot, int barrier)
	{
		session.SendPacket (new BarrierPacket (slot, barrier));
	}

	/// <summary>
	/// Raises the game ready event.
	/// </summary>
	/// <param name="slot">Slot.</param>
	private void OnGameReady(int slot, float time)
	{
		if (session.isServer) {
			// The host ignores slot numbers outside 1 to 4.
			if (slot < 1 || slot > playTime.Length) {
				return;
			}
			// The reporter's clock is stored and the report counted; once every lobby member has
			// reported, each peer is given a finish time.
			playTime [slot-1] = time;
			battleStartCount++;
			if (battleStartCount >= session.lobbyMember.Count) {
				// Slots 2 to 4 each receive their own reported clock plus one second. The host, as
				// slot 1, sets its own finish time the same way.
				for (int i=1; i<playTime.Length; i++) {
					session.SendPacket(new GameReadyPacket(i+1, playTime[i]+1.0f));
				}
				// Update compares this value with the host's own playTime, as it does on clients.
				loadFinishTime = playTime [0]+1.0f;
			}
		} else {
			PlayersManager battleSetting = PlayersManager.instance;
			// Clients act only on the packet addressed to their own slot.
			if (slot != battleSetting.myStatus.slot) {
				return;
			}
			// The client places the first ground group and stores its finish time. For example, a
			// client that reported 20.0 receives 21.0 and completes the bar once its own clock
			// passes 21.0.
			groundController.SetFirstGroup ();
			loadFinishTime = time;
		}
	}

	/// <summary>
	/// Raises the change seed event.
	/// </summary>
	/// <param name="seed">Seed.</param>
	private void OnChangeSeed(int seed)
	{
		// ステージが無いときは無視.
		if (groundController == null) {
			// Seeds that arrive before the ground controller exists are dropped.
			return;
		}

		groundController.ChangeSeed(seed);
	}

	/// <summary>
	/// Raises the event receive banana use event.
	/// </summary>
	private void OnReceiveBananaUse(int slot, bool large)
	{
		BattlePlayerController player = RefCache.Get<BattlePlayerController>("PlayerController");
		if (player == null) {
			return;
		}

		// 代理で送信.
		if (session.isServer) {
			// The host forwards every banana use to the other peers before deciding whether to act
			// on it locally.
			session.SendPacket(new BattleBananaPacket(slot, large));
		}

		// 自分の場合はいらない.
		if (player.slot == slot) {
			// A peer's own banana use is not applied to itself.
			return;
		}

		// パケットを受け取れば処理を行う.
		BananaFactory bFactory = RefCache.Get<BananaFactory>("BananaFactory");
		if (large) {
			// Banana mode is started with 20 for a large banana and 10 for a small one.
			bFactory.StartBananaMode(20);
		}
		else {
			bFactory.StartBananaMode(10);
		}
	}

	/// <summary>
	/// エリアの指定
	/// </summary>
	/// <param name="areaNo">Area no.</param>
	private void AreaSetting(int areaNo)
	{
		// Finds the settings object if none is cached, then applies the area number from the host.
		if (areaSettings == null) {
			GameObject areaObj = GameObject.Find ("AreaSettings");
			areaSettings = areaObj.GetComponent<BattleAreaSettings>();
		}
		areaSettings.SetAreaNo(areaNo);
	}

	/// <summary>
	/// 全員がステージ作成まで終わったときに呼ぶ.
	/// </summary>
	private void LoadReady(int index)
	{
		// Only the host counts ready reports.
		if (!session.isServer) {
			return;
		}

		// Counts the host's own report plus each client's report. At the lobby size, the host
		// moves to the given state and the counter resets for the next phase; clients advanced
		// when they sent their reports.
		loadReadyCount++;
		if (loadReadyCount >= session.lobbyMember.Count) {
			// The index passed by callers is the target State's numeric value.
			stateMachine.SetState ((State)index);
			loadReadyCount = 0;
		}
	}

	private void NextBattle()
	{
		// The host counts pre-battle reports, including its own; when all are in, it advances and
		// tells the clients.
		if (session.isServer) {
			PlayersManager battleSetting = PlayersManager.instance;
			battleSetting.nextPlayerCount++;
			// The counter reset here and in PreBattleExit keeps the count correct for the next
			// round.
			if (battleSetting.nextPlayerCount >= session.lobbyMember.Count) {
				stateMachine.SetState (State.ReferenceInitialize);
				battleSetting.nextPlayerCount = 0;
				session.SendPacket (new NextBattlePacket ());
			}

		} else {
			// On a client this runs when the host's NextBattlePacket arrives.
			stateMachine.SetState (State.ReferenceInitialize);
		}
	}

	private void OnPartEnd()
	{
		// 中間集計.
		gameModeType = (int)GameModeType.GameMiddleResult  ;
		PlayersManager battleSetting = PlayersManager.instance;
		int slot = battleSetting.myStatus.slot;

		// The host announces the part end, sends its own final count, and records its own result
		// through the same path used for client reports.
		if (session.isServer) {
			session.SendPacket (new PartEndPacket ());
			sendMissionCount (slot, battleSetting.missionCounts [slot]);
			OnPartResut(slot, battleSetting.missionCounts [slot]);
		} else {
			// A client replies with its own final count.
			session.SendPacket (new PartResultPacket (slot, battleSetting.missionCounts [slot]));
		}
	}

	private void OnPartResut(int slot, long count)
	{
		// Each slot is accepted once per part.
		if (partEndCount.Contains(slot)) {
			return;
		}
		partEndCount.Add (slot);

		// Slot 0 is reserved for the host's final announcement and carries no count.
		if (slot > 0) {
			PlayersManager battleSetting = PlayersManager.instance;
			battleSetting.missionCounts [slot] = count;
			sendMissionCount (slot, count);
		}

		// サーバーの場合、結果を送信して集計結果を表示.
		if (session.isServer && slot > 0) {
			session.SendPacket (new PartResultPacket (slot, count));
			// When every lobby member has reported, the host resets the list, shows the results,
			// and sends slot 0 so the clients show theirs.
			if (partEndCount.Count >= session.lobbyMember.Count) {
				partEndCount.Clear ();
				PartResultView ();
				session.SendPacket (new PartResultPacket (0, 0));
			}
		} else if (slot == 0) {
			// A client shows the part result when it receives the host's slot-0 packet.
			PartResultView();

		}
	}

	private void OnBananaDamage(int slot)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		// This handler has no own-slot skip, so a damage packet for the local slot is applied to
		// the local player.
		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		player.BananaDamage();
	}

	private void OnJump(int slot, Vector3 position)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		// The local player ignores echoes of its own jump.
		if (slot == battleSetting.myStatus.slot) {
			return;
		}
		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		// リプレイ時はホスト座標に補正.
		if (gameModeType == (int)GameModeType.GamePlay) {
			// The remote player is moved to the sender's position only during GamePlay; the jump
			// itself is always performed.
			player.transform.position = position;
		}

		player.ForceJump();

		// The host relays the event with the same slot and position, as the other event handlers
		// below do.
		if (session.isServer) {
			sendJump(slot, position);
		}
	}

	private void OnGlide(int slot, bool enable, float glideTime)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}
		// Out-of-range slots are dropped before the arrays are indexed.
		if (slot < 1 || slot > playerTimer.Length || slot > playTime.Length) {
			return;
		}


		// Only the target state and time are stored; Update applies the flag once the local clock
		// for that slot passes the time.
		playerTimer [slot - 1].glideFlag = enable;
		playerTimer[slot-1].glideTime = glideTime;


		// The host relays the packet with its original time; only a time of 0 would be replaced by
		// the host's clock.
		if (session.isServer) {
			sendGlide(slot, enable, glideTime);
		}
	}

	private void OnSpin(int slot, bool enable, float time)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}
		if (slot < 1 || slot > playerTimer.Length || slot > playTime.Length) {
			return;
		}


		playerTimer[slot-1].spinFlag = enable;
		playerTimer[slot-1].spinTime   = time;
		if (session.isServer) {

			sendSpin(slot, enable, time);
		}
	}

	private void OnPosition(int slot, Vector3 position)
	{
		// Position updates are ignored outside GamePlay and for the local slot.
		if (gameModeType != (int)GameModeType.GamePlay) {
			return;
		}
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}
		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		player.transform.position = position;
	}

	private void OnDead(int slot, Vector3 position)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}
		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		// The player is killed at the reported position, using that player's own dead duration.
		player.StartDeadMode(player.deadDuration, position);
		if (session.isServer) {
			sendDead(slot, position);
		}
	}

	private void OnMissionCount(int slot, long count)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}

		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}

		// Stores the remote count for ranking and gauges. When the host relays it,
		// sendMissionCount clamps it to the threshold.
		battleSetting.missionCounts[slot] = count;

		if (session.isServer) {
			
			sendMissionCount(slot, count);
		}
	}

	private void OnUnrivalMode(int slot, float duration)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}

		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		// The duration comes from the sender, not from this peer's battle status.
		player.StartUnrivalMode(duration);

		if (session.isServer) {
			sendUnrivalMode(slot, duration);
		}
	}

	
	private void OnRocketMode(int slot, float duration)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}

		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		// The received duration is applied as the remote player's start dash time.
		player.SetStartDashTime(duration);

		if (session.isServer) {
			sendRocketMode(slot, duration);
		}
	}

	private void OnSpeedChange(int slot, int speed)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}

		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		// The remote player's speed is changed to the received value.
		player.ChangeSpeed (speed);
		if (session.isServer) {
			sendSpeedChange(slot, speed);
		}
	}

	private void OnPeerDisconnected(string peerID)
	{

		PlayersManager battleSetting = PlayersManager.instance;
		// The departed peer's controller is removed; its object is destroyed unless it is the
		// local peer's own.
		if (battleSetting.playerControllers.ContainsKey (peerID)) {
			if (!battleSetting.myStatus.peerID.Equals(peerID)) {
				BattlePlayerController buf = battleSetting.playerControllers [peerID];
				if (buf != null) {
					Destroy (buf.gameObject);
				}
			}
			battleSetting.playerControllers.Remove (peerID);
		}
		// If another guest leaves while at least two members remain, play continues without that
		// player. If the peer is the local one or the host, or the lobby has fewer than two
		// members, the error path below runs instead.
		if (!(battleSetting.myStatus.peerID.Equals(peerID))
			&& !(session.serverPeer.peerID.Equals(peerID))
			&& session.lobbyMember.Count >= 2
		) {

			StatusInfo removerStatus = battleSetting.playersStatus [peerID];
			// Marking the slot as disconnected removes it from the readiness, gauge and ranking
			// calculations.
			battleSetting.disConnectedSlot.Add ((int)removerStatus.slot);
			// The departed slot's gauge, icon and name are hidden if the gauge still exists.
			if (GameObject.Find ("playerGauge_" + removerStatus.slot + "p")) {
				GameObject.Find ("playerGauge_" + removerStatus.slot + "p").SetActive (false);
				GameObject.Find ("CosplayIcon_" + removerStatus.slot).SetActive (false);
				GameObject.Find ("name" + removerStatus.slot + "p").SetActive (false);
			}

			if (gameModeType != (int)GameModeType.GamePlay) {
				// Outside GamePlay, a barrier that may have been waiting for the departed peer is
				// checked again against the current lobby size.
				int key = (int)stateMachine.nowKey;
				int memberCount = session.lobbyMember.Count;

				// LoadReady's target is the phase after the current one in flow order:
				// ApplyGameSettings(4) goes to AreaInitialize(8), AreaInitialize(8) to
				// PlayersGauge(7), and any other state to key + 1, for example StageInitialize(9)
				// to RunReady(10).
				if (key == (int)State.PreBattle && battleSetting.nextPlayerCount == memberCount) {
					NextBattle ();
				} else if (key < (int)State.RunMode && loadReadyCount >= memberCount && session.isServer) {
					// The target is the state that follows the current one in the loading flow.
					LoadReady (key == (int)State.ApplyGameSettings ? (int)State.AreaInitialize : key == (int)State.AreaInitialize ? (int)State.PlayersGauge : key + 1);
				} else if (key == (int)State.RunReady && battleStartCount >= memberCount) {
					// Counts a GameReady report for the departed slot with a clock of 0.
					OnGameReady (removerStatus.slot, 0);
				} else if (gameModeType == (int)GameModeType.GameMiddleResult && partEndCount.Count >= memberCount) {
					// Submits an empty result for the departed slot so the part result can
					// complete.
					OnPartResut (removerStatus.slot, 0);
				}

			}

			// Returns here, so a guest leaving never shows the error dialog.
			return;
		}
		// The disconnect dialog is opened only once, and it hides any part result panel that is
		// open.
		if (connectError == null) {
			// エラーダイアログ.
			connectError = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/Battle/Error/SessionDisconnect")) as GameObject;
			// 見た目の調整用.
			connectError.transform.parent = rootUI.transform;
			connectError.transform.localScale = Vector3.one;
			connectError.SetActive(true);

			if (battlePartResultPanel != null){
				battlePartResultPanel.SetActive (false);
			}
		}

		// GameDisConnect stops every check that requires GamePlay.
		gameModeType = (int)GameModeType.GameDisConnect;
	}

	private void OnLadder(int slot, float duration)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}

		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		// The remote player enters ladder mode for the received duration.
		player.StartLadderMode(duration);

		if (session.isServer) {
			sendLadder(slot, duration);
		}
	}

	private void OnBarrier(int slot, int barrier)
	{
		PlayersManager battleSetting = PlayersManager.instance;
		if (slot == battleSetting.myStatus.slot) {
			return;
		}

		BattlePlayerController player = battleSetting.playerControllers.Values.FirstOrDefault(p => p.slot ==slot);
		if (player == null) {
			return;
		}
		// The received barrier value is added to the remote player.
		player.AddBarrier (barrier);

		if (session.isServer) {
			sendBarrier(slot, barrier);
		}
	}
}
