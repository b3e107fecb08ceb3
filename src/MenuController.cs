/*
 * Runs the main menu scene. Awake sends the player back to the Title scene when no GameData object
 * exists, registers publish/subscribe handlers and adds the offer-wall component. Start caches
 * NGUI widgets and item types. The first Update starts LoginCheck, which loads the player's state
 * from the server into GameData and the widgets, then runs PreUpdate; PreUpdate plays the queued
 * opening dialogs and at the end sets isPreUpdate and dialogStateEnd. Only after that does Update
 * open pending dialogs, check expiries and animate the left/right panel slide. The buttonEnable
 * flag works as a shared input lock for handlers and coroutines, and scene changes go through
 * TransitionManager request topics whose result topics start MoveToGame, MoveToSession or
 * PresentSendFriendAll.
 */
using Kuchen;
using System;
using System.Collections;
using System.Collections.Generic;
using QuaveRio.Tapjoy;
using UnityEngine;

public class MenuController : MonoBehaviour {
	public GameObject panelMain;
	public GameObject panelLeft;
	public GameObject panelRight;

	/// <summary>
	/// Position of the left panel when it is on screen. leftPositionEnd is one configured
	/// FixedWidth to the left, and rightPositionStart is one FixedWidth to the right. The
	/// Screen/FixedWidth config value is parsed on every read. For example, with a width of 640 the
	/// left panel slides from x=0 to x=-640 while the right panel slides from x=640 to x=0.
	/// </summary>
	Vector3 leftPositionStart {
		get {return new Vector3(0f, 0f, 0f);}
	}
	Vector3 leftPositionEnd {
		get {return new Vector3(float.Parse(Config.Get("Screen", "FixedWidth")) * -1f, 0f, 0f);}
	}
	Vector3 rightPositionStart {
		get {return new Vector3(float.Parse(Config.Get("Screen", "FixedWidth")), 0f, 0f);}
	}
	Vector3 rightPositionEnd {
		get {return new Vector3(0f, 0f, 0f);}
	}
	/// <summary>
	/// Seconds elapsed in the slide animation that is running. Both slide directions share this
	/// field, and Update resets it to 0 when a slide completes.
	/// </summary>
	float cntUp;
	public GameObject[] supporterObjectList;
	public GameObject intersBG;
	/// <summary>
	/// menuPanelRight and menuPanelLeft record which panel is showing once a slide has finished.
	/// The menu starts on the left panel.
	/// </summary>
	public bool menuPanelRight;
	/// <summary>
	/// Slide duration in seconds. Update divides cntUp by this value to get the lerp ratio, so 0.09
	/// s into a slide gives a ratio of 0.5, which puts the left panel at x=-320 when the width is
	/// 640.
	/// </summary>
	private float moveSet = 0.18f;
	public bool menuPanelLeft = true;
	/// <summary>
	/// True while a slide toward the left panel is running. Update advances it each frame and
	/// clears it at the end.
	/// </summary>
	private bool movePanelLeft;
	private bool movePanelRight;
	/// <summary>
	/// playerFactory and supporterFactory are components on this same GameObject, fetched in Start.
	/// They build the menu character models asynchronously.
	/// </summary>
	private PlayerFactory playerFactory;
	public GameObject playerObject { get; private set; }

	private SupporterFactory supporterFactory;
	/// <summary>
	/// Built once in Start from the master "item_type" list. SetItem and UseItem both walk this
	/// list and act only on entries of the RECOVERY_HP kind.
	/// </summary>
	private List<ItemType> listItemType = new List<ItemType>();

	private UILabel cosplayLevel;
	private UILabel cosplayName;
	private UILabel supporterLevel;
	private UILabel supporterName;
	private UISprite rareBadge;        // レア度バッチ

	private GameObject viewCharacter;
	private GameObject bgBattleOpen;
	private GameObject bgBattleClose;
	private GameObject buttonRunVS;

	private GameObject buttonNext;    // 単身出走
	private GameObject buttonRunSolo;  // 単身出走

	private UIGrid uiGridMenu;
	private PartsUserStatusTop partsUserStatusTop;

	/// <summary>
	/// Starter set state. LoginCheck and UpdateStarterSet fill it from a "package_deal" record, and
	/// Update checks it for expiry while isActive is true.
	/// </summary>
	public  StarterSetController starterSet = new StarterSetController();
	/// <summary>
	/// Set in LoginCheck when the response's "bargain_enable" is "1". It turns on the bargain
	/// dialog check and the gauge animation in Update, and it makes the friend tab show the gauge
	/// panel instead of the search box.
	/// </summary>
	private bool isBargain;
	/// <summary>
	/// Gauge value that was drawn last. Update compares it with the stored BargainPoint to trigger
	/// the gauge animation once per change.
	/// </summary>
	private int bargainPoint;
	public  MissionController missionInfo = new MissionController();

	/// <summary>
	/// isPreUpdate becomes true only when PreUpdate finishes. execPreUpdate makes sure LoginCheck
	/// is started only once while Update waits for that.
	/// </summary>
	private bool isPreUpdate;
	private bool execPreUpdate;

	/// <summary>
	/// The coin-addition fields are filled from the login response's "coin_addition" record and
	/// mirrored into additionalStore. checkCoinAddition turns the campaign off once its limit has
	/// passed.
	/// </summary>
	public  bool isCoinAddition = false;  // 銅版ゲットキャンペーン期間中はTrue
	public  int CoinAdditionId;           // 銅版ゲットキャンペーンのid値
	public  int CoinAdditionLimit;         // 銅版ゲットキャンペーン終了時間
	public  List<object> CoinAdditionAmount = new List<object>();  // 銅版ゲットキャンペーン必要数

	/// <summary>
	/// Input lock shared by the whole menu. Clicks are refused while it is false. Slides, requests
	/// and modal opening clear it, and completion paths or DelayButtonEnable set it again.
	/// </summary>
	private bool buttonEnable = true;
	/// <summary>
	/// Notice ids collected by SetOpeningDailog. ShowInfoCutin and ShowInfoCutinExtra pass the
	/// whole queue to the notice dialog and then clear it.
	/// </summary>
	private Queue<int> queueInfoCutin = new Queue<int>();
	private Queue<int> queueInfoCutinExtra = new Queue<int>();
	public bool isReadyVideoAds;
	/// <summary>
	/// Filled from "video_ad_limit" at login or by RefreshVideoAds. A value of zero stops
	/// SetVideoAdsAvailable from polling, and it makes OnClickInvite open the error dialog without
	/// the no-ads message.
	/// </summary>
	private int videoAdLimitNum = 0;       //動画広告　リミット回数
	public bool videoAdEnable;

	/// <summary>
	/// Topic that SetSubscribeLeftTabs binds to SendBagAllReload, so other code can ask for the
	/// send-all button state to be recomputed.
	/// </summary>
	public const string TopicSendBagAllReload = "Topic.SendBagAll.Reload";

	/// <summary>
	/// False until PreUpdate completes. IsMenuButtonClick with dialogState true refuses clicks
	/// until then, which keeps menu buttons inert while the opening dialogs run.
	/// </summary>
	private bool dialogStateEnd;

	// Galaxy
	private bool isGalaxy;
	/// <summary>
	/// Set by UpdateGalaxy from the galaxy tab component. While it is null, ClickButton skips this
	/// extra check.
	/// </summary>
	private Func<bool> IsGalaxyButtonClick;


	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject activity;
	private AndroidJavaClass plugin;

	/// <summary>
	/// The user's item records, each with an "id" and a "num". SetItem and UseItem look items up by
	/// id to find how many the user owns.
	/// </summary>
	private List<Dictionary<string, object>> listUserItem;


	bool isAdClosed; //インセンティブ広告閉じられた





	#region Unity Method
	/// <summary>
	/// When no object named GameData exists, this loads Title and disables the component, so Start
	/// and Update never run for this instance.
	/// </summary>
	void Awake() {
		if (GameObject.Find ("GameData") == null) {
			SceneLoader.LoadLevel ("Title", false);
			this.enabled = false;
			return;
		}
		RewardView.UnLoadAll ();
		gameObject.AddComponent<AtlasSettings> ();
		// Outside debug builds the DebugLink object is removed, so only development builds keep
		// the debug entry point.
		if (!Debug.isDebugBuild) {
			Destroy (GameObject.Find ("DebugLink"));
		}
		GameData.userData.additionalStore[Api.AdditionalStoreKey.MenuAccession] = true;

		// The topic subscriptions are registered here, before Start and before LoginCheck
		// publishes or expects any of these topics.
		SetSubscribe ();
		SetMenuSubscribe ();

		//招待広告
		InitializePartialAd ();
	}

	void Start () {
		panelMain = GameObject.Find ("PanelMenu").gameObject;
		var uiRoot = GameObject.Find ("UI Root").GetComponent<UIRootScale> ();
		// Parks the right panel off screen to the right, using the UI root's manual width, so the
		// first slide starts from outside the view.
		panelRight.transform.localPosition = new Vector3 (uiRoot.manualWidth, 0, 0);
		// Started by name so that PreSceneLoader can stop it with StopCoroutine using the same
		// string.
		StartCoroutine ("SetPurchaseProductList");
		uiGridMenu = panelMain.transform.FindChild ("PanelLeft/GridMenu").GetComponent<UIGrid> ();
		uiGridMenu.repositionNow = true;
		partsUserStatusTop = panelMain.transform.FindChild ("PanelTop").GetComponent<PartsUserStatusTop> ();
		partsUserStatusTop.parentObj = panelMain;
		// The status bar at the top calls back into ClickButton, so its own buttons obey the same
		// input lock and galaxy check as the menu.
		partsUserStatusTop.isModalOpen = ClickButton;

		// The user item list is captured once here. SetItem and UseItem later read this same
		// reference.
		listUserItem = GameData.userData.GetList(Api.Key.Item);
		var gameItemType = GameData.masterData.GetList ("item_type");
		foreach (var v in gameItemType) {
			listItemType.Add (new ItemType (v));
		}
		viewCharacter = GameObject.Find ("ViewCharacter");
		cosplayLevel = viewCharacter.transform.FindChild ("LabelCharaLevel").GetComponent<UILabel> ();
		cosplayName = viewCharacter.transform.FindChild ("LabelCharaName").GetComponent<UILabel> ();
		supporterLevel = viewCharacter.transform.FindChild ("LabelOtomoLevel").GetComponent<UILabel> ();
		supporterName = viewCharacter.transform.FindChild ("LabelOtomoName").GetComponent<UILabel> ();
		rareBadge = viewCharacter.transform.FindChild ("RareBadge").GetComponent<UISprite> ();
		GameObject.Find ("ViewCharacter/LabelUserName").GetComponent<UILabel> ().text = GameData.userData.GetString (Api.Key.Nickname);

		playerFactory = gameObject.transform.GetComponent<PlayerFactory>();
		supporterFactory = gameObject.transform.GetComponent<SupporterFactory>();

		buttonNext = GameObject.Find ("PanelLeft/ButtonNext");
		buttonRunSolo = GameObject.Find("PanelLeft/ButtonRunSolo");
		buttonRunVS = GameObject.Find("PanelLeft/ButtonRunVS");
		bgBattleOpen=GameObject.Find("PanelLeft/ButtonRunVS/BG_Open");
		bgBattleClose=GameObject.Find("PanelLeft/ButtonRunVS/BG_Close");

		// All run buttons stay hidden until LoginCheck learns battle_enable and decides which of
		// them to show.
		buttonNext.SetActive (false);
		buttonRunSolo.SetActive (false);
		buttonRunVS.SetActive (false);
		bgBattleOpen.SetActive(true);
		bgBattleClose.SetActive(false);

		// The tabs must be initialised before LoginCheck, because PreUpdate calls LeftViewStart
		// and the tab handlers return early until isInitializeLeftTabs is set.
		InitializeLeftTabs ();

		if (GameData.isAutoPlay) {
			// Auto play skips the menu: after 16 seconds it calls MoveToGame(true) directly,
			// bypassing the click checks and the TransitionManager request.
			StartCoroutine(AutoLoadSceneGame());
		}
	}

	/// <summary>
	/// Waits 16 seconds and then runs the game transition as if the TransitionManager had approved
	/// it.
	/// </summary>
	System.Collections.IEnumerator AutoLoadSceneGame() {
		yield return new WaitForSeconds(16.0f);
		yield return StartCoroutine(MoveToGame(true));
	}

	/// <summary>
	/// Builds the equipped cosplay model asynchronously and fills the name, level and rarity labels
	/// straight away, without waiting for the model. When the model arrives, the callback destroys
	/// any earlier model, so calling this again replaces the one shown. Load errors are ignored.
	/// </summary>
	public void SetCosplay () {
		int cosplayID = GameData.userData.GetInt (Api.Key.EquipCardID);
		playerFactory.CreateMenuAsync(cosplayID, (GameObject prefabs) => {
			if (playerObject != null) {
				Destroy (playerObject);
			}
			playerObject = prefabs;
			playerObject.transform.parent = viewCharacter.transform;
			playerObject.transform.localPosition = new Vector3 (0, -75, 0);
			playerObject.transform.localScale = new Vector3 (27, 27, 0);
		}, (string errorMessage) => {	// error
			return;
		});

		int cosplayLevel__ = GameData.userData.GetInt(Api.Key.EquipCardLevel); //コスプレのレベル

		//--------------------------
		//コスプレ名とレア度
    CosplayBase selectedCosplay = (CosplayBase)GameData.masterData.GetList ("cosplay_base").Find (s => int.Parse(s["card_id"]) == cosplayID);
		this.cosplayLevel.text = L10n.Format ("Lv.{0}", cosplayLevel__);	// コスプレレベル
		this.cosplayName.text = selectedCosplay.name;			// コスプレ名
		// Rarity selects the badge sprite. For example, rare 3 gives "rare_3star".
		rareBadge.spriteName = string.Format ("rare_{0}star", selectedCosplay.rare); //レア度

		//--------------------------
		//Galaxyのメダル増加量
		if (isGalaxy) {
			if (galaxyData.IsEventOpen ()) {
				float additionalSpeMedalRate = 0; // 増加率

				List<CosplayEffect> cosplayEffects = selectedCosplay.GetEffects ();

				foreach (var effectInfoRun in cosplayEffects) {
					// 星スペシャルエフェクトかチェック
					if (effectInfoRun.isGalaxySpecialEffect ()) {
						// 星スペシャルエフェクト指定
						//	加算する
						additionalSpeMedalRate += effectInfoRun.CalcCosplayEffect (cosplayLevel__);
					}
				}

				//	加算するやつがあったら、加算量を表示する
				GameObject ViewUfoPtPlus = viewCharacter.transform.FindChild ("UfoPtPlus").gameObject;
				UILabel ViewUfoPtPlusLabelPlusPt = ViewUfoPtPlus.transform.FindChild ("BG/LabelPlusPt").GetComponent<UILabel> ();
				if (0 < additionalSpeMedalRate) {
					ViewUfoPtPlusLabelPlusPt.text = string.Format ("+{0}pt", additionalSpeMedalRate);
					ViewUfoPtPlus.SetActive (true);
				} else {
					ViewUfoPtPlus.SetActive (false);
				}
			} else {
				// イベント期間外は非表示
				GameObject ViewUfoPtPlus = viewCharacter.transform.FindChild ("UfoPtPlus").gameObject;
				ViewUfoPtPlus.SetActive (false);
			}
		}



	}

