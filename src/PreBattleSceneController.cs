/*
 * Runs the pre-battle lobby of a multiplayer run. Start resets the player tags, creates fresh
 * three-mission data and binds the session callbacks. The server then fetches missions in
 * DecideMission and broadcasts them, while clients receive them through OnMissionReceive. Update
 * waits until mission settings exist, fills each mission row once with text, icon and up to three
 * recommended costumes, and afterwards lets the server show the start button once enough ready
 * packets have arrived. Ready packets reach OnMemberStatus, which counts them in readyMember and
 * relays them from the server. Costume and companion changes rebuild the local StatusInfo held in
 * PlayersManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;

public class PreBattleSceneController : MonoBehaviour {

	public GameObject supporter;
	public GameObject cosplay;

	public GameObject startButton;
	public GameObject waitStartLabel;
	bool startStandby;

	private GameObject panelMain;
	private SessionController session;
	/// <summary>
	/// 0 shows the costume panel and 1 the companion panel; Update applies it every frame and
	/// PushChangeButton picks the dialog by it.
	/// </summary>
	private int selectType;
	/// <summary>
	/// Set once the mission rows are built, so Update stops rebuilding them and switches to polling
	/// for the start button.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// These four arrays are indexed by slot - 1, so slot 1 uses element 0; ChangeTag switches Off
	/// against On and Ok for one slot.
	/// </summary>
	public GameObject[] challengePlayerYou;
	public GameObject[] challengePlayerOff;
	public GameObject[] challengePlayerOn;
	public GameObject[] challengePlayerOk;

	public GameObject[] missionList;

	/// <summary>
	/// Both lists are appended in btlMissionSetting order, so index i matches missionList[i] even
	/// for rows that are skipped.
	/// </summary>
	private List<int> missionTypeId = new List<int>();
	private List<int> missionThreshold = new List<int>();

	public GameObject panel;
	public GameObject[] changeButton;

	void Awake () {
		// GameDataを探す
		GameObject gameData = GameObject.Find("GameData");
		if (gameData == null) {
			// なければタイトルに戻る
			SceneLoader.LoadLevel("Title",false);
		}

		GameObject uiRoot = GameObject.Find("UI Root");
		UILabel recommendLabel = uiRoot.transform.FindChild("Camera/Challenges/Recommend/Label").GetComponent<UILabel>();
		UILabel roundStartLabel = uiRoot.transform.FindChild("Camera/Challenges/Label").GetComponent<UILabel>();
		recommendLabel.text = L10n.Get("タップでコスプレするゾ");
		roundStartLabel.text = L10n.Get("じゅんびがおわるまで\nまってね");

		uiRoot.transform.FindChild("Camera/Challenges/3P").gameObject.SetActive(false);
		uiRoot.transform.FindChild("Camera/Challenges/4P").gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start() {

		panelMain = GameObject.Find("PanelMain");

		// Every slot starts as Off, with no You, On or Ok marker shown.
		foreach (GameObject obj in challengePlayerYou) {
			obj.SetActive(false);
		}
		foreach (GameObject obj in challengePlayerOff) {
			obj.SetActive(true);
		}
		foreach (GameObject obj in challengePlayerOn) {
			obj.SetActive(false);
		}
		foreach (GameObject obj in challengePlayerOk) {
			obj.SetActive(false);
		}

		startButton.SetActive(false);
		waitStartLabel.SetActive(true);

		PlayersManager manager = PlayersManager.instance;
		int slot = manager.myStatus.slot;
		// The player's own slot is 1-based, so slot 2 lights challengePlayerYou[1].
		challengePlayerYou[slot - 1].SetActive(true);

		// DecideMission sends missionMaxCount, here 3, as the num field of the mission request.
		manager.btlMissionData = new BattleMissionData();
		manager.btlMissionData.missionMaxCount = 3;
		manager.btlMissionData.initBattleResult ();

		GameObject sessionObj = GameObject.Find("SessionController");
		if (sessionObj) {
			this.session = sessionObj.GetComponent<SessionController>();
			// Each assignment replaces any earlier handler on the session for mission packets,
			// member status packets and disconnects.
			this.session.onMissionReceive = new Action<Dictionary<int, BattleMissionSetting> >(this.OnMissionReceive);
			this.session.onMemberStatus = new Action<System.IO.BinaryReader,string>(this.OnMemberStatus);
			this.session.onPeerDisconnected = new Action<string>(this.OnPeerDisconnected);
			// The server fetches and broadcasts missions and keeps its wait label until Update
			// sees enough ready members; a client hides the label, and OnMissionReceive later
			// shows its start button.
			if (this.session.isServer) {
				StartCoroutine("DecideMission");
				startButton.SetActive(false);
			}
			else {
				waitStartLabel.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Active hides Off and shows On and Ok for the 1-based slot; inactive does the reverse.
	/// </summary>
	void ChangeTag(int slot, bool active) {
		if (active) {
			challengePlayerOff[slot - 1].SetActive(false);
			challengePlayerOn[slot - 1].SetActive(true);
			challengePlayerOk[slot - 1].SetActive(true);
		}
		else {
			challengePlayerOff[slot - 1].SetActive(true);
			challengePlayerOn[slot - 1].SetActive(false);
			challengePlayerOk[slot - 1].SetActive(false);
		}
	}

	// バックグラウンド移行時のセッション終了
	void OnApplicationPause(bool pauseStatus) {
		// Only a resume during a round keeps the session. A pause, or a resume outside a round,
		// ends it.
		if (pauseStatus == false && session.status == SessionStatus.InRound) {
			return;
		}
		session.EndSession();
	}

	void OnApplicationFocus(bool focusStatus) {}

	// Update is called once per frame
	void Update() {

		PlayersManager manager = PlayersManager.instance;

		if (selectType == 0) {
			supporter.SetActive (false);
			cosplay.SetActive (true);
		} else {
			supporter.SetActive (true);
			cosplay.SetActive (false);
		}

		// Mission settings come from DecideMission on the server or from OnMissionReceive on
		// clients; until one of them fills the settings, Update returns here every frame.
		if (initialized == false) {
			if (manager.btlMissionData == null) {
				return;
			}
			if (manager.btlMissionData.btlMissionSetting.Count <= 0)
			{
				return;
			}
			var masterData = GameData.masterData;
			var cosplayListAll = masterData.GetList("battle_mission_setting");
			// Every entry in btlMissionSetting gets a row.
			for (int i = 0; i < manager.btlMissionData.btlMissionSetting.Count; ++i) {
				var missionSetting = manager.btlMissionData.getMisisonData (i);
				missionTypeId.Add(missionSetting.mission_type_id);
				missionThreshold.Add(missionSetting.threshold);
				// recommend_cosplay is a comma-separated list of card ids. A missing row gives an
				// empty string, which splits to one empty id that matches no card, so all three
				// slots come out blank.
				var setting = cosplayListAll.Find(s => s["id"].Equals(missionSetting.id.ToString()));
				string cosplayId = (setting != null) ? setting["recommend_cosplay"] : string.Empty;
				string[] recommendCosplayIdList = cosplayId.Split(',');
				// 重複を削る
				recommendCosplayIdList = recommendCosplayIdList.Distinct().ToArray();
				// RADAR対象はスキップ
				if(missionSetting.mission_type_id > 5000)
				{
					continue;
				}

				GameObject textObj = missionList[i].transform.Find ("text").gameObject;

				string format;
				// Every format takes the threshold as {0} and the unit from
				// Util.MissionUnitForBattle as {1}; only the verb changes with the type.
				switch(missionTypeId[i]) {
				case 20:
					format = L10n.Get("{0}{1}走ろう！");
					break;
				case 30: case 40: case 50: case 60: case 70: case 80: case 90:
					format = L10n.Get("{0}{1}集めよう！");
					break;
				case 100: case 110: case 120:
					format = L10n.Get("{0}{1}げきはしよう！");
					break;
				case 130: case 140:
					format = L10n.Get("{0}{1}しよう！");
					break;
				default:
					format = L10n.Get("{0}{1}しよう！");
					break;
				}
				textObj.GetComponent<UILabel>().text = string.Format(format, missionThreshold[i], Util.MissionUnitForBattle(missionTypeId[i]));
				textObj = missionList[i].transform.Find ("missionSprite").gameObject;
				// The icon name is built from the type, so type 30 gives mission_30_jp.
				textObj.GetComponent<UISprite>().spriteName = string.Format("mission_{0}_jp",missionTypeId[i]);

				// スキップ
				if(recommendCosplayIdList == null)
				{
					continue;
				}

				var cosplayList = new List<CosplayBase>();
				// 最大3個まで
				if(recommendCosplayIdList.Length > 3)
				{
					// ランダムに3個に絞る
					recommendCosplayIdList = recommendCosplayIdList.OrderBy(id_ => Guid.NewGuid()).ToArray();
					recommendCosplayIdList = recommendCosplayIdList.Take((3 > recommendCosplayIdList.Length) ? recommendCosplayIdList.Length : 3).ToArray();
				}
				var cosplayList2 = masterData.GetList("cosplay_base");
				foreach(var recommendCosplayId in recommendCosplayIdList)
				{
					// Ids with no cosplay_base row are dropped, so fewer than three costumes may
					// remain.
					var cos = cosplayList2.Find(d => ((object)d["card_id"]).ToString() == recommendCosplayId);
					if (cos != null) {
						cosplayList.Add((CosplayBase)cos);
					}
				}
				// レアリティでソートして、昇順にする
				cosplayList.Sort((lhs, rhs) => lhs.rare * 100000 - rhs.rare * 100000 - (rhs.card_id - lhs.card_id));
				// 足りない分はデフォルトのまで
				for (int j = 0; j < 3; ++j) {
					GameObject target = missionList[i].transform.Find (string.Format("Cos{0}", j+1)).gameObject;
					GameObject cosplayPic = missionList[i].transform.Find (string.Format("Cos{0}/Sprite", j+1)).gameObject;

					// リストに無い場合は、スプライトを空にしておく。
					if(j >= cosplayList.Count)
					{
						cosplayPic.GetComponent<UISprite>().spriteName = string.Empty;
					}
					else
					{
						// コスプレがあるかないか
						var owned = GameData.userData.GetListValue(Api.Key.Card, "id", cosplayList[j].card_id.ToString());
						// Owned costumes are drawn at full colour; unowned ones are dimmed to half
						// grey.
						if(owned != null)
						{
							cosplayPic.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
						}
						else
						{
							cosplayPic.GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
						}
						AtlasChangeCosplay.Draw (cosplayPic, cosplayList[j], AtlasChangeCosplay.TYPE.Icon);
						// RecommendChange reads the card id back from this name; blank slots keep
						// their CosN name, fail to parse and do nothing when tapped.
						target.name = cosplayList[j].card_id.ToString();
					}
					// The handler is attached to all three slots, blank ones included.
					UIEventListener.Get(target).onClick = RecommendChange;
				}
			}
			initialized = true;
		}
		else {
			// readyMember counts received status packets rather than distinct members. With four
			// lobby members the button appears after three packets, and only until the host
			// presses start.
			if (session.isServer && readyMember == (session.lobbyMember.Count - 1) && pushStart == false) {
				startButton.SetActive(true);
				waitStartLabel.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Fetches missions only when none are initialized, storing each returned entry under index 0,
	/// 1, 2 in order. In debug builds, a TestMissionID overrides each entry's type. Afterwards it
	/// picks the current mission and broadcasts all settings in a MissionInfoPacket. If the result
	/// holds no list, initialized stays false, but the packet is still sent.
	/// </summary>
	IEnumerator DecideMission() {

		PlayersManager manager = PlayersManager.instance;
		// ミッション取得
		if (manager.btlMissionData == null || manager.btlMissionData.initialized == false ) {
			int api = (int)Api.RequestApi.GetBattleMission;
			Dictionary<String,String> form = new Dictionary<String,String>();
			form.Add("num",manager.btlMissionData.missionMaxCount.ToString());
			RequestController request = RequestController.Create((Api.RequestApi)api,form);
			yield return StartCoroutine(request.SendRequest());

			List<object> missionSettings = (List<object>)request.apiResult["mission_setting"];
			int i = 0;
			if (missionSettings != null) {
				foreach(object setting in missionSettings) {

					var missionSetting = (Dictionary<string, object>)setting;

					if( Debug.isDebugBuild && manager.TestMissionID > 0 ) {
						missionSetting["mission_type_id"] = manager.TestMissionID;
					}

					manager.btlMissionData.setMissionSetting( i, (BattleMissionSetting)missionSetting );
					i++;
				}
				manager.btlMissionData.initialized = true;
			}
		}

		// The host sets its current mission here; clients do the same in OnMissionReceive.
		manager.nowBtlMissionSetting = manager.btlMissionData.getNowMissionData();
		this.session.SendPacket( new MissionInfoPacket( manager.btlMissionData.btlMissionSetting ) );
	}

	/// <summary>
	/// Opens the disconnect dialog as a confirmation; SessionDisConnect handles what its buttons
	/// do.
	/// </summary>
	public void pushBackBtn() {
		AudioPlayer.PlaySE ("Select");
		GameObject dialog = DialogController.Open (panel, "Battle/Error/SessionDisconnect", false);
		SessionDisConnect dialogScript = dialog.transform.FindChild (DialogBase.childName).GetComponent<SessionDisConnect>();
		dialogScript.ChangeMessage(L10n.Get("せつぞくをかいじょして\nみんなでランをやめますか？"));
		dialogScript.ChangeText2Flg (true);
		dialogScript.ChangeTitleFlg (false);
		dialogScript.ChangeClose (true);
	}

	/// <summary>
	/// Once set, it blocks a second start, makes RecommendChange ignore taps and stops Update from
	/// showing the start button again.
	/// </summary>
	bool pushStart;

	public void PushStartButton()
	{
		if (pushStart == true) { return; }
		pushStart = true;

		AudioUtil.PlaySingleVoice("friend_run_start");
		// Hiding the change buttons stops costume or companion changes after this player has
		// declared ready.
		foreach (GameObject button in changeButton) {
			button.SetActive (false);
		}
		PlayersManager manager = PlayersManager.instance;
		ChangeTag (manager.myStatus.slot, true);
		// Only this player's own status is sent, keyed by peer id; each receiver's OnMemberStatus
		// counts it as one ready member.
		this.session.SendPacket(new MemberStatusPacket(new Dictionary<string, StatusInfo>{{manager.myStatus.peerID, manager.playersStatus[manager.myStatus.peerID]}}));
		startButton.SetActive(false);
		waitStartLabel.SetActive(true);

		session.GameStartStatus();
		// The server enters Battle at once. A client stays here until OnMemberStatus receives a
		// status whose slot is 1.
		if (session.isServer)
		{
			SceneLoader.LoadLevel("Battle",false);
		}
		else
		{
			waitStartLabel.transform.GetComponent<UILabel>().text = L10n.Get("リーダーが準備するまで\nまってね");
		}
	}

	public void PushOtomoButton() {
		AudioUtil.PlaySingleVoice("say_otomo");
		selectType = 1;
	}

	public void PushCosplayButton() {
		AudioUtil.PlaySingleVoice("say_cosplay");
		selectType = 0;
	}

	/// <summary>
	/// Attaches PreBtlOtomo or PreBtlCosplay to the opened dialog's child, chosen by selectType.
	/// </summary>
	public void PushChangeButton() {
		if (startStandby) { return; }
		if (selectType == 1) {
			AudioUtil.PlaySingleVoice("say_otomo");
			var dialog = DialogController.Open(panelMain, "Supporter/Otomo", false);
			dialog.transform.FindChild(DialogBase.childName).gameObject.AddComponent<PreBtlOtomo>();
		}
		else {
			AudioUtil.PlaySingleVoice("say_select_cosplay");
			var dialog = DialogController.Open(panelMain, "Cosplay", false);
			dialog.transform.FindChild(DialogBase.childName).gameObject.AddComponent<PreBtlCosplay>();
		}
	}

	/// <summary>
	/// Rebuilds the local StatusInfo with the equipped card id and level from userData and keeps
	/// the other fields. Slot is copied separately because the constructor does not take it.
	/// myStatus is then pointed at the new object so both references agree.
	/// </summary>
	public void ChengeCosplay() {
		PlayersManager manager = PlayersManager.instance;

		StatusInfo status = manager.playersStatus[manager.myStatus.peerID];
		int cosplayId = GameData.userData.GetInt(Api.Key.EquipCardID);
		int cosplayLv = GameData.userData.GetInt(Api.Key.EquipCardLevel);
		
		manager.playersStatus[manager.myStatus.peerID] = new StatusInfo(status.peerID, cosplayId, cosplayLv, status.userID, status.supporter, status.hiPoint, status.rankClass);
		manager.playersStatus[manager.myStatus.peerID].slot = status.slot;
		manager.myStatus = manager.playersStatus[manager.myStatus.peerID];
	}


	public void ChengeSupporter() {
		
		PlayersManager manager = PlayersManager.instance;
		var status = manager.playersStatus[manager.myStatus.peerID];
		
		int supportId = int.Parse(GameData.userData.GetString(Api.Key.EquipCharacterID));
		// Ids below 1000 count as no companion, so an all-zero SupporterLevel is built locally;
		// other ids are fetched by DownloadSupporterLevel.
		if (supportId < 1000) {
			var nonSupport = new Dictionary<string,string>{{"character_id","0"},{"lv","0"},{"price","0"},{"effect1_param","0"},{"effect2_param","0"},{"effect3_param","0"},{"effect4_param","0"},{"effect5_param","0"},{"effect6_param","0"}};

			SupporterLevel support = new SupporterLevel(nonSupport);
			
			manager.playersStatus[manager.myStatus.peerID] = new StatusInfo(status.peerID, status.cosplayID, status.cosplayLV, status.userID, support, status.hiPoint, status.rankClass);
			manager.playersStatus[manager.myStatus.peerID].slot = status.slot;
			manager.myStatus = manager.playersStatus[manager.myStatus.peerID];
		}
		else {
			StartCoroutine("DownloadSupporterLevel");
		}
	}

	/// <summary>
	/// Equips a tapped recommended costume only if the user owns it and it is not already equipped.
	/// If the tapped card is the mutate card, the two swap: with 10 equipped and 20 as mutate,
	/// tapping 20 equips 20 and makes 10 the mutate card. ChengeCosplay runs even when nothing
	/// changed, which re-applies the current equip.
	/// </summary>
	public void RecommendChange(GameObject go)
	{
		// バトル開始が押された後なら処理しない
		if (pushStart == true) { return; }

		int cosplayID = 0;
		if(!int.TryParse(go.name,out cosplayID))
		{
			// コスプレIDにできない場合は処理しない
			return;
		}

		int equipCosplayId = GameData.userData.GetInt(Api.Key.EquipCardID);
		int mutateCosplayId = GameData.userData.GetInt(Api.Key.MutateCardID);

		var cardList = GameData.userData.GetList(Api.Key.Card);
		var targetCosplay = cardList.Find(d => d["id"].ToString() == cosplayID.ToString());
		var equipCosplay = cardList.Find(d => d["id"].ToString() == equipCosplayId.ToString());
		if (targetCosplay != null) {
			// 変更前と一緒なら処理をしない
			if(targetCosplay["id"].ToString().Equals(GameData.userData.GetString(Api.Key.EquipCardID)))
			{
				return;
			}
			// 変更があった場合のみ
			GameData.userData.Set(Api.Key.EquipCardID, targetCosplay["id"]);
			GameData.userData.Set(Api.Key.EquipCardLevel, targetCosplay["lv"]);

			// メタモルするコスプレだったら両方変更する
			if(cosplayID == mutateCosplayId)
			{
				GameData.userData.Set(Api.Key.MutateCardID, equipCosplay["id"]);
				GameData.userData.Set(Api.Key.MutateCardLevel, equipCosplay["lv"]);
			}
			AudioUtil.RandomPlayVoice(AudioUtil.Words.CosplayChange);
		}
		ChengeCosplay();
	}
		
	/// <summary>
	/// Incremented once per received member status packet and never decreased; Update compares it
	/// with the lobby size.
	/// </summary>
	int readyMember;

	// メンバー状態受信
	private void OnMemberStatus( System.IO.BinaryReader reader, string peerID )
	{
		// 一人増えたので+1で。
		readyMember++;
		// 受信したメンバー状態でこちらのプレイヤーリストを更新
		PlayersManager manager = PlayersManager.instance;
		MemberStatusPacket p = new MemberStatusPacket( reader, peerID );
		foreach( StatusInfo status in p.memberStatus.Values ) {
			// This player's own status echoed back only gets its peer id reset and is not stored.
			if (status.userID.Equals(session.myPeerInfo.userID)) {
				status.ResetPeerID(session.myPeerInfo.peerID);
				continue;
			}
			// Statuses for peers not already in playersStatus are ignored.
			if( !manager.playersStatus.ContainsKey( status.peerID ) )	continue;
			
			string idx = status.peerID;
			manager.playersStatus[ idx ] = status;
			ChangeTag (manager.playersStatus[ idx ].slot, true);
			// Receiving a slot 1 status marks that tag and moves this device into Battle.
			if (status.slot == 1) {
				ChangeTag (1, true);
				SceneLoader.LoadLevel ("Battle", false);
			}
		}

		// 自分がサーバならLobbyへ参加者情報を送信
		if( session.isServer )	session.SendPacket( new MemberStatusPacket( p.memberStatus ) );
	}
	
	/// <summary>
	/// Replaces the settings with the received ones and marks them initialized, so Update builds
	/// the mission rows on its next frame; the start button is shown at once.
	/// </summary>
	private void OnMissionReceive( Dictionary<int, BattleMissionSetting> setting ) {

		PlayersManager manager = PlayersManager.instance;

		manager.btlMissionData.btlMissionSetting = setting;

		manager.btlMissionData.initialized = true;

		// ミッションなどの情報を送られた時点でボタンを表示していい

		manager.nowBtlMissionSetting = manager.btlMissionData.getNowMissionData();

		startButton.SetActive(true);
		waitStartLabel.SetActive(false);
	}

	/// <summary>
	/// Only the first disconnect opens a dialog; disConnect stays set, so later disconnects are
	/// ignored.
	/// </summary>
	private void OnPeerDisconnected( string peerID ) {
		if (disConnect != null) {
			return;
		}
		GameObject dialog = DialogController.Open (panel, "Battle/Error/SessionDisconnect", false);
		// NGUI draws higher panel depths on top, so the dialog appears above the lobby panels.
		dialog.GetComponent<UIPanel>().depth = 400;
		disConnect = dialog.transform.FindChild (DialogBase.childName).GetComponent<SessionDisConnect>();
		disConnect.ChangeMessage(L10n.Get("あいてとのせつぞくが\n切れてしまいました。"));
		disConnect.ChangeText2Flg (false);
	}

	private SessionDisConnect disConnect;

	/// <summary>
	/// Serializes DownloadSupporterLevel: a second run waits frame by frame until the first clears
	/// this flag.
	/// </summary>
	bool connecting;


	IEnumerator DownloadSupporterLevel() {
		
		while( connecting ) {
			yield return 0;
		}
		connecting = true;
		
		PlayersManager manager = PlayersManager.instance;
		StatusInfo status = manager.playersStatus[manager.myStatus.peerID];
		
		string id = GameData.userData.GetString(Api.Key.EquipCharacterID);
		string lv = GameData.userData.GetString(Api.Key.EquipCharacterLevel);
		Dictionary<String,String> form = new Dictionary<String,String>();
		form.Add("id",id);
		form.Add("level",lv);
		RequestController request = RequestController.Create(Api.RequestApi.GetSupporterLevel,form);
		request.errorDialogParent = RefCache.Get<GameObject>("UI Root");
		yield return StartCoroutine(request.SendRequest());
		// A failed request keeps the earlier status, and the next companion change asks again.
		if (request.error == true || !request.apiResult.ContainsKey("current")) {
			connecting = false;
			yield break;
		}
		
		// The current level data is converted to string values for SupporterLevel, then the
		// StatusInfo is rebuilt in the same way as in ChengeCosplay.
		Dictionary<String,object> current = (Dictionary<String,object>)request.apiResult["current"];
		SupporterLevel temp = new SupporterLevel(Util.ConvertDictionaryObjectToString(current));
		manager.playersStatus[manager.myStatus.peerID] = new StatusInfo(status.peerID, status.cosplayID, status.cosplayLV, status.userID, temp, status.hiPoint, status.rankClass);
		manager.playersStatus[manager.myStatus.peerID].slot = status.slot;
		manager.myStatus = manager.playersStatus[manager.myStatus.peerID];
		connecting = false;
	}

}