	/// <summary>
	/// Replaces the supporter models beside the character. Old models are destroyed first. An
	/// unequipped supporter (id 0 or below) clears both labels and stops there. Otherwise one model
	/// is created per id from the supporter's list, and each is placed at an even spacing once its
	/// async load completes.
	/// </summary>
	public void SetSupporter() {
		int supporterID = GameData.userData.GetInt (Api.Key.EquipCharacterID);

		// サポータオブジェクトを削除する
		if (supporterObjectList != null && supporterObjectList.Length > 0) {
			for (int index = 0; index < supporterObjectList.Length; index++) {
				Destroy (supporterObjectList [index]);
				supporterObjectList [index] = null;
			}
		}

		// サポータ未装備なら、適当にスルー
		if (supporterID <= 0) {
			supporterLevel.text = string.Empty;
			supporterName.text = string.Empty;

			return;
		}

		// NGUI のモデルを作成する
		SupporterBase supporterBase = (SupporterBase)GameData.masterData.GetList ("supporter_base").Find (s => int.Parse(s["character_id"]) == supporterID);

		// 8/17 指定の均等割りの位置で、かつ、キャラ切替に成功したときだけ、NGUI のモデルを作成する
		//  割り当ての方法
		//  ・左から右へ割り当て
		//  ・故に、配列を逆順に設定しておく
		//  ・逆順設定の後に、新規作成しておく
		int[] supporterIdList = supporterBase.SupporterIdList();
		// The list is reversed so that placement runs from left to right, as the existing comment
		// describes.
		Array.Reverse(supporterIdList);

		// Layout follows the list length. One model sits at x=-150. Two sit at -180 and -110, with
		// a step of 70. Three sit at -200, -145 and -90, with a step of 55.
		int positionStart = -150;
		int positionEachWidth = 70;
		if( supporterIdList.Length > 1 ) {
			positionStart = -180;
		}
		if( supporterIdList.Length > 2 ) {
			positionStart = -200;
			positionEachWidth = 55;
		}

		//サポータオブジェクトを作成する

		this.supporterObjectList = new GameObject[supporterIdList.Length];
		// The loop values are copied into locals because a C# lambda captures the for-loop
		// variable itself. Without the copies, every callback would see the final loop value.
		for (int loop = 0, loopLength=supporterIdList.Length; loop < loopLength; loop++) {
			int supporterIdRun = supporterIdList[loop];	// byValue
			int supporterObjectsIndex = loop;	// byValue ... 配列のインデックスで、作りながら適応してしまうので
			int positionXRun = positionStart + positionEachWidth * loop;	// byValue ... X 座標位置

			// NGUI のモデルを作成する
			this.supporterFactory.CreateMenuAsync(supporterIdRun, (GameObject prefabs) => {
				prefabs.transform.parent = viewCharacter.transform;
				prefabs.transform.localScale = new Vector3 (27, 27, 0);
				prefabs.transform.localPosition = new Vector3 (positionXRun, -45, 0);

				// Each callback stores its model at its captured index, so the order in which
				// loads finish does not matter.
				this.supporterObjectList[supporterObjectsIndex] = prefabs;
			}, (string errorMessage) => {	// error
				return;
			});
		}

		supporterLevel.text = L10n.Format ("Lv.{0}", GameData.userData.GetInt (Api.Key.EquipCharacterLevel));
		supporterName.text = supporterBase.imgCharaNameAll;
	}

	/// <summary>
	/// Shows the yell view only when an AdultEnable key exists in additionalStore. This checks that
	/// the key is present, not its value. With isRefresh, the yell seat data is refreshed before
	/// Draw runs.
	/// </summary>
	public void SetAdult (bool isRefresh = false) {
		GameObject viewYell = panelMain.transform.FindChild ("PanelRight/ViewYell").gameObject;
		if (!GameData.userData.additionalStore.ContainsKey (Api.Key.AdultEnable)) {
			viewYell.SetActive (false);
			return;
		}

		if (isRefresh) {
			UserAdultData.RefreshYellSeat();
		}

		viewYell.SetActive (true);
		ViewYell vv = viewYell.GetComponent<ViewYell> ();
		vv.Draw ();
	}
	/// <summary>
	/// Fills the recovery item view for each RECOVERY_HP item type: name, description, medal price
	/// and icon. The owned count is shown capped at 99, so 150 owned shows "99". The toggle is
	/// switched on when the value stored under the item's use key is greater than item_effect().
	/// The whole view is hidden when AdultEnable is "1".
	/// </summary>
	public void SetItem() {
		// アイテム選択
		GameObject ViewItem = panelMain.transform.FindChild ("PanelRight/ViewItem").gameObject;
		if (GameData.userData.additionalStore.IsMatch (Api.Key.AdultEnable, v => v.ToString () == "1")) {
			ViewItem.SetActive (false);
			return;
		}

		GameObject iObj;
		Dictionary<string, object> item;
		foreach (var v in listItemType) {
			if (v.kind != (int)ItemType.Kind.RECOVERY_HP) {
				continue;
			}

			// Item widgets are found by path "Item" followed by the item id, so the scene must
			// contain one child per recovery item type.
			iObj = panelMain.transform.FindChild ("PanelRight/ViewItem/GridItem/Item" + v.item_id).gameObject;
			if (iObj == null) {
				continue;
			}
			UILabel name = iObj.transform.FindChild ("LabelName").gameObject.GetComponent<UILabel> ();
			UILabel explanation = iObj.transform.FindChild ("LabelDescription").gameObject.GetComponent<UILabel> ();
			UILabel price = iObj.transform.FindChild ("Medal/Label").gameObject.GetComponent<UILabel> ();
			UISprite image = iObj.transform.FindChild ("Image").gameObject.GetComponent<UISprite> ();
			UISprite image_feed = iObj.transform.FindChild ("Image/Feed").gameObject.GetComponent<UISprite> ();
			UILabel num = iObj.transform.FindChild ("Image/Feed/Label").gameObject.GetComponent<UILabel> ();
			name.text = v.name;
			explanation.text = v.explain_text ();
			price.text = v.medal_price.ToString ();
			image.spriteName = v.sprite_name ("m");
			// Owned counts come from listUserItem, matched by comparing the "id" strings.
			item = listUserItem.Find (d => d ["id"].ToString () == v.item_id.ToString ());
			if (item != null && int.Parse (item ["num"].ToString ()) > 0) {
				num.text = Mathf.Min(item ["num"].ToInt(), 99).ToString ();
				image_feed.alpha = 1;
			}

			bool isActive = false;
			if (GameData.userData.additionalStore.ContainsKey (v.apiUseItemKey ())) {
				isActive = (int.Parse (GameData.userData.additionalStore [v.apiUseItemKey ()].ToString ()) > int.Parse (v.item_effect ().ToString ()) ? true : false);
			}

			if (isActive) {
				UIToggle iToggle = iObj.transform.FindChild ("Toggle").gameObject.GetComponent<UIToggle> ();
				iToggle.value = true;
			}
		}

		ViewItem.SetActive (true);
	}

	/// <summary>
	/// Present badge count is the number of presents plus the friend entries stored under Receive,
	/// capped at 99. For example, 3 presents and 2 entries show "5". A total of zero hides the
	/// sprite and empties the label.
	/// </summary>
	public void SetPresentFeed () {
		GameObject feedObj = panelMain.transform.FindChild ("PanelLeft/GridMenu/Button3Present/Feed").gameObject;

		int presentCount = GameData.presentData.Length;
		int friendCount = 0;
		if (GameData.userData.additionalStore.ContainsKey (Api.Key.Receive)) {
			friendCount = GameData.userData.GetFriendList (Api.Key.Receive).Count;
		}
		int count = Mathf.Min(presentCount + friendCount, 99);

		if (count > 0) {
			feedObj.transform.GetComponent<UISprite> ().alpha = 1;
			feedObj.transform.FindChild ("Label").GetComponent<UILabel> ().text = count.ToString ();
		} else {
			feedObj.transform.GetComponent<UISprite> ().alpha = 0;
			feedObj.transform.FindChild ("Label").GetComponent<UILabel> ().text = string.Empty;
		}
	}

	/// <summary>
	/// Shows either the event mission button or the normal one, depending on the enabled mission
	/// kind. It sets that button's badge from MissionFeedCount and routes its click to
	/// OnClickMission.
	/// </summary>
	private void SetMissionStatus() {
		GameObject missionObj = uiGridMenu.transform.FindChild ("Button2/Button2Mission").gameObject;
		GameObject eveMissionObj = uiGridMenu.transform.FindChild ("Button2/Button2EventMission").gameObject;

		GameObject eventObject;
		UISprite feedSprite;
		UILabel labelFeed;
		if (this.missionInfo.enableMissionKind == MissionController.MissionKind.Event) {
			missionObj.SetActive (false);
			eveMissionObj.SetActive (true);
			eventObject = eveMissionObj;
			feedSprite = uiGridMenu.transform.FindChild ("Button2/Button2EventMission/Feed").GetComponent<UISprite> ();
			labelFeed = feedSprite.transform.FindChild ("Label").GetComponent<UILabel> ();
		} else {
			eveMissionObj.SetActive (false);
			missionObj.SetActive (true);
			eventObject = missionObj;
			feedSprite = uiGridMenu.transform.FindChild ("Button2/Button2Mission/Feed").GetComponent<UISprite> ();
			labelFeed = feedSprite.transform.FindChild ("Label").GetComponent<UILabel> ();
		}

		int count = this.missionInfo.MissionFeedCount();
		if (count > 0) {
			feedSprite.alpha = 1f;
			labelFeed.text = count.ToString();
		} else {
			feedSprite.alpha = 0f;
			labelFeed.text = string.Empty;
		}

		UIEventListener.Get (eventObject).onClick = OnClickMission;
	}

	/// <summary>
	/// Runs in stages. Until PreUpdate finishes it only starts LoginCheck, and nothing else happens
	/// until dialogStateEnd is set. After that it opens at most one pending dialog per frame,
	/// checks the starter set and coin campaign for expiry, and advances a panel slide if one is
	/// running.
	/// </summary>
	void Update () {
		if (!isPreUpdate) {
			if (!execPreUpdate) {
				// LoginCheck is started by string name. If it ends early on an error, isPreUpdate
				// stays false, and execPreUpdate keeps it from being started again.
				StartCoroutine ("LoginCheck");
				execPreUpdate = true;
			}
			return;
		}

		if (!dialogStateEnd) {
			return;
		}

		// Each branch clears its store flag before opening its dialog and then returns. The next
		// pending dialog is therefore considered only in a later frame, once DialogController
		// reports that nothing is open. The order is yell seat, extra event mission, bargain,
		// gauge, and then galaxy.
		if (!DialogController.isOpened ()) {
			if (GameData.userData.additionalStore.IsMatch (Api.Key.YellSeatOpenDialog , v => v.ToString() == "1")) {
				GameData.userData.additionalStore [Api.Key.YellSeatOpenDialog] = 0;
				DialogController.Open (panelMain, "Yell/ReleaseResult", false);
				return;
			}
			if (missionInfo.IsEnableMission (MissionController.MissionKind.Event)) {
				if (GameData.userData.additionalStore.IsMatch (Api.Key.MissionExtraOpen, v => v.ToString () == "1")) {
					GameData.userData.additionalStore [Api.Key.MissionExtraOpen] = 0;
					GameObject dialog = DialogController.Open (panelMain, "EventMission/ExtraRelease", false);
					EventMissionExtraRelease EMER = dialog.transform.FindChild (DialogBase.childName).GetComponent<EventMissionExtraRelease> ();
					EMER.parentObj = panelMain;
					return;
				}
			}
			if (this.isBargain) {
				if (GameData.userData.additionalStore.IsMatch ("bargain_open_dialog" , v => v.ToString() == "1")) {
					GameData.userData.additionalStore ["bargain_open_dialog"] = 0;
					GameObject dialog = DialogController.Open (panelMain, "Bargain/BargainGo", false);
					BargainGo pp = dialog.transform.FindChild (DialogBase.childName).GetComponent<BargainGo> ();
					pp.parentObj = panelMain;
					return;
				}

				// 親密度ゲージ加算演出
				if (menuPanelLeft && GameData.userData.additionalStore.ContainsKey(Api.Key.BargainPoint) && this.bargainPoint != int.Parse(GameData.userData.additionalStore[Api.Key.BargainPoint].ToString())) {
					GameData.userData.additionalStore ["bargain_moving_gage"] = 1;
					this.bargainPoint = GameData.userData.GetInt (Api.Key.BargainPoint);
					return;
				}
			}
			// isGalaxyModal is set through SetGalaxyModal. Clearing it here stops the coroutine
			// from being started again on the next frame.
			if (isGalaxy && isGalaxyModal) {
				StartCoroutine ("OpenGalaxyModalView");
				isGalaxyModal = false;
			}
		}

		if (starterSet.isActive) {
			this.checkStarterSet ();
		}

		if (isCoinAddition) {
			checkCoinAddition ();
		}

		// Vector3.Lerp clamps the ratio to 1, so the last frame may overshoot the time but never
		// the target position. On completion the flags swap, the left panel is deactivated and
		// input is unlocked.
		if (movePanelRight) {
			cntUp += Time.deltaTime;
			var w_ratio = cntUp / moveSet;

			panelLeft.transform.localPosition = Vector3.Lerp (leftPositionStart, leftPositionEnd, w_ratio);
			panelRight.transform.localPosition = Vector3.Lerp (rightPositionStart, rightPositionEnd, w_ratio);
			if (cntUp >= moveSet) {
				cntUp = 0;
				movePanelRight = false;
				menuPanelLeft = false;
				menuPanelRight = true;
				panelLeft.SetActive (false);
				buttonEnable = true;
			}
		}

		if (movePanelLeft) {
			cntUp += Time.deltaTime;
			var w_ratio = cntUp / moveSet;

			// Mirror of the right slide. The right panel returns to its start position off screen,
			// and the left panel comes back to x=0.
			panelRight.transform.localPosition = Vector3.Lerp (rightPositionEnd, rightPositionStart, w_ratio);
			panelLeft.transform.localPosition = Vector3.Lerp (leftPositionEnd, leftPositionStart, w_ratio);
			if (cntUp >= moveSet) {
				cntUp = 0;
				movePanelLeft = false;
				menuPanelRight = false;
				menuPanelLeft = true;
				panelRight.SetActive (false);
				buttonEnable = true;
			}
		}

		// While a scene is loading, input stays locked. This check runs last, so it overrides any
		// unlock made earlier in the same frame.
		if (SceneLoader.isLoading) {
			buttonEnable = false;
		}
	}
	#endregion

	#region Method
	public void UserInfoUpdate() {
		partsUserStatusTop.RefreshAll ();
	}

	public void SEPlay(string se_name) {
		AudioPlayer.PlaySE(se_name);
	}

	public void VoicePlay(string voicename) {
		AudioUtil.PlayVoice (voicename);
	}

	void OnApplicationPause (bool pauseStatus) {}

	/// <summary>
	/// A click is allowed only when IsMenuButtonClick passes and, once the galaxy tab has supplied
	/// its check, that check also passes. The left tabs pass dialogState false, so they work before
	/// dialogStateEnd is set.
	/// </summary>
	private bool ClickButton (bool dialogState) {
		if (!IsMenuButtonClick (dialogState)) {
			return false;
		}

		if ((IsGalaxyButtonClick != null) && !IsGalaxyButtonClick ()) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Used by most menu buttons. This is the strict form, which also requires the opening dialogs
	/// to have finished.
	/// </summary>
	private bool ClickButton () {
		return ClickButton (true);
	}

	/// <summary>
	/// Refuses clicks while the opening dialogs are still running (when dialogState is true) or
	/// while buttonEnable is false.
	/// </summary>
	public bool IsMenuButtonClick (bool dialogState = true) {
		if (dialogState && !dialogStateEnd) {
			return false;
		}

		if (!buttonEnable) {
			return false;
		}
		return true;
	}

	public void OnClickDebug() {
		DialogController.Open(panelMain, "Debug/Debug", false);
	}

	/// <summary>
	/// Locks input, turns the right panel on and starts the slide. Update unlocks input again after
	/// moveSet seconds.
	/// </summary>
	public void OnClickToNext() {
		if (!ClickButton()) {
			return;
		}

		buttonEnable = false;

		AudioUtil.RandomPlayVoice (AudioUtil.Words.AloneRun);
		panelRight.SetActive (true);
		movePanelRight = true;
	}

	/// <summary>
	/// Only works when BattleOpen is set. After the click and HP checks, it publishes a
	/// TransitionManager request, and the matching result topic starts MoveToSession.
	/// </summary>
	public void OnClickToBattle(){
		if(!GameData.userData.GetBool (Api.Key.BattleOpen)){
			return;
		}

		if (!ClickButton()) {
			return;
		}

		// HP 0 のとき
		if (!HPLast ()) {
			SEPlay ("Error");
			DialogController.Open(panelMain, "Bag/BagShortage", false);
			return;
		}

		buttonEnable = false;

		PubLoadLevelSession();
	}

	/// <summary>
	/// A false result means the transition was refused. In that case input is unlocked and the
	/// TransitionManager is re-enabled. Otherwise the equipment is sent first and the Session scene
	/// is loaded, and any request error sends the player to Title instead.
	/// </summary>
	System.Collections.IEnumerator MoveToSession(bool enable_flg) {

		if (!enable_flg) {
			buttonEnable = true;
			PubTransitionEnable();
			yield break;
		}

		AudioUtil.RandomPlayVoice(AudioUtil.Words.BattleRun);

		// 装備の送信
		var req = RequestController.Create(Api.RequestApi.UserEquipUpdate);
		req.errorDialogParent = panelMain;
		yield return StartCoroutine(req.SendRequest ());
		if (req.error) {
			// PreSceneLoader stops the product-list polling before each scene load, so it does not
			// keep running across the scene change.
			PreSceneLoader ();
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}

		PreSceneLoader ();
		SceneLoader.LoadLevel ("Session", false);
	}

	/// <summary>
	/// Starts the slide back to the left panel. Update finishes it and unlocks input.
	/// </summary>
	public void OnClickToBack() {
		if (!ClickButton()) {
			return;
		}

		buttonEnable = false;

		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Back);
		panelLeft.SetActive (true);
		movePanelLeft = true;
	}

	public void OnClickToStart() {
		if (!IsStart ()) {
			return;
		}

		ToStart ();
	}

	/// <summary>
	/// When the galaxy event asks for a recommended cosplay, a recommendation dialog opens and
	/// ToStart is handed to it as the way to begin. Otherwise the game starts immediately.
	/// </summary>
	public void OnClickToStartGalaxy(GameObject go) {
		if (!IsStart ()) {
			return;
		}

		if (isGalaxy && galaxyData.IsNeedRecommendCosplay()) {
			// Galaxyやるとき、推奨以下の場合はダイアログを開く
			GameObject dialog = DialogController.Open (panelMain, "EventUfo/UfoRecommend", false);
			GalaxyRecommendView galaxyRecommendView = dialog.transform.FindChild(DialogBase.childName).GetComponent<GalaxyRecommendView>();
			galaxyRecommendView.moveToGame = ToStart;
		} else {
			ToStart ();
		}
	}

	/// <summary>
	/// Checks in order: click gate, HP above zero, then UseItem. UseItem writes the selected items
	/// into additionalStore even when it returns false, so those stored values change whenever this
	/// runs past the HP check.
	/// </summary>
	bool IsStart () {
		if (!ClickButton()) {
			return false;
		}

		if (!HPLast ()) {
			SEPlay ("Error");
			DialogController.Open(panelMain, "Bag/BagShortage", false);
			return false;
		}

		// 秘密についての処理
		if (!UseItem ()) {
			SEPlay ("Error");
			DialogController.Open(panelMain, "Medal/MedalShortage", false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Locks input and asks the TransitionManager for the game transition. MoveToGame runs when the
	/// result topic arrives.
	/// </summary>
	private void ToStart() {
		buttonEnable = false;

		PubLoadLevelGame();
	}

	/// <summary>
	/// A false result unlocks input and re-enables the TransitionManager. Otherwise the
	/// CheckOverDate request must succeed before the Game scene loads, and an error sends the
	/// player to Title instead.
	/// </summary>
	System.Collections.IEnumerator MoveToGame(bool enable_flg) {

		if (!enable_flg) {
			buttonEnable = true;
			PubTransitionEnable();
			yield break;
		}

		// 不正チェック　ここから
		var req = RequestController.Create(Api.RequestApi.CheckOverDate);
		req.errorDialogParent = panelMain;
		yield return StartCoroutine(req.SendRequest ());
		if (req.error) {
			PreSceneLoader ();
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}
		// 不正チェック　ここまで


		AudioUtil.RandomPlayVoice (AudioUtil.Words.AloneRunStart);

		// The loading view is switched on, and one frame is yielded so it is drawn before the menu
		// panel is hidden.
		GameObject loadingObj = GameObject.Find ("UI Root").transform.Find ("LoadingView").gameObject;
		if (loadingObj != null) {
			loadingObj.SetActive (true);
			yield return null;
			panelMain.SetActive (false);
		}

		PreSceneLoader ();
		SceneLoader.LoadLevel ("Game", false);
	}

	public void OnClickBonus () {
		StartCoroutine (ShowLoginBonus ());
	}

	/// <summary>
	/// Shows the video ad dialog only when ads are enabled, ready and still under the limit. Every
	/// other case opens the error dialog.
	/// </summary>
	public void OnClickInvite () {

		if (!ClickButton()) {
			return;
		}

		AudioPlayer.PlaySingleSE ("Select");
		if(!videoAdEnable) {
			GameObject dialo = DialogController.Open(panelMain, "Ad/VideoAdsError");
			dialo.transform.FindChild(DialogBase.childName).GetComponent<VideoAdsError>().SetNoAdsMessage();	// 挑戦終わった満足感を何とかしたいので。
			return ;
		}
		// When ads are not ready but the limit is nonzero, the no-ads message is added. A zero
		// limit shows the error dialog without it.
		if(isReadyVideoAds && videoAdLimitNum != 0) {
			DialogController.Open(panelMain, "Ad/VideoAds");
		} else {
			GameObject dialo = DialogController.Open(panelMain, "Ad/VideoAdsError");
			if(videoAdLimitNum != 0) {	// 0のときはリミット越えのときだから。何も表示しないよ
				dialo.transform.FindChild(DialogBase.childName).GetComponent<VideoAdsError>().SetNoAdsMessage();	// 挑戦終わった満足感を何とかしたいので。
			}
		}
	}

	public void OnClickMission(GameObject go) {
		if (!ClickButton ()) {
			return;
		}

		// The mission controller opens its own modal, with panelMain as the parent.
		this.missionInfo.OpenMissionModal (this.panelMain);
	}

	public void OnClickPresent() {
		if (!ClickButton()) {
			return;
		}
		AudioUtil.RandomPlayVoice(AudioUtil.Words.ReceiveBox);
		DialogController.Open(panelMain, "InBox/Present");
	}

	public void OnClickCosplay() {
		if (!ClickButton()) {
			return;
		}
		AudioUtil.PlayVoice(AudioUtil.Words.SaySelectCosplay);
		GameObject dialog = DialogController.Open(panelMain, "Cosplay", false);
		// The Cosplay behaviour is attached to the dialog's child after the dialog opens, rather
		// than being part of the dialog itself.
		dialog.transform.FindChild(DialogBase.childName).gameObject.AddComponent<Cosplay>();
	}

	public void OnClickOtomo() {
		if (!ClickButton()) {
			return;
		}
		AudioUtil.RandomPlayVoice(AudioUtil.Words.Supporter);
		GameObject dialog = DialogController.Open(panelMain, "Supporter/Otomo", false);
		dialog.transform.FindChild(DialogBase.childName).gameObject.AddComponent<Otomo>();
	}

	public void OnClickGacha() {
		if (!ClickButton()) {
			return;
		}
		AudioUtil.RandomPlayVoice(AudioUtil.Words.GachaCall);
		DialogController.Open(panelMain, "Gacha/Gacha");
	}

	/// <summary>
	/// Not gated by ClickButton here. It forwards to the top status bar, which checks clicks
	/// through the isModalOpen callback set in Start.
	/// </summary>
	public void OnClickGold() {
		if (partsUserStatusTop) {
			partsUserStatusTop.OnClickGoldShop ();
		}
	}

	public void OnClickSet() {
		if (!ClickButton()) {
			return;
		}
		DialogController.Open(panelMain, "Set/SetShop", false);
	}

	public void OnClickOption() {
		if (!ClickButton()) {
			return;
		}
		AudioUtil.RandomPlayVoice(AudioUtil.Words.Option);
		DialogController.Open(panelMain, "Option/Option");
	}

	public void OnClickOfferWall () {
		if (!ClickButton()) {
			return;
		}

		ShowAd ();
	}

	/// <summary>
	/// Refreshes the starter set offer. It locks input, waits a second and requests the package
	/// deal with API error dialogs turned off. An error goes to Title. When a "package_deal" is
	/// returned, the gold shop button is swapped for the set button, which gets the timer
	/// background and a sprite cycle. Input is unlocked at the end.
	/// </summary>
	private System.Collections.IEnumerator UpdateStarterSet() {
		this.buttonEnable = false;

		yield return new WaitForSeconds(1.0f);

		RequestController request = RequestController.Create(Api.RequestApi.GetPackageDeal);
		request.errorDialogParent = panelMain;
		request.openErrorDialogApi = false;

		yield return StartCoroutine(request.SendRequest());
		if( request.error ) {
			PreSceneLoader ();
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}

		Dictionary<string, object> result = request.apiResult;
		if (result.ContainsKey ("package_deal")) {
			// データが追加されている。継続しているとき、
			this.starterSet.Initialize((Dictionary<string, object>)result["package_deal"]);
			result.Clear ();

			// 金生成ボタンをスターターセットボタンに変更
			GameObject ShopButtonGold = this.panelMain.transform.FindChild ("PanelRight/ViewShop/ButtonGold").gameObject;
			GameObject ShopButtonSet = this.panelMain.transform.FindChild ("PanelRight/ViewShop/ButtonSet").gameObject;
			ShopButtonGold.SetActive(false);
			ShopButtonSet.SetActive(true);

			// ボタン画像
			ShopButtonSet.transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = this.starterSet.buttonSpriteName;
			ShopButtonSet.transform.GetComponent<UIButton> ().normalSprite = this.starterSet.buttonSpriteName;

			// スターターセット用ボタン　タイマー無
			GameObject objBackgroundNoTimerSprite = ShopButtonSet.transform.FindChild ("Background").gameObject;
			objBackgroundNoTimerSprite.SetActive(false);

			// スターターセット用ボタン　タイマー有
			GameObject objBackground2WithTimerSprite = ShopButtonSet.transform.FindChild ("Background2").gameObject;
			objBackground2WithTimerSprite.SetActive(true);

			// スターターセット用ボタン　パチパチ
			ShopButtonSet.GetComponent<UIButton> ().tweenTarget = objBackground2WithTimerSprite;

			// 呼び出しが重複しないようにAddComponentしているボタン変更クラスの再初期化
			ShopButtonSet.AddComponent<ButtonChangeImage> ();
			ButtonChangeImage scriptButtonChangeImage = ShopButtonSet.GetComponent<ButtonChangeImage> ();
			scriptButtonChangeImage.listSpriteText = this.starterSet.buttonListSpriteName;
			scriptButtonChangeImage.ReStart ();
			// isStarterSet in additionalStore mirrors whether the set is active, so other code can
			// read it without this controller.
			GameData.userData.additionalStore["isStarterSet"] = this.starterSet.isActive;
		}
		this.buttonEnable = true;
	}

	/// <summary>
	/// Update calls this each frame while the set is active. Once limitTime is earlier than the
	/// current time, the set is cleared. The gold button is then restored and a fresh package deal
	/// is requested, which may activate a new set.
	/// </summary>
	public void checkStarterSet () {
		if ( this.starterSet.isActive && this.starterSet.limitTime < Util.CurrentTime()) {
			this.starterSet.Initialize ( );
			GameData.userData.additionalStore["isStarterSet"] = false;
		}

		if (!this.starterSet.isActive) {
			// リスト更新で終了した場合に考え、ボタンを初期化
			modifyDisplayGoldButton ();

			// アイテムいっぱいかどうかで内容が変わるかもしれないので
			// もし、行動が残っていたら、キャンセルしてやり直す
			StartCoroutine ("UpdateStarterSet");
		}
	}

	/// <summary>
	/// Keeps the starter set only while at least one of its cosplays is unowned or owned below its
	/// maximum level. For example, a set of two cards that are both owned at maximum level is
	/// cleared, and the gold button comes back.
	/// </summary>
	public void checkStarterSetCosplay () {
		if (this.starterSet.isActive) {
			bool isHaveCosplay = false;   // 所持チェック

			if (this.starterSet.cosplayIdList != null) {
				foreach (var kv in this.starterSet.cosplayIdList) {
					// Looks up the owned card with the same id. A null result means the card is
					// not owned.
					var userCosplay = GameData.userData.GetListValue (Api.Key.Card, "id", kv.Key.ToString ());

					if (userCosplay == null) {
						isHaveCosplay = true;
						break;
					}
					else {
						// 更新できるかチェック
						var cosplay = (CosplayBase)GameData.masterData.GetList ("cosplay_base").Find (d => StringExtensions.ToInt (d ["card_id"]) == StringExtensions.ToInt (kv.Key));
						if (userCosplay ["lv"].ToInt() < cosplay.GetMaxLevel ()) {
							isHaveCosplay = true;
							break;
						}
					}
				}
			}

			// 所持している場合は、スターターセットを消す
			if (!isHaveCosplay) {
				this.starterSet.Initialize ();
			}

			GameData.userData.additionalStore ["isStarterSet"] = isHaveCosplay;
		}

		// もし、行動が残っていたら、キャンセルして、表示を元に戻す
		if (!this.starterSet.isActive) {
			// リスト更新で終了した場合に考え、ボタンを初期化
			modifyDisplayGoldButton ();
		}
	}

	/// <summary>
	/// Restores the gold shop button and hides the starter set button, but only when no set is
	/// active.
	/// </summary>
	private void modifyDisplayGoldButton () {
		if (!this.starterSet.isActive) {
			GameObject ShopButtonGold = this.panelMain.transform.FindChild ("PanelRight/ViewShop/ButtonGold").gameObject;
			GameObject ShopButtonSet = this.panelMain.transform.FindChild ("PanelRight/ViewShop/ButtonSet").gameObject;
			ShopButtonGold.SetActive(true);
			ShopButtonSet.SetActive(false);
		}
	}

	/// <summary>
	/// Ends the coin campaign once CoinAdditionLimit is earlier than Util.CurrentTime(), and writes
	/// the new state to additionalStore.
	/// </summary>
	public void checkCoinAddition() {
		if(this.isCoinAddition && this.CoinAdditionLimit < Util.CurrentTime()) {
			this.isCoinAddition = false;
			GameData.userData.additionalStore ["isCoinAddition"] = isCoinAddition;
		}
	}

	/// <summary>
	/// Plays the matching voice only when the toggle for grid item 4001 has just turned on.
	/// SoulOnClickToggleCheck does the same for item 4002.
	/// </summary>
	public void RocketOnClickToggleCheck(){
		UIToggle itemTog=this.panelMain.transform.FindChild ("PanelRight/ViewItem/GridItem/Item4001/Toggle").gameObject.GetComponent<UIToggle>();
		if (itemTog.value == true) {
			AudioUtil.PlayVoice(AudioUtil.Words.SelectRocket);
		}
	}

	public void SoulOnClickToggleCheck(){
		UIToggle itemTog=this.panelMain.transform.FindChild ("PanelRight/ViewItem/GridItem/Item4002/Toggle").gameObject.GetComponent<UIToggle>();
		if (itemTog.value == true) {
			AudioUtil.PlayVoice(AudioUtil.Words.SelectBarrier);
		}
	}

	private bool HPLast(){
		int HP = GameData.userData.GetHP ();
		if (HP > 0) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Records in additionalStore which recovery items the next run uses. Every recovery item is
	/// first reset to item_effect_zero with a cost of 0. Then each toggled item gets its effect,
	/// and its medal price only when none are owned. The result is true when the total cost is 0 or
	/// the user's medals cover it.
	/// </summary>
	private bool UseItem () {
		// 秘密挑戦中は使用処理避けたい
		if (GameData.userData.additionalStore.IsMatch (Api.Key.AdultEnable, v => v.ToString () == "1")) {
			return true;
		}

		int required = 0;
		UIToggle batteryTog;
		foreach (var v in listItemType) {
			if (v.kind != (int)ItemType.Kind.RECOVERY_HP) {
				continue;
			}
			GameData.userData.additionalStore [v.apiUseItemKey ()] = v.item_effect_zero();
			GameData.userData.additionalStore [v.apiUseItemMoneyKey ()] = 0;

			batteryTog = this.panelMain.transform.FindChild("PanelRight/ViewItem/GridItem/Item"+ v.item_id +"/Toggle").gameObject.GetComponent<UIToggle>();
			if (batteryTog.value == true)
			{
				int sPrice = 0;
				var item = listUserItem.Find (d => d ["id"].ToString () == v.item_id.ToString ());
				if (item != null && int.Parse (item ["num"].ToString ()) > 0) {
					// アイテムがあるのでコイン消費しない
				} else {
					// Example: two toggled items, one owned and one priced at 30. The required
					// total is 30, so with 20 medals the method returns false.
					required += v.medal_price;
					sPrice = v.medal_price;
				}

				GameData.userData.additionalStore [v.apiUseItemKey ()] = v.item_effect ();
				GameData.userData.additionalStore [v.apiUseItemMoneyKey ()] = sPrice;

			}
		}

		if (required == 0) {
			return true;
		}

		if (GameData.userData.GetInt (Api.Key.Medal) >= required) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Fetches the login state and applies it in blocks, with a frame yield after most blocks to
	/// spread the work. The response dictionary is cleared once SetOpeningDailog has read it. The
	/// coroutine ends by building the character models and running PreUpdate.
	/// </summary>
	private System.Collections.IEnumerator LoginCheck() {
		RequestController request = RequestController.Create(Api.RequestApi.LoginCheck);
		request.errorDialogParent = panelMain;
		request.openErrorDialogApi = false;

		yield return StartCoroutine(request.SendRequest());
		if( request.error ) {
			// An unknown-UUID API failure sends the player to user registration. Any other error
			// opens the error dialog and stops here.
			if (request.errorType == RequestError.Type.ApiFailed && request.apiFailedCode == Api.FailedCode.UndefinedUuId) {
				PreSceneLoader ();
				SceneLoader.LoadLevel ("UserRegist", false);
				yield break;
			}
			request.OpenErrorDailog ();
			yield break;
		}

		Dictionary<string, object> result = request.apiResult;
		// These keys are read with the dictionary indexer, so the response must contain every one
		// of them.
		GameData.userData.Set(Api.Key.Exp, result[Api.Key.Exp.ToString()]);
		GameData.userData.Set(Api.Key.Level, result[Api.Key.Level.ToString()]);
		GameData.userData.Set(Api.Key.HP, result[Api.Key.HP.ToString()]);
		GameData.userData.Set(Api.Key.LastHealTime, result[Api.Key.LastHealTime.ToString()]);
		GameData.userData.Set(Api.Key.Medal, result[Api.Key.Medal.ToString()]);
		GameData.userData.Set(Api.Key.EquipCardID, result[Api.Key.EquipCardID.ToString()]);
		GameData.userData.Set(Api.Key.EquipCardLevel, result[Api.Key.EquipCardLevel.ToString()]);
		GameData.userData.Set(Api.Key.EquipCharacterID, result[Api.Key.EquipCharacterID.ToString()]);
		GameData.userData.Set(Api.Key.EquipCharacterLevel, result[Api.Key.EquipCharacterLevel.ToString()]);
		GameData.userData.Set(Api.Key.HiPoint, result[Api.Key.HiPoint.ToString()]);
		GameData.userData.Set(Api.Key.HiDistance, result[Api.Key.HiDistance.ToString()]);
		GameData.userData.Set(Api.Key.HiMedal, result[Api.Key.HiMedal.ToString()]);
		GameData.userData.Set(Api.Key.TotalPlay, result[Api.Key.TotalPlay.ToString()]);
		GameData.userData.Set(Api.Key.BattleEnable, result[Api.Key.BattleEnable.ToString()]);
		GameData.userData.Set(Api.Key.GachaPackEnable, result[Api.Key.GachaPackEnable.ToString()]);
		GameData.battle_enable = GameData.userData.GetBool(Api.Key.BattleEnable);
		// With battles off only the Next button shows. With battles on the Solo and VS buttons
		// show instead.
		this.buttonNext.SetActive (!GameData.battle_enable);
		this.buttonRunSolo.SetActive (GameData.battle_enable);
		this.buttonRunVS.SetActive (GameData.battle_enable);

		if (GameData.battle_enable) {
			// The battle totals are present in the response only when battles are enabled, so they
			// are read only then.
			GameData.userData.Set (Api.Key.TotalBattle, result [Api.Key.TotalBattle.ToString ()]);
			GameData.userData.Set (Api.Key.BattleOpen, result [Api.Key.BattleOpen.ToString ()]);
		}
		yield return null;

		// 変異開始ここから
		GameData.userData.Set (Api.Key.Mutated, result [Api.Key.Mutated.ToString ()]);
		GameData.userData.Set (Api.Key.MutateCardID, result [Api.Key.MutateCardID.ToString ()]);
		GameData.userData.Set (Api.Key.MutateCardLevel, result [Api.Key.MutateCardLevel.ToString ()]);
		// 変異開始ここまで
		yield return null;

		// アイテムを先に設定しないとerrorになる(装備されているアイテムのapi側で調整しないといけない
		// bargain流動値スタータ_新規登録
		if (result.IsMatch ("bargain_enable", v => v.ToString().Equals ("1"))) {
			if (!GameData.userData.additionalStore.ContainsKey (Api.Key.BargainOpenDialog)) {
				GameData.userData.additionalStore [Api.Key.BargainOpenDialog] = 0;
			}
			// 親密度ゲージ反映
			BargainStatus.UpdateBargainStatusFromApiResult (result);

			BargainStatus bargainStatus = new BargainStatus();

			if (bargainStatus.IsBargainEnable ()) {
				var bargainSetting = bargainStatus.GetBargainSetting ();
				GameData.userData.additionalStore ["bargain_id"] = bargainSetting.bargain_id;
				GameData.userData.additionalStore ["bargain_moving_gage"] = 0;
			}

			isBargain = true;

			BargainTentionGage gage = panelLeft.transform.FindChild ("ViewFriend/TentionPanel/TentionGage").GetComponent<BargainTentionGage>();
			gage.isEnableButton = true;
			gage.isMoveGage = true;
			gage.parentObj = panelMain;

			// This value becomes the baseline that Update compares with the stored BargainPoint.
			bargainPoint = bargainStatus.GetUserBargainPoint4TentionGage();

			BargainStatus.ResetBargainStatusInfo();
			gage.Draw (bargainPoint);
		}

		yield return null;
		// Each returned item is merged into the user's item list by its "id".
		foreach (Dictionary<string, object> v in (result[Api.Key.Item.ToString ()] as List<object>)) {
			GameData.userData.SetListValue (Api.Key.Item, v, "id");
		}
		yield return null;

		if (result.ContainsKey ("ad")) {
			GameData.adData = new AdData (result["ad"] as Dictionary<string, object>);
		} else {
			GameData.adData = new AdData ();
		}
		yield return null;

		// インタースティシャル広告リスト
		List<object> adList = new List<object>();
		if (result.ContainsKey ("inters_ad_list")) {
			adList = (List<object>)result["inters_ad_list"];
		}

		// インタースティシャル広告リスト設定
		AdInterstitialManager.SetAdTypeList (AdInterstitialManager.Zone.Menu, adList);
		// インタースティシャル広告初期化
		AdInterstitialManager.InitializeZone (AdInterstitialManager.Zone.Menu);

		yield return null;

		// Video ads turn on only when "video_ad_enable" is 1. The limit and the ad list are read
		// only in that case. SetVideoAdsAvailable always runs, so it can hide the badge when ads
		// are off.
		videoAdEnable = result.IsMatch ("video_ad_enable", v => v.ToInt() == 1);
		if(videoAdEnable) {
			videoAdLimitNum = result["video_ad_limit"].ToInt ();
			AdVideoManager.SetAdTypeList(AdVideoManager.Zone.Menu, (List<object>)result ["video_ads_list"]);
		}
		StartCoroutine ("SetVideoAdsAvailable");
		yield return null;

		if (result.ContainsKey ("text_data")) {
			GameData.textData = new TextData (result["text_data"] as Dictionary<string, object>);
		} else {
			GameData.textData = new TextData ();
		}
		yield return null;

		// The weekday bonus label is shown only when "weekday_bonus" is present and not null.
		if (result.IsMatch ("weekday_bonus", v => v != null)) {
			GameData.weekdayBonus = new WeekdayBonus (result ["weekday_bonus"] as Dictionary<string, object>);
			panelMain.transform.FindChild ("PanelTop/StatusLevel/BonusLabel").gameObject.SetActive (true);
		} else {
			GameData.weekdayBonus = new WeekdayBonus ();
		}
		yield return null;

		// ミッション
		if (result.ContainsKey(Api.Key.MissionKind)) {
			this.missionInfo.Initialize(result);
		} else {
			this.missionInfo.Initialize();
		}
		yield return null;

		// --- スターターセットはソロ出走の直前で、出るように、設定を行う
		// スターターセット初期化
		if (result.ContainsKey ("package_deal")) {
			this.starterSet.Initialize((Dictionary<string, object>)result["package_deal"]);

			// 金生成ボタンをスターターセットボタンに変更
			GameObject ShopButtonGold = this.panelMain.transform.FindChild ("PanelRight/ViewShop/ButtonGold").gameObject;
			GameObject ShopButtonSet = this.panelMain.transform.FindChild ("PanelRight/ViewShop/ButtonSet").gameObject;
			ShopButtonGold.SetActive(false);
			ShopButtonSet.SetActive(true);

			// ボタン画像
			ShopButtonSet.transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = this.starterSet.buttonSpriteName;
			ShopButtonSet.transform.GetComponent<UIButton> ().normalSprite = this.starterSet.buttonSpriteName;

			// スターターセット用ボタン　タイマー無
			GameObject objBackgroundNoTimerSprite = ShopButtonSet.transform.FindChild ("Background").gameObject;
			objBackgroundNoTimerSprite.SetActive(false);

			// スターターセット用ボタン　タイマー有
			GameObject objBackground2WithTimerSprite = ShopButtonSet.transform.FindChild ("Background2").gameObject;
			objBackground2WithTimerSprite.SetActive(true);

			// スターターセット用ボタン　パチパチ
			ShopButtonSet.GetComponent<UIButton> ().tweenTarget = objBackground2WithTimerSprite;

			// ボタン変更クラスの再初期化
			ButtonChangeImage scriptButtonChangeImage = ShopButtonSet.GetComponent<ButtonChangeImage> ();
			scriptButtonChangeImage.listSpriteText = this.starterSet.buttonListSpriteName;
			scriptButtonChangeImage.ReStart ();
			GameData.userData.additionalStore["isStarterSet"] = this.starterSet.isActive;
		}

		yield return null;

		// 銅版ゲットキャンペーンの調整
		if (result.ContainsKey ("coin_addition")) {
			// 開催時、変数諸々設定
			this.isCoinAddition = true;
			var record = result["coin_addition"] as Dictionary<string, object>;
			this.CoinAdditionId   = int.Parse (record ["id"].ToString ());
			this.CoinAdditionLimit = int.Parse (record ["limit_time"].ToString ());
			this.CoinAdditionAmount = record ["addition_amount"] as List<object>;

			GameData.userData.additionalStore ["isCoinAddition"] = this.isCoinAddition;
			GameData.userData.additionalStore ["CoinAdditionId"] = this.CoinAdditionId;
			GameData.userData.additionalStore ["CoinAdditionAmount"] = this.CoinAdditionAmount;
			GameData.userData.additionalStore ["CoinAdditionLimit"] = this.CoinAdditionLimit;
		}
		yield return null;

		// The VS button's background and its clickability follow BattleOpen.
		if (GameData.battle_enable) {
			bgBattleOpen.SetActive(GameData.userData.GetBool (Api.Key.BattleOpen));
			bgBattleClose.SetActive(!GameData.userData.GetBool (Api.Key.BattleOpen));
			buttonRunVS.GetComponent<UIButton> ().enabled = GameData.userData.GetBool (Api.Key.BattleOpen);
		}
		yield return null;

		GameData.userData.SetYellSeatInfo (result);
		// Exactly one of the yell view and the item view is set up, depending on whether
		// AdultEnable is "1".
		if (GameData.userData.additionalStore.IsMatch (Api.Key.AdultEnable, v => v.ToString () == "1")) {
			this.SetAdult ();
		} else {
			this.SetItem ();
		}
		yield return null;

		if (result.ContainsKey ("mainte_purchase")) {
			GameData.mainteMessagePurchase = result ["mainte_purchase"].ToString ();
		}
		if (result.ContainsKey ("mainte_busnimo")) {
			GameData.mainteMessageRalbenor = result ["mainte_busnimo"].ToString ();
		}
		yield return null;


		// Galaxy
		if (result.IsMatch ("is_galaxy_enable", v => v.ToString () == "1")) {
			yield return StartCoroutine ("UpdateGalaxy");
		}
		yield return null;

		// marathon
		// fail-safeな実装のためにこちらで実態を持つ
		MarathonStartChecker(result);
		yield return null;

		// 挨拶　またはダイアログオープン
		SetOpeningDailog(result);
		result.Clear();
		yield return null;

		// 起動方法で違うので、分離する
		// NGUI のコスプレモデルを作成する
		this.SetCosplay();
		yield return null;

		this.SetSupporter();
		yield return null;

		// The initialisation finishes through PreUpdate, which in the end allows Update to
		// proceed.
		yield return StartCoroutine ("PreUpdate");
	}

	/// <summary>
	/// Refreshes the status bar, fetches the in-box data and sets the mission, friend and tab
	/// views. It then shows the menu grid and waits for every opening dialog. After one more
	/// second, it unlocks Update and the stricter click check.
	/// </summary>
	public System.Collections.IEnumerator PreUpdate () {
		UserInfoUpdate();
		yield return null;
		yield return StartCoroutine ("SetInBoxData");
		SetMissionStatus();
		yield return null;
		SetFriendCount ();
		yield return null;
		LeftViewStart ();
		yield return null;

		// メニューボタン表示
		uiGridMenu.gameObject.SetActive (true);

		// 開き終わったら遷移とか
		yield return StartCoroutine("OpeningModal");

		// "firstcheck" is true only on the first menu visit after launch. The greeting plays once
		// and the flag is then cleared.
		if (GameData.userData.additionalStore.ContainsKey("firstcheck") && (bool)GameData.userData.additionalStore["firstcheck"]) {
			// 起動後の初回呼ばれる掛け声
			AudioUtil.RandomPlayVoice(AudioUtil.Words.Tap);
			GameData.userData.additionalStore["firstcheck"] = false;
		}

		yield return new WaitForSeconds(1);

		isPreUpdate = true;
		dialogStateEnd = true;
	}

	public void SetInBoxPresentData() {
		StartCoroutine ("SetInBoxData");
	}

	/// <summary>
	/// Locks input while it fetches the first 50 presents and then the friend inquiry. Either error
	/// goes to Title. On success the present badge is updated and input is unlocked.
	/// </summary>
	private System.Collections.IEnumerator SetInBoxData() {
		buttonEnable = false;

		Api.RequestApi apiType = Api.RequestApi.GetPresentData;

		Dictionary<string, string> apiParam = new Dictionary<string, string>();
		apiParam.Add ("offset", "0");
		apiParam.Add ("limit", "50");

		RequestController request = RequestController.Create(apiType, apiParam);
		request.errorDialogParent = panelMain;

		yield return StartCoroutine(request.SendRequest());
		if( request.error ) {
			PreSceneLoader ();
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}

		Dictionary<string, object> result = request.apiResult;

		GameData.presentData = new PresentData((List<object>)result["records"]);
		result.Clear();
		yield return null;

		request = RequestController.Create(Api.RequestApi.FriendInquiry);
		request.errorDialogParent = panelMain;

		yield return StartCoroutine(request.SendRequest());
		if( request.error ) {
			PreSceneLoader ();
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}

		result = request.apiResult;
		GameData.userData.SetFriendInfo(result);
		result.Clear();
		yield return null;

		SetPresentFeed ();
		buttonEnable = true;
	}

	/// <summary>
	/// Empty replies are ignored. Otherwise the product ids are handed to GameData.
	/// </summary>
	private void ReceiveProductList(string argumentString) {
		if (string.IsNullOrEmpty (argumentString)) {
			return;
		}
		GameData.SetProductId (argumentString);
	}

	/// <summary>
	/// The first request is made only after a 5 s wait. It is retried every 5 s until
	/// PurchaseController accepts it.
	/// </summary>
	private IEnumerator SetPurchaseProductList () {
		WaitForSeconds wait = new WaitForSeconds (5);

		do {
			yield return wait;
		} while (!PurchaseController.RequestProductList(ReceiveProductList));
	}

	/// <summary>
	/// Runs when the menu is disabled, including on a scene change.
	/// </summary>
	void OnDisable () {
		RewardView.UnLoadAll ();
		RefCache.Clear ();
	}

	void PreSceneLoader () {
		StopCoroutine ("SetPurchaseProductList");
	}
	#region VideoAds
	/// <summary>
	/// Restarts the polling with the new limit. The stop and the start use the same string name.
	/// </summary>
	public void RefreshVideoAds(int videoAdLimit){
		videoAdLimitNum = videoAdLimit;
		StopCoroutine("SetVideoAdsAvailable");
		StartCoroutine("SetVideoAdsAvailable");
	}
	/// <summary>
	/// The badge and the ready flag are cleared first. When ads are off or the limit is zero, the
	/// coroutine stops there. Otherwise it polls the zone every 5 seconds, with no timeout, until
	/// an ad is available, then shows the badge and sets isReadyVideoAds.
	/// </summary>
	private IEnumerator SetVideoAdsAvailable () {
		isReadyVideoAds = false;
		GameObject feedObject = panelMain.transform.FindChild ("PanelLeft/GridMenu/Button1Invite/Feed").gameObject;
		feedObject.SetActive (false);
		if (!videoAdEnable) {
			yield break;
		}
		if(videoAdLimitNum==0){
			yield break;
		}

		AdVideoManager.InitializeZone (AdVideoManager.Zone.Menu);

		WaitForSeconds wait = new WaitForSeconds (5);
		while (true) {
			yield return wait;
			bool result = AdVideoManager.IsAvailableZone (AdVideoManager.Zone.Menu);


			if (result) {
				break;
			}
		}
		feedObject.SetActive (true);
		isReadyVideoAds = true;
	}
	#endregion
	#endregion

	#region dialog state
	private void SetSubscribe () {
		// ボタン操作が可能かどうかを問い合わせる
		this.Subscribe ("Menu.ClickButton", () => {
			this.Publish ("Menu.ClickButton.Result", this.ClickButton ());
		});

		// Opening any modal locks input. Closing one, or closing all of them, unlocks it after 0.5
		// s through DelayButtonEnable.
		this.Subscribe ("Modal.Open", () => {
			this.buttonEnable = false;
		});
		this.SubscribeAndStartCoroutine ("Modal.Close", DelayButtonEnable);
		this.SubscribeAndStartCoroutine ("Modal.CloseAll", DelayButtonEnable);
	}

	private System.Collections.IEnumerator DelayButtonEnable () {
		yield return new WaitForSeconds(0.5f);
		this.buttonEnable = true;
	}
	#endregion

	#region PartialAd メニューTOP　ADパーシャル

	/// <summary>
	/// オファーウォールインスタンス
	/// </summary>
	private QuaveRio.Tapjoy.TapjoyOfferWall tapjoyOfferWall;

	/// <summary>
	/// パーシャル広告初期化
	/// </summary>
	private void InitializePartialAd() {
		// The offer-wall component is added in Awake, so ShowAd can use it for any click after
		// that.
		tapjoyOfferWall = gameObject.AddComponent<QuaveRio.Tapjoy.TapjoyOfferWall>();

	}

	/// <summary>
	/// パーシャル広告表示
	/// </summary>
	private void ShowAd() {


		tapjoyOfferWall.OfferWall (TapjoyManager.PlacementManu ());




	}

	#endregion

	#region Galaxy
	/// <summary>
	/// Null until UpdateGalaxy receives a successful response. SetGalaxyCleared and the galaxy
	/// opening dialogs check for that.
	/// </summary>
	public GalaxyData galaxyData { get; private set; }

	/// <summary>
	/// isGalaxyModal asks Update to run OpenGalaxyModalView. isGalaxyModalOpen is true while that
	/// runs, and SetGalaxyModal ignores requests during that time.
	/// </summary>
	private bool isGalaxyModal;
	private bool isGalaxyModalOpen;
	private bool isGalaxyClear;
	private bool isGalaxyExtraRelease;
	private bool isGalaxyExtraClear;
	private bool isGalaxyExtraNext;


	/// <summary>
	/// Shows the galaxy dialogs in a fixed order: own clear, extra release, extra clear, then next
	/// challenge. An extra clear always sets isGalaxyExtraNext, so the next-challenge dialog
	/// follows it.
	/// </summary>
	System.Collections.IEnumerator OpenGalaxyModalView () {
		isGalaxyModalOpen = true;

		if ( isGalaxyClear ) {
			// 自分クリアダイアログ
			GameObject dialog = DialogController.Open (panelMain, "EventUfo/GalaxyMenuRewardSelfClear", false );
			GalaxyMenuRewardSelfClear script = dialog.transform.FindChild (DialogBase.childName).GetComponent<GalaxyMenuRewardSelfClear> ();

			// Refreshes the galaxy data while the clear dialog is open, and refreshes the in-box
			// too when there was a clear.
			yield return StartCoroutine ("OpenGalaxyModalUpdate");

			while (!script.isDialogFinished) {
				yield return null;
			}
			isGalaxyClear = false;
			// The stored clear numbers are removed once the dialog is done, so
			// SetGalaxyAchieveSelfCleared records a new baseline next time.
			GameData.userData.additionalStore.Remove("galaxyClearedAchieveNo");
			GameData.userData.additionalStore.Remove("galaxyClearedAchieveNoFirst");
		}

		if ( isGalaxyExtraRelease ) {
			// 亜種解放
			GamePlayerPrefs.Delete (GamePlayerPrefs.GalaxyExtraRelease);
			GameObject dialog = DialogController.Open (panelMain, "EventUfo/UfoExtraRelease");
			GalaxyExtraRelease script = dialog.transform.FindChild (DialogBase.childName).GetComponent<GalaxyExtraRelease> ();
			script.parentObj = panelMain;
			script.galaxyData = galaxyData;

			while (!script.isDialogFinished) {
				yield return null;
			}

			// 解放後にクリア
			if (!isGalaxyExtraClear) {
				yield return StartCoroutine ("GalaxyExtraClear");
			}

			isGalaxyExtraRelease = false;
		}

		if( isGalaxyExtraClear ) {
			// 自分クリアダイアログ
			GamePlayerPrefs.Delete (GamePlayerPrefs.GalaxyExtraClear);

			GameObject dialog = DialogController.Open (panelMain, "EventUfo/GalaxyMenuExtraSelfClear", false );
			GalaxyMenuExtraSelfClear script = dialog.transform.FindChild (DialogBase.childName).GetComponent<GalaxyMenuExtraSelfClear> ();

			yield return StartCoroutine ("OpenGalaxyModalUpdate");

			while (!script.isDialogFinished) {
				yield return null;
			}
			isGalaxyExtraClear = false;
			GameData.userData.additionalStore.Remove("galaxyExtraClearedCount");
			GameData.userData.additionalStore.Remove("galaxyExtraClearedCountFirst");

			isGalaxyExtraNext = true;
		}

		if (isGalaxyExtraNext) {
			// 次回挑戦選択ダイアログ
			GameObject dialog = DialogController.Open (panelMain, "EventUfo/UfoExtraNext", false );
			GalaxyMenuExtraSelfNext script = dialog.transform.FindChild (DialogBase.childName).GetComponent<GalaxyMenuExtraSelfNext> ();
			script.Show(galaxyData.extraClearCountSelf);

			while (!script.isDialogFinished) {
				yield return null;
			}
			isGalaxyExtraNext = false;
		}

		isGalaxyModal = false;
		isGalaxyModalOpen = false;
	}

	System.Collections.IEnumerator OpenGalaxyModalUpdate() {
		// 次に挑戦アップデート
		yield return StartCoroutine ("UpdateGalaxy");

		if (isGalaxyClear || isGalaxyExtraClear) {
			// アイテムボックスの更新
			StartCoroutine ("SetInBoxData");
		}
	}

	/// <summary>
	/// Ignores the request while the galaxy dialog sequence is already running.
	/// </summary>
	void SetGalaxyModal() {
		if (isGalaxyModalOpen) {
			return;
		}
		isGalaxyModal = true;
	}

	/// <summary>
	/// Does nothing until galaxy data exists. It acts only during the event or its aggregate
	/// period, and it routes to the extra or the normal handler depending on the extra state.
	/// </summary>
	public void SetGalaxyCleared (Dictionary<string, object> data__) {
		if (galaxyData == null) {
			return;
		}

		if (galaxyData.IsEventOpen () || galaxyData.IsAggregate ()) {
			if (galaxyData.isExtraSelf || isGalaxyExtraRelease) {
				// 亜種自分
				SetGalaxyExtraSelfCleared (data__);
			} else {
				// 通常自分
				SetGalaxyAchieveSelfCleared (data__);
			}
		}
	}

	/// <summary>
	/// Flags a clear only when cleared_achieve_no is higher than cleared_achieve_no_first. The
	/// first value is stored only once, so a second report keeps the original baseline. For
	/// example, first 2 and cleared 4 store 4 and keep 2.
	/// </summary>
	private void SetGalaxyAchieveSelfCleared (Dictionary<string, object> data__) {
		// 通常
		int clearedAchieveNo = data__.ContainsKey("cleared_achieve_no") ? data__["cleared_achieve_no"].ToInt() : 0;
		int clearedAchieveNoFirst = data__.ContainsKey("cleared_achieve_no_first") ? data__["cleared_achieve_no_first"].ToInt() : 0;
		if (clearedAchieveNo > clearedAchieveNoFirst) {
			GameData.userData.additionalStore["galaxyClearedAchieveNo"] = clearedAchieveNo;
			if (!GameData.userData.additionalStore.ContainsKey("galaxyClearedAchieveNoFirst")) {
				GameData.userData.additionalStore["galaxyClearedAchieveNoFirst"] = clearedAchieveNoFirst;
			}
			isGalaxyClear = true;
		}

		// An extra release is also saved in player prefs. UpdateGalaxy reads that entry back after
		// a restart.
		int isGalaxyExtraRelease__ = data__.ContainsKey ("galaxy_extra_release") ? data__ ["galaxy_extra_release"].ToInt () : 0;
		if (isGalaxyExtraRelease__ > 0) {
			isGalaxyExtraRelease = true;
			// 解放してる間に死んでいってしまうので保存しておく
			GamePlayerPrefs.Save (GamePlayerPrefs.GalaxyExtraRelease, "1");
		}

		SetGalaxyModal ();
	}

	/// <summary>
	/// Same baseline rule as the normal clear, applied to the extra cleared count.
	/// </summary>
	private void SetGalaxyExtraSelfCleared(Dictionary<string, object> data__) {
		var galaxy_extra_cleared_count = data__.ContainsKey ("galaxy_extra_cleared_count") ? data__ ["galaxy_extra_cleared_count"].ToInt () : 0;
		var galaxy_extra_cleared_count_first = data__.ContainsKey ("galaxy_extra_cleared_count_first") ? data__ ["galaxy_extra_cleared_count_first"].ToInt () : 0;
		if( galaxy_extra_cleared_count > galaxy_extra_cleared_count_first){
			GameData.userData.additionalStore ["galaxyExtraClearedCount"] = galaxy_extra_cleared_count;
			if (!GameData.userData.additionalStore.ContainsKey("galaxyExtraClearedCountFirst")) {
				GameData.userData.additionalStore["galaxyExtraClearedCountFirst"] = galaxy_extra_cleared_count_first;
			}
			isGalaxyExtraClear = true;
			// Saves the stored first count to prefs, which may be an earlier baseline, so
			// UpdateGalaxy can restore both numbers after a restart.
			GamePlayerPrefs.Save (GamePlayerPrefs.GalaxyExtraClear, GameData.userData.additionalStore["galaxyExtraClearedCountFirst"].ToString ());
		}

		SetGalaxyModal ();
	}

	/// <summary>
	/// Fetches the galaxy state. Four master lists must be loaded. If any is missing, an error
	/// dialog reporting RequestParamIllegal opens and the coroutine stops before sending. A request
	/// error goes to Title. The data then sets the extra state flags, the tab callbacks and the
	/// start button.
	/// </summary>
	private IEnumerator UpdateGalaxy () {
		buttonEnable = false;

		RequestController req = RequestController.Create (Api.RequestApi.GalaxyData);
		req.errorDialogParent = panelMain;

		if ( GameData.masterData.GetList ("galaxy_achieve_all") == null ||
		    GameData.masterData.GetList ("galaxy_achieve_self") == null ||
		    GameData.masterData.GetList ("galaxy_achieve_rewards_all") == null ||
		    GameData.masterData.GetList ("galaxy_achieve_rewards_self") == null
		) {
			req.errorType = RequestError.Type.ApiFailed;
			req.errorCode = ((int)Api.FailedCode.RequestParamIllegal).ToString ();
			req.OpenErrorDailog ();
			yield break;
		}

		yield return StartCoroutine (req.SendRequest ());
		if (req.error) {
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}

		Dictionary<string, object> apiResult = req.apiResult;
		galaxyData = new GalaxyData (apiResult);

		yield return null;


		// RELEASE flags the extra release and saves it. NEXT records the extra clear and asks for
		// the next-challenge dialog. Other states change nothing here.
		switch (galaxyData.extraStatusSelf) {
		case GalaxyData.ExtraStatus.RELEASE:
			isGalaxyExtraRelease = true;
			SetGalaxyModal ();
			GamePlayerPrefs.Save (GamePlayerPrefs.GalaxyExtraRelease, "1");
			break;
		case GalaxyData.ExtraStatus.NEXT:
			SetGalaxyExtraSelfCleared (apiResult);

			// 次回の設定ダイアログ
			isGalaxyExtraNext = true;
			SetGalaxyModal ();
			break;
		}
		yield return null;

		GalaxyTabUfoEvent ufoEve = panelLeft.transform.FindChild ("ViewUfo").GetComponent<GalaxyTabUfoEvent>();
		// Galaxyボタン処理
		if (!isGalaxy) {
			ufoEve.IsClickEnable = IsMenuButtonClick;
			ufoEve.EventDisableFunc = () => {
				GameObject ViewUfoPtPlus = viewCharacter.transform.FindChild ("UfoPtPlus").gameObject;
				ViewUfoPtPlus.SetActive (false);
			};
			IsGalaxyButtonClick = ufoEve.IsGalaxyButtonClick;
		}

		// ボタン、ラベルなどの初期化を行う
		ufoEve.RefreshGalaxy (galaxyData);
		yield return null;

		apiResult.Clear ();
		yield return null;

		if (galaxyData.IsEventEnable ()) {
			isGalaxy = true;
			SetGalaxy ();

			// When the event is enabled, release and clear states saved in prefs are restored
			// after a restart. GamePlayerPrefs.Get returns the saved first count.
			if (!isGalaxyExtraRelease && GamePlayerPrefs.KeyExists (GamePlayerPrefs.GalaxyExtraRelease)) {
				isGalaxyExtraRelease = true;
				SetGalaxyModal ();
			}

			if (!isGalaxyExtraClear && GamePlayerPrefs.KeyExists (GamePlayerPrefs.GalaxyExtraClear)) {
				GameData.userData.additionalStore ["galaxyExtraClearedCount"] = galaxyData.extraClearCountSelf;
				GameData.userData.additionalStore ["galaxyExtraClearedCountFirst"] = GamePlayerPrefs.Get (GamePlayerPrefs.GalaxyExtraClear);
				isGalaxyExtraClear = true;
				SetGalaxyModal ();
			}

			// Selects the Galaxy tab as the start tab. MarathonStartChecker runs later in
			// LoginCheck and can replace it.
			LeftViewStartTab (ViewType.Galaxy);
		} else {
			isGalaxy = false;
		}

		buttonEnable = true;
	}

	/// <summary>
	/// Start tab kinds. startTab defaults to Normal, and LeftViewStart maps Normal to the ranking
	/// view.
	/// </summary>
	private enum ViewType {
		Normal = 0, // フレンド管理用
		Galaxy,		// Galaxyイベント用
		Marathon,	// マラソンイベント用
	}

	/// <summary>
	/// During the open period the start button is swapped for the galaxy one, whose click goes
	/// through OnClickToStartGalaxy.
	/// </summary>
	private void SetGalaxy () {
		// ソロ出走ボタンを変更
		GameObject objButtonStart = panelRight.transform.FindChild ("ButtonStart").gameObject;
		GameObject ufoStart = panelRight.transform.FindChild ("ButtonUfoStart").gameObject;

		if (galaxyData.IsEventOpen ()) {
			objButtonStart.SetActive (false);
			ufoStart.SetActive (true);

			GameObject objStart = ufoStart.transform.FindChild ("Start/Background").gameObject;
			UIEventListener.Get (objStart).onClick = OnClickToStartGalaxy;
		} else {
			ufoStart.SetActive (false);
			objButtonStart.SetActive (true);
		}
	}

	/// <summary>
	/// Requests the extra clear result and passes it to SetGalaxyExtraSelfCleared. A request error
	/// goes to Title.
	/// </summary>
	private IEnumerator GalaxyExtraClear () {
		buttonEnable = false;

		RequestController req = RequestController.Create (Api.RequestApi.GalaxyExtraClear);
		req.errorDialogParent = panelMain;

		yield return StartCoroutine (req.SendRequest ());
		if (req.error) {
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}

		SetGalaxyExtraSelfCleared(req.apiResult);

		yield return null;
		buttonEnable = true;
	}
	#endregion

	#region Session & Game
	/// <summary>
	/// Protocol with the TransitionManager: a request is published with a name, the reply arrives
	/// as a bool on "Topic.TransitionManager.Result." followed by that name, and Enable is
	/// published after a refusal or a failure.
	/// </summary>
	private void PubTransitionEnable () {
		this.Publish ("Topic.TransitionManager.Enable");
	}
	private void PubLoadLevelGame () {
		this.Publish<string> ("Topic.TransitionManager.Request", "LoadLevelGame");
	}
	private void PubLoadLevelSession () {
		this.Publish<string> ("Topic.TransitionManager.Request", "LoadLevelSession");
	}

	private void SetMenuSubscribe () {
		// Each result topic starts the matching coroutine with the bool it carries.
		this.SubscribeAndStartCoroutine<bool> ("Topic.TransitionManager.Result" + ".LoadLevelGame", MoveToGame);
		this.SubscribeAndStartCoroutine<bool> ("Topic.TransitionManager.Result" + ".LoadLevelSession", MoveToSession);
	}
	#endregion

	#region Left Tabs
	/// <summary>
	/// selectedTabType starts as Friend, the first value. LeftViewStart always selects another tab
	/// first, so the first Friend click afterwards gets through IsTabsChenge.
	/// </summary>
	private enum TabsType {
		Friend,
		Ranking,
		Galaxy,
		Marathon,
	}

	private bool isInitializeLeftTabs;
	private GameObject objTabsNormal;		// 通常表示用、左上付近の方
	private GameObject objTabsGalaxy;		// Galaxy表示用、左上付近の方
	private GameObject objTabsMarathon;		// マラソン表示用、左上付近の方

	private GameObject objViewFriend;		// メイン、フレンド用
	private GameObject objViewGalaxy;		// メイン、Galaxy用
	private GameObject objViewMarathon;		// メイン、マラソン用

	private GameObject objFriend;
	private GameObject objFriendSendAll;
	private GameObject objRanking;
	private GameObject objInputSearch;
	private GameObject objButtonSearch;
	private GameObject objTentionPanel;

	private TabsType selectedTabType;


	/// <summary>
	/// Caches the left-panel views and tab buttons, sets the localised labels and wires every tab
	/// strip's buttons to the shared handlers. It then marks the tabs as initialised, which every
	/// tab handler checks.
	/// </summary>
	private void InitializeLeftTabs () {
		// フレンド用
		objViewFriend = panelLeft.transform.FindChild ("ViewFriend").gameObject;
		objViewGalaxy = panelLeft.transform.FindChild ("ViewUfo").gameObject;
		objViewMarathon = panelLeft.transform.FindChild ("ViewMarathon").gameObject;

		objFriend = objViewFriend.transform.FindChild("Friend").gameObject;
		objFriendSendAll = objViewFriend.transform.FindChild("Friend/ButtonSendAll").gameObject;
		objRanking = objViewFriend.transform.FindChild("Ranking").gameObject;
		objInputSearch = objViewFriend.transform.FindChild("InputSearch").gameObject;
		objButtonSearch = objViewFriend.transform.FindChild("ButtonSearch").gameObject;
		objTentionPanel = objViewFriend.transform.FindChild("TentionPanel").gameObject;

		objTabsNormal = panelLeft.transform.FindChild ("TabsNormal").gameObject;
		objTabsGalaxy = panelLeft.transform.FindChild ("TabsGalaxy").gameObject;
		objTabsMarathon = panelLeft.transform.FindChild ("TabsMarathon").gameObject;

		// 言語で内容が変わる場所
		UILabel labelSearch = objInputSearch.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel labelMainRanking = objRanking.transform.FindChild ("WeekdayBonus/Title1").GetComponent<UILabel> ();
		labelSearch.text = L10n.Get("名前かプレイヤーIDで検索");
		labelMainRanking.text = L10n.Get("ランキングきゅうけいちゅう");

		UIEventListener.Get (objFriendSendAll).onClick = OnClickPresentSendFriendAll;
		UIEventListener.Get (objTabsNormal.transform.FindChild("ButtonTabFriend").gameObject).onClick = OnClickFriend;
		UIEventListener.Get (objTabsNormal.transform.FindChild("ButtonTabRanking").gameObject).onClick = OnClickRanking;
		UIEventListener.Get (objTabsGalaxy.transform.FindChild("ButtonTabFriend").gameObject).onClick = OnClickFriend;
		UIEventListener.Get (objTabsGalaxy.transform.FindChild("ButtonTabRanking").gameObject).onClick = OnClickRanking;
		UIEventListener.Get (objTabsGalaxy.transform.FindChild("ButtonTabUfo").gameObject).onClick = OnClickGalaxy;
		UIEventListener.Get (objTabsMarathon.transform.FindChild("ButtonTabFriend").gameObject).onClick = OnClickFriend;
		UIEventListener.Get (objTabsMarathon.transform.FindChild("ButtonTabRanking").gameObject).onClick = OnClickRanking;
		UIEventListener.Get (objTabsMarathon.transform.FindChild("ButtonTabMarathon").gameObject).onClick = OnClickMarathon;

		SetSubscribeLeftTabs ();

		isInitializeLeftTabs = true;
	}

	private ViewType startTab;
	/// <summary>
	/// Only records the tab. LeftViewStart applies it later, during PreUpdate.
	/// </summary>
	private void LeftViewStartTab (ViewType viewType) {
		startTab = viewType;
	}
	/// <summary>
	/// Opens the start tab chosen during login. Anything other than Galaxy or Marathon opens the
	/// ranking tab.
	/// </summary>
	private void LeftViewStart () {
		switch (startTab) {
		case ViewType.Galaxy:
			OnClickGalaxy (gameObject);
			break;
		case ViewType.Marathon:
			OnClickMarathon (gameObject);
			break;
		default:
			// ランキング管理
			OnClickRanking (gameObject);
			break;
		}
	}

	/// <summary>
	/// The tab strip follows startTab, the event running, and not the tab that was clicked.
	/// </summary>
	private void SetLeftViewTabs() {
		objTabsNormal.SetActive (false);
		objTabsGalaxy.SetActive (false);
		objTabsMarathon.SetActive (false);

		switch (startTab) {
		case ViewType.Galaxy:
			objTabsGalaxy.SetActive (true);
			break;
		case ViewType.Marathon:
			objTabsMarathon.SetActive (true);
			break;
		default:
			objTabsNormal.SetActive (true);
			break;
		}
	}

	void SetLeftViewMain (ViewType viewType) {
		objViewFriend.SetActive (false);
		objViewGalaxy.SetActive (false);
		objViewMarathon.SetActive (false);

		switch (viewType) {
		case ViewType.Galaxy:
			objViewGalaxy.SetActive (true);
			break;
		case ViewType.Marathon:
			objViewMarathon.SetActive (true);
			break;
		default:
			objViewFriend.SetActive (true);
			break;
		}
	}
	/// <summary>
	/// A true argument hides search and the gauge panel. Otherwise, with a bargain the gauge panel
	/// replaces the search box; without one the search controls are shown and the gauge panel is
	/// left as it is.
	/// </summary>
	void SetLeftViewBottom (bool isDisabledAll) {
		if (isDisabledAll) {
			objInputSearch.SetActive (false);
			objButtonSearch.SetActive (false);
			objTentionPanel.SetActive (false);
			return;
		}

		if (isBargain) {
			// 親密度ゲージ表示　フレンド検索表示切替
			objInputSearch.SetActive (false);
			objButtonSearch.SetActive (false);
			objTentionPanel.SetActive (true);
		} else {
			objInputSearch.SetActive (true);
			objButtonSearch.SetActive (true);
		}
	}
	/// <summary>
	/// Shows the friend count against the maximum. For example, 12 friends with a maximum of 30
	/// shows "12/30人".
	/// </summary>
	private void SetFriendCount () {
		if (!isInitializeLeftTabs) {
			return;
		}

		int frMax = GameData.userData.GetFriendMax ();
		int frCo = GameData.userData.GetFriendList (Api.Key.Friend).Count;
		UILabel labelFriendCount = objViewFriend.transform.FindChild("Friend/FriendCount").GetComponent<UILabel>();
		labelFriendCount.text = L10n.Format ("{0}/{1}人", frCo, frMax);
	}

	/// <summary>
	/// Optionally resets the friend list, updates the count and the send-all button, then reloads
	/// whichever list is active in the hierarchy.
	/// </summary>
	public void FriendInfoReload (bool isReset = true) {
		if (!isInitializeLeftTabs) {
			return;
		}

		// フレンド情報
		FriendInfo fInfo = objViewFriend.transform.FindChild("Friend/FriendList").GetComponent<FriendInfo>();
		if (isReset && fInfo != null) {
			fInfo.Reset ();
		}

		SetFriendCount ();
		SendBagAllReload ();

		if (objFriend.activeInHierarchy && fInfo != null) {
			fInfo.Reload ();
		}

		if (objRanking.activeInHierarchy && objRanking.GetComponent<RankingInfo> () != null) {
			RankingInfo rInfo = objRanking.GetComponent<RankingInfo>();
			if (rInfo != null) {
				rInfo.Reload ();
			}
		}
	}

	/// <summary>
	/// The send-all button is enabled, with its normal background, when at least one friend passes
	/// isSendOepnEnable. Otherwise it shows the off background.
	/// </summary>
	private void SendBagAllReload () {
		bool isEnable = false;

		GameObject bgObj = objFriendSendAll.transform.FindChild ("Background").gameObject;
		GameObject bgOffObj = objFriendSendAll.transform.FindChild ("BackgroundOff").gameObject;

		var gameFriend = GameData.userData.GetFriendList(Api.Key.Friend);
		foreach(var v in gameFriend) {
			Friend friend = (Friend)Util.ConvertDictionaryObjectToString(v);
			if (!friend.isSendOepnEnable ()) {
				continue;
			}

			isEnable = true;
			break;
		}

		// もし、送ゲーが0件だったら消す
		if (isEnable) {
			bgObj.SetActive (true);
			bgOffObj.SetActive (false);
		} else {
			bgObj.SetActive (false);
			bgOffObj.SetActive (true);
		}
		objFriendSendAll.GetComponent<UIButton> ().enabled = isEnable;
	}

	// idが同じだとゲームオブジェクトの参照が同じだからか、押せてしまうので。
	private bool IsTabsChenge (TabsType tabType) {
		if (this.selectedTabType == tabType) {
			return false;
		}

		this.selectedTabType = tabType;
		return true;
	}

	/// <summary>
	/// Uses ClickButton(false) so the tab also works from LeftViewStart, before dialogStateEnd is
	/// set. The voice plays only after PreUpdate, so the first automatic selection is silent.
	/// </summary>
	public void OnClickFriend (GameObject go) {
		if (!this.isInitializeLeftTabs) {
			return;
		}

		if (!ClickButton (false)) {
			return;
		}

		if (!IsTabsChenge (TabsType.Friend )) {
			return;
		}

		if (isPreUpdate) {
			AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Friend);
		}

		objViewFriend.GetComponent<UISprite> ().spriteName = "mod_11";
		objRanking.SetActive (false);
		objFriend.SetActive (true);

		SetLeftViewTabs ();
		SetLeftViewMain (ViewType.Normal);
		SetLeftViewBottom (false);
		FriendInfoReload (false);
	}

	/// <summary>
	/// Same gating as OnClickFriend, then the ranking list is shown and reloaded.
	/// </summary>
	public void OnClickRanking (GameObject go) {
		if (!this.isInitializeLeftTabs) {
			return;
		}

		if (!ClickButton (false)) {
			return;
		}

		if (!IsTabsChenge (TabsType.Ranking )) {
			return;
		}

		if (isPreUpdate) {
			AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Ranking);
		}

		objViewFriend.GetComponent<UISprite> ().spriteName = "mod_10";
		objFriend.SetActive (false);
		objRanking.SetActive (true);

		SetLeftViewTabs ();
		SetLeftViewMain (ViewType.Normal);
		SetLeftViewBottom (false);

		RankingInfo rInfo = objRanking.GetComponent<RankingInfo>();
		if (rInfo != null) {
			rInfo.Reload ();
		}
	}

	/// <summary>
	/// Galaxy and marathon tabs hide all bottom controls.
	/// </summary>
	public void OnClickGalaxy (GameObject go) {
		if (!this.isInitializeLeftTabs) {
			return;
		}

		if (!ClickButton (false)) {
			return;
		}

		if (!IsTabsChenge (TabsType.Galaxy )) {
			return;
		}

		if (isPreUpdate) {
			AudioUtil.PlaySingleVoice(AudioUtil.Words.SayUfo);
		}

		SetLeftViewTabs ();
		SetLeftViewMain (ViewType.Galaxy);
		SetLeftViewBottom (true);
	}

	public void OnClickMarathon (GameObject go) {
		if (!this.isInitializeLeftTabs) {
			return;
		}

		if (!ClickButton (false)) {
			return;
		}

		if (!IsTabsChenge (TabsType.Marathon )) {
			return;
		}

		if (isPreUpdate) {
			AudioUtil.PlaySingleVoice(AudioUtil.Words.SayEvent);
		}

		SetLeftViewTabs ();
		SetLeftViewMain (ViewType.Marathon);
		SetLeftViewBottom (true);
	}

	/// <summary>
	/// Publishes a BagSendAll request. The result topic runs PresentSendFriendAll.
	/// </summary>
	public void OnClickPresentSendFriendAll(GameObject go) {
		if (!ClickButton()) {
			return;
		}

		if (!objFriendSendAll.GetComponent<UIButton> ().enabled) {
			return;
		}

		this.Publish<string> ("Topic.TransitionManager.Request", "BagSendAll");
	}

	public void OnClickRename () {
		if (!ClickButton()) {
			return;
		}
		DialogController.Open (panelMain, "Rename");
	}

	/// <summary>
	/// A trimmed input that parses as an integer opens the player detail search by id. Any other
	/// text opens a name search. For example, "12345" searches by id and "abc" searches by name.
	/// </summary>
	public void OnSubmitFriendSearch () {
		var inputObj = objInputSearch.GetComponent<UIInput> ().value;
		var trimValue = Util.Trim (inputObj);
		int searchValue;
		bool isInt = int.TryParse (trimValue, out searchValue);

		if (isInt) {
			GameObject dialog = DialogController.Open (panelMain, "FriendList/FriendInfoDetail");
			FriendInfoDetail info_d = dialog.transform.FindChild (DialogBase.childName).GetComponent<FriendInfoDetail>();

			info_d.playerId = searchValue;
			info_d.Search ();
		} else {
			GameObject dialog = DialogController.Open (panelMain, "FriendList/FriendSearchResult");
			FriendSearchResult info_r = dialog.transform.FindChild (DialogBase.childName).GetComponent<FriendSearchResult>();

			info_r.inputValue = trimValue;
			info_r.Search();
		}
	}

	/// <summary>
	/// A false result stops at once. After the automatic error dialogs are turned off, a failure
	/// opens the error dialog directly, unlocks input and re-enables the TransitionManager. Success
	/// updates the friend info and the bargain status, then reloads the friend view without
	/// resetting it.
	/// </summary>
	private System.Collections.IEnumerator PresentSendFriendAll (bool flg) {
		if (!flg) {
			yield break;
		}

		AudioUtil.RandomPlayVoice (AudioUtil.Words.SendBag2);

		this.buttonEnable = false;

		Api.RequestApi api_type = Api.RequestApi.PresentSendFriendAll;
		Dictionary<string, string> apiParam = new Dictionary<string, string>();
		apiParam.Add ("id", "1001");
		apiParam.Add ("num", "1");

		// フレンド用
		RequestController request = RequestController.Create(api_type, apiParam);
		request.errorDialogParent = panelMain;
		request.openErrorDialogHttp = false;
		request.openErrorDialogApi = false;

		yield return StartCoroutine(request.SendRequest());
		if( request.error ) {
			request.OpenErrorDailog ();
			this.buttonEnable = true;
			TransitionEnable();
			yield break;
		}

		// 結果を処理する
		Dictionary<string, object> result = request.apiResult;
		GameData.userData.SetFriendInfo (result ["friend"] as Dictionary<string, object>);
		// ここから　テキポン通知
		BargainStatus.UpdateBargainStatusFromApiResult (result);
		// ここまで　テキポン通知
		result.Clear();

		this.buttonEnable = true;
		FriendInfoReload (false);

		TransitionEnable();
		yield return null;
	}
	private void TransitionEnable () {
		this.Publish ("Topic.TransitionManager.Enable");
	}

	private void SetSubscribeLeftTabs () {
		this.Subscribe (TopicSendBagAllReload, SendBagAllReload);

		this.SubscribeAndStartCoroutine<bool> ("Topic.TransitionManager.Result" + ".BagSendAll", PresentSendFriendAll);
	}
	#endregion

	#region Marathon
	private bool isEnableMarathon;
	private MarathonData marathonData;

	/// <summary>
	/// Does nothing unless "marathon_data" exists and the event is enabled. In that case the data
	/// is published for other users of the topic, the marathon menu prefab is added under
	/// ViewMarathon and Marathon becomes the start tab.
	/// </summary>
	private void MarathonStartChecker (Dictionary<string, object> apiParam) {
		if (!apiParam.ContainsKey ("marathon_data")) {
			return;
		}

		marathonData = new MarathonData ((Dictionary<string, object>)apiParam["marathon_data"]);
		isEnableMarathon = marathonData.IsEventEnable ();

		if (!isEnableMarathon) {
			return;
		}

		// 全体的にマラソンを利用する場所で使いまわせるようにセットしておく
		this.Publish<string, MarathonData> ("Topic.Temp.Set", "MenuMarathon", marathonData);

		GameObject viewMarathon = panelLeft.transform.FindChild ("ViewMarathon").gameObject;
		GameObject marathonMenu = GameObject.Instantiate (Resources.Load ("Prefab/NGUI/MenuMarathon")) as GameObject;
		marathonMenu.transform.SetParent (viewMarathon.transform, false);

		LeftViewStartTab (ViewType.Marathon);

		// While the event is alive, the marathon marker on the start button is shown.
		if (marathonData.IsEventAlive ()) {
			GameObject objMarathonGo = panelRight.transform.FindChild ("ButtonStart/SpriteMarathonGo").gameObject;
			objMarathonGo.SetActive (true);
		}
	}
	#endregion

	#region Top Dialog
	/// <summary>
	/// These fields are filled by SetOpeningDailog and read by the Show coroutines in OpeningModal,
	/// which reset most of them after their dialog closes.
	/// </summary>
	private int comebackRewardId;

	private bool isNoticeVoice;
	private bool isNewcomerBonus;
	private int newcomerBonusTime;
	private List<object> newcomerBonusItems = new List<object> ();
	private DateTime newcomerBonusLimit;

	private bool isBattleBonus;
	private int battleBonusCount = 0;
	private int battleBonusNext = 0;
	private int battleBonusGoldNum = 0;
	private int battleBonusMedalNum = 0;
	private int battleBunusItemId;
	private int battleBunuskind;
	private int battleBunusItemNum;

	private string loginBonusDateTime = string.Empty;
	private int loginBonusNumber;

	private int userLeague = 1;
	private bool isRankingResult;

	private bool isMutated;
	private List<object> mutatedPrize = new List<object>();

	/// <summary>
	/// Turns the opening part of the login response into pending dialog state. Nothing is shown
	/// here; OpeningModal displays everything later.
	/// </summary>
	private void SetOpeningDailog (Dictionary<string, object> apiResult) {
		// カムバック
		if (apiResult.ContainsKey("comeback_reward")) {
			Dictionary<string, object> comebackReward = apiResult ["comeback_reward"] as Dictionary<string, object>;
			comebackRewardId = comebackReward ["id"].ToInt();
		}

		// おしらせ
		if (apiResult.ContainsKey("notice_id")) {
			Dictionary<string, object> noticeIDMain = apiResult ["notice_id"] as Dictionary<string, object>;

			// お知らせデータがある場合
			if (noticeIDMain != null && noticeIDMain.Count > 0) {
				// お知らせデータループ （お知らせは通常１件なので、ループは１度だけ動く。優先順位は API 側に調整を入れる）
				foreach (KeyValuePair<string, object> kvpIDMain in noticeIDMain) {
					Dictionary<string,object> noticeIDRun = (Dictionary<string,object>)kvpIDMain.Value;
					int noticeID = noticeIDRun["id"].ToInt();

					if (noticeID>0) {
						// 失敗した場合は、何もしない
						queueInfoCutin.Enqueue(noticeID);
					}
					// 配列がなくなるまでループ
				}
			}
		}

		if (apiResult.ContainsKey("notice_extra_id")) {
			Dictionary<string, object> noticeIDMain = apiResult ["notice_extra_id"] as Dictionary<string, object>;

			// お知らせデータがある場合
			if (noticeIDMain != null && noticeIDMain.Count > 0) {
				// お知らせデータループ （お知らせは通常１件なので、ループは１度だけ動く。優先順位は API 側に調整を入れる）
				foreach (KeyValuePair<string, object> kvpIDMain in noticeIDMain) {
					Dictionary<string,object> noticeIDRun = (Dictionary<string,object>)kvpIDMain.Value;
					int noticeID = noticeIDRun["id"].ToInt();

					if (noticeID>0) {
						// 失敗した場合は、何もしない
						this.queueInfoCutinExtra.Enqueue(noticeID);
					}
					// 配列がなくなるまでループ
				}
			}
		}

		// ニュービー報酬
		if (apiResult.ContainsKey("newcomer_reward")) {
			this.isNewcomerBonus = true;
			var record = apiResult ["newcomer_reward"] as Dictionary<string, object>;
			this.newcomerBonusTime = record["nth_time"].ToInt();
			this.newcomerBonusItems = record["item"] as List<object>;
			// The limit string is parsed with DateTime.Parse, so it must be in a format that
			// method accepts.
			this.newcomerBonusLimit = DateTime.Parse(record["limit"].ToString());
		}

		// 報酬　ここから
		if (apiResult.ContainsKey("battle_bonus")) {
			isBattleBonus = true;
			Dictionary<string,object> battleBonus = apiResult ["battle_bonus"] as Dictionary<string, object>;
			this.battleBonusCount = battleBonus["battle_count"].ToInt();
			this.battleBonusNext = battleBonus["battle_next"].ToInt();
			this.battleBonusGoldNum = battleBonus["gold_num"].ToInt();
			this.battleBonusMedalNum = battleBonus["medal_num"].ToInt();
			// The item fields are optional and default to 0 when missing.
			this.battleBunusItemId = battleBonus.ContainsKey("item_id") ? battleBonus["item_id"].ToInt() : 0;
			this.battleBunuskind = battleBonus.ContainsKey("kind") ? battleBonus["kind"].ToInt() : 0;
			this.battleBunusItemNum = battleBonus.ContainsKey("item_num") ? battleBonus["item_num"].ToInt() : 0;
		}
		// 報酬　ここまで

		// ログインボーナス
		if (apiResult.ContainsKey("login_bonus")) {
			// Only the first login bonus record's number is used, and it is stamped with the
			// current time.
			var loginBonus = Util.ConvertListObjectToDictionary((List<object>)apiResult ["login_bonus"]);
			loginBonusNumber = loginBonus[0]["number"].ToInt();
			loginBonusDateTime = Util.DateTimeNow().ToString();
		}

		// ランキング
		if (apiResult.ContainsKey("user_league")) {
			this.userLeague = int.Parse (apiResult ["user_league"].ToString ());
			GameData.userData.Set (Api.Key.IsUserLeague, "true"); // level-up-mode ... あんちょこで、リーグチェック用　レベルアップ用　しといて
		} else {
			GameData.userData.Set (Api.Key.IsUserLeague, "false"); // level-up-mode ... あんちょこで、リーグチェック用　レベルアップ用　しといて
		}
		GameData.userData.additionalStore [Api.Key.UserLeague] = this.userLeague;
		GameData.userData.SetRankingInfo (apiResult);

		// A non-empty ranking result list marks the ranking result dialogs for display.
		if (GameData.userData.GetRankingList (Api.Key.RankingResult) != null && GameData.userData.GetRankingList(Api.Key.RankingResult).Count > 0) {
			this.isRankingResult = true;
		}

		// ミッションKindだから埋め込んであるデータコミで、modal開くのか否かを判断したいんだな
		if (apiResult.ContainsKey(Api.Key.MissionKind)) {
			this.missionInfo.Initialize(apiResult);
		} else {
			this.missionInfo.Initialize();
		}

		//変異
		if (apiResult.ContainsKey("mutated_open")) {
			this.isMutated = true;
			// A null prize value is stored as null instead of being cast.
			this.mutatedPrize = apiResult["mutated_prize"] != null ? (List<object>)apiResult["mutated_prize"] : null;
		}
	}

	/// <summary>
	/// おしらせなどのダイアログ表示を行う
	/// </summary>
	private System.Collections.IEnumerator OpeningModal () {
		// カムバック
		yield return StartCoroutine ("ShowComebackReward");

		// おしらせ
		yield return StartCoroutine ("ShowInfoCutin");

		// おしらせ
		yield return StartCoroutine ("ShowInfoCutinExtra");

		// ニュービー
		yield return StartCoroutine ("ShowNewcomerBonus");

		// 報酬
		yield return StartCoroutine ("ShowBattleBonus");

		// ログインボーナス
		yield return StartCoroutine ("ShowLoginBonus");

		// ランキング
		yield return StartCoroutine ("ShowRankingResult");

		// ランキング新管理データ
		yield return StartCoroutine("ShowRankingStart");

		// 次に挑戦
		yield return StartCoroutine("ShowNextMission");

		// 変異
		yield return StartCoroutine("ShowMutate");

		// Galaxy
		yield return StartCoroutine("OpeningModalGalaxy");

		// Runs once every opening dialog has closed, to restore the dialog depth order.
		DialogController.RefreshDepth();
	}

	private System.Collections.IEnumerator OpeningModalGalaxy() {
		if (this.isGalaxy && this.galaxyData != null) {
			// 苦労の証リワード
			yield return StartCoroutine ("ShowGalaxyAllCleared");

			// Galaxyリザルト
			yield return StartCoroutine ("ShowGalaxyResult");
		}
	}

	/// <summary>
	/// Shows the comeback reward and waits until it closes, then clears the id so it is not shown
	/// again.
	/// </summary>
	private System.Collections.IEnumerator ShowComebackReward() {
		if (comebackRewardId > 0) {
			GameObject dialog = DialogController.Open (panelMain, "ComebackReward", false);
			ComebackReward script = dialog.transform.FindChild (DialogBase.childName).GetComponent<ComebackReward> ();
			script.SetRewardId (comebackRewardId);

			AudioUtil.RandomPlayVoice(AudioUtil.Words.LoginBonus);

			while( !script.isDialogFinished) {
				yield return null;
			}
			comebackRewardId = 0;
		}
	}

	/// <summary>
	/// The notice voice plays at most once for this menu instance, even when both notice queues are
	/// shown.
	/// </summary>
	private void NoticeVoice() {
		if (!this.isNoticeVoice) {
			AudioUtil.RandomPlayVoice (AudioUtil.Words.InsertNotice);
			this.isNoticeVoice = true;
		}
	}

	/// <summary>
	/// Passes the whole queue to one dialog and clears it after the dialog finishes.
	/// </summary>
	private System.Collections.IEnumerator ShowInfoCutin() {
		if (queueInfoCutin.Count > 0) {
			GameObject dialog = DialogController.Open (panelMain, "Option/InfoCutin", false);
			InfoCutin script = dialog.transform.FindChild (DialogBase.childName).GetComponent<InfoCutin> ();
			script.ShowNotice(queueInfoCutin, InfoCutin.Type.Normal);
			NoticeVoice();
			while( !script.isDialogFinished) {
				yield return null;
			}
			this.queueInfoCutin.Clear();
		}
	}

	private System.Collections.IEnumerator ShowInfoCutinExtra() {
		if (queueInfoCutinExtra.Count > 0) {
			GameObject dialog = DialogController.Open (panelMain, "Option/InfoCutin", false);
			InfoCutin script = dialog.transform.FindChild (DialogBase.childName).GetComponent<InfoCutin> ();
			script.ShowNotice(queueInfoCutinExtra, InfoCutin.Type.Extra);
			NoticeVoice();
			while( !script.isDialogFinished) {
				yield return null;
			}
			this.queueInfoCutinExtra.Clear();
		}
	}

	private System.Collections.IEnumerator ShowNewcomerBonus () {
		if (this.isNewcomerBonus) {
			GameObject dialog = DialogController.Open (panelMain, "NewcomerBonus", false);
			NewcomerBonus script = dialog.transform.FindChild (DialogBase.childName).GetComponent<NewcomerBonus> ();
			script.Show (this.newcomerBonusTime, this.newcomerBonusItems, this.newcomerBonusLimit);
			while (!script.isDialogFinished) {
				yield return null;
			}
			this.isNewcomerBonus = false;
		}
	}

	private System.Collections.IEnumerator ShowBattleBonus() {
		if (this.isBattleBonus) {
			GameObject dialog = DialogController.Open (panelMain, "Session/BattleBonus", false);
			BattleBonus script = dialog.transform.FindChild (DialogBase.childName).GetComponent<BattleBonus>();
			script.SetBonusInfo (battleBonusCount, battleBonusNext,battleBonusGoldNum,battleBonusMedalNum,battleBunusItemId,battleBunuskind,battleBunusItemNum);
			while( !script.isDialogFinished) {
				yield return null;
			}
			this.isBattleBonus=false;
		}
	}

	/// <summary>
	/// The number and the time are written to PlayerPrefs, where the bonus dialog reads them. The
	/// fields are zeroed before the dialog opens, so a later OnClickBonus does nothing until a new
	/// login sets them again.
	/// </summary>
	private System.Collections.IEnumerator ShowLoginBonus() {
		if (loginBonusNumber > 0) {
			// ログインボーナスが参照されないようにして、ダイアログの表示の際に ApiData 内から参照するようにするために、変数にTempしておいた
			PlayerPrefs.SetInt ("LoginBonusNumber", loginBonusNumber);
			PlayerPrefs.SetString ("LoginBonusDateTime", loginBonusDateTime);

			loginBonusNumber = 0;
			loginBonusDateTime = string.Empty;

			AudioUtil.RandomPlayVoice (AudioUtil.Words.LoginBonus);

			GameObject dialog = DialogController.Open (panelMain, "Bonus", false);
			LoginBonus script = dialog.transform.FindChild(DialogBase.childName).GetComponent<LoginBonus>();
			while( !script.isDialogFinished) {
				yield return null;
			}
			loginBonusNumber = 0;
		}
	}

	/// <summary>
	/// Shows the result and then the result list. If the player's new league is higher than the
	/// league recorded in their result entry, the league change dialog follows. For example, old 2
	/// and new 3 shows a 2→3 change. Both leagues default to 1. The stored ranking result is
	/// removed in every case.
	/// </summary>
	private System.Collections.IEnumerator ShowRankingResult() {
		if (isRankingResult) {
			GameObject dialog1 = DialogController.Open (panelMain, "Ranking/RankingResult", false);
			RankingResult script1 = dialog1.transform.FindChild (DialogBase.childName).GetComponent<RankingResult> ();
			script1.Draw ();

			AudioUtil.RandomPlayVoice (AudioUtil.Words.RankingResult);

			while (!script1.isDialogFinished) {
				yield return null;
			}

			GameObject dialog2 = DialogController.Open (panelMain, "Ranking/RankingResultList", false);
			RankingResultList script2 = dialog2.transform.FindChild (DialogBase.childName).GetComponent<RankingResultList> ();
			script2.Draw ();

			AudioUtil.RandomPlayVoice (AudioUtil.Words.RankingResult);

			while (!script2.isDialogFinished) {
				yield return null;
			}

			var listRankingResult = GameData.userData.GetRankingList (Api.Key.RankingResult);
			var oldLeagueId = 1;
			var newLeagueId = 1;

			var oldRanking = listRankingResult.Find (d => d ["player_id"].ToString () == GameData.userData.GetString (Api.Key.PlayerID));
			if (oldRanking != null) {
				oldLeagueId = int.Parse (oldRanking ["league"].ToString ());
			}

			if (GameData.userData.additionalStore.ContainsKey (Api.Key.UserLeague)) {
				newLeagueId = int.Parse (GameData.userData.additionalStore [Api.Key.UserLeague].ToString ());
			}

			if (newLeagueId > oldLeagueId) {
				GameObject dialog3 = DialogController.Open (panelMain, "Ranking/RankingStart", false);
				RankingStart script3 = dialog3.transform.FindChild (DialogBase.childName).GetComponent<RankingStart> ();
				script3.oldLeagueId = oldLeagueId;
				script3.newLeagueId = newLeagueId;
				script3.Draw ();
				while (!script3.isDialogFinished) {
					yield return null;
				}
			}

			isRankingResult = false;
		}
		GameData.userData.additionalStore.Remove(Api.Key.RankingResult);
	}

	/// <summary>
	/// Shows the league start dialog with the same league on both sides whenever a ranking status
	/// is stored, then removes it.
	/// </summary>
	private System.Collections.IEnumerator ShowRankingStart() {
		if (GameData.userData.additionalStore.ContainsKey (Api.Key.RankingStatus)) {
			GameObject dialog = DialogController.Open (panelMain, "Ranking/RankingStart", false);
			RankingStart script = dialog.transform.FindChild (DialogBase.childName).GetComponent<RankingStart> ();
			script.oldLeagueId = userLeague;
			script.newLeagueId = userLeague;
			script.Draw ();
			while (!script.isDialogFinished) {
				yield return null;
			}
			GameData.userData.additionalStore.Remove(Api.Key.RankingStatus);
		}
	}

	/// <summary>
	/// The mission controller decides whether to show the notice and opens it, and this coroutine
	/// waits until it closes.
	/// </summary>
	private System.Collections.IEnumerator ShowNextMission() {
		// ポップアップ表示
		if (this.missionInfo.IsNextMissionModal()) {
			GameObject dialog = this.missionInfo.OpenMissionNotice(this.panelMain);
			DialogBase script = dialog.transform.FindChild(DialogBase.childName).GetComponent<DialogBase>();
			while( !script.isDialogFinished) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Shows the mutation result with the prize list from login and waits until it closes.
	/// </summary>
	private System.Collections.IEnumerator ShowMutate() {
		if (this.isMutated) {
			GameObject dialog = DialogController.Open (this.panelMain, "Mutate/infoMutate", false);
			InfoMutate script = dialog.transform.FindChild(DialogBase.childName).GetComponent<InfoMutate>();
			script.gachaResult = mutatedPrize;
			script.Draw();
			while (!script.isDialogFinished) {
				yield return null;
			}
		}
	}
		
	/// <summary>
	/// Both galaxy coroutines repeat the isGalaxy and data check, so they are safe to call without
	/// OpeningModalGalaxy's guard.
	/// </summary>
	private System.Collections.IEnumerator ShowGalaxyAllCleared() {
		if (!this.isGalaxy || this.galaxyData == null) {
			yield break;
		}

		if ( this.galaxyData.achieveAllClear ) {
			GameObject dialog = DialogController.Open (this.panelMain, "EventUfo/ResultUfoPointAll", false);
			GalaxyRewardAllClear script = dialog.transform.FindChild(DialogBase.childName).GetComponent<GalaxyRewardAllClear>();
			script.Show (this.galaxyData);
			while (!script.isDialogFinished) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Shows the galaxy result dialog only when the data reports a last event result.
	/// </summary>
	private System.Collections.IEnumerator ShowGalaxyResult() {
		if (!this.isGalaxy || this.galaxyData == null) {
			yield break;
		}

		if( this.galaxyData.eventLastResult ) {
			GameObject dialog = DialogController.Open (this.panelMain, "EventUfo/UfoResult", false);
			GalaxyResult script = dialog.transform.FindChild(DialogBase.childName).GetComponent<GalaxyResult>();
			script.Show (this.galaxyData);
			while (!script.isDialogFinished) {
				yield return null;
			}
		}
	}
	#endregion
}
