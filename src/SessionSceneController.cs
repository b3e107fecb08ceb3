/*
 * Drives the multiplayer lobby scene. It hooks every SessionController callback, lets the player
 * start as host or runner, keeps lobby members and their battle statuses in PlayersManager, and
 * loads PreBattle when the game starts. As host, pushServerBtn starts a server session, the
 * Bluetooth dialog OK callback opens the host matching dialog, and DownloadSupporterLevel builds
 * the player's own StatusInfo. As runner, StartClientImpl opens the runner dialog and starts a
 * client session, OnHostButtonPress asks a host to connect, and OnLobbyChanged swaps in the host
 * dialog in client mode. Alongside this, StartScene runs the master server request and then a
 * polling loop for the starter set offer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class SessionSceneController : MonoBehaviour {

    public GameObject loginPanel; //マルチプレイ選択パネル
    public GameObject logBtn;

    SessionController session;
    PlayersManager playersManager;

    HostMatching hostDialog;
    RunnerMatching runnerDialog;

    public UIPopupList debugMission;
    public UIPopupList debugItem;
    public UIPopupList debugSpeed;
    public UILabel label; //メッセージ用ラベル
    public UILabel cautionLabel; // 注意書き用ラベル

    SessionDisConnect disConnect;

    /// <summary>
    /// Keys seen at the previous OnLobbyChanged. Only peers missing from this snapshot are added to
    /// the host dialog, so a member already seen is not added twice.
    /// </summary>
    private Dictionary<string, PeerInfo> beforeLobbyMember = new Dictionary<string, PeerInfo>();

	/// <summary>
	/// True while a starter set request is in flight. RequestStarterSet and StarterSetChecker both
	/// skip while it is set, so two requests never overlap.
	/// </summary>
	private bool isRequestStarterSet = false;
    public StarterSetController starterSet = new StarterSetController();
    /// <summary>
    /// Reset to false before the coupon request and set true only when that request finishes
    /// without error. DownloadSupporterLevel spins on it.
    /// </summary>
    private bool getBattleCoupon = false;

    /// <summary>
    /// True means buttons are locked. It starts true in Awake, ButtonEnableCheck clears it once
    /// scene loading ends, each accepted button press sets it again, and failure paths or a
    /// Bluetooth NG result clear it.
    /// </summary>
    private bool touchBtn;

    /// <summary>
    /// Set by pushServerBtn and cleared by either Bluetooth dialog result. While it is true,
    /// OnApplicationPause leaves the session alone.
    /// </summary>
    private bool StartingServer = false;

    private PartsUserStatusTop partsUserStatusTop; //ユーザー情報パネル


    public FirstBattleTutorial tutorial;
    
    /// <summary>
    /// Makes LoadGameMain run once, even if the in-game callback fires again.
    /// </summary>
    private bool isLoadGame = false;

    void Awake() {
        // GameDataインスタンスが未生成の場合はTitleシーンから開始する
        GameObject game_data = GameObject.Find("GameData");
        // The Title load is only requested here; the rest of Awake still runs.
        if (game_data == null) SceneLoader.LoadLevel("Title", false);        
        this.gameObject.AddComponent<SessionAtlasSettings>();
        // Buttons stay locked until ButtonEnableCheck sees the scene loader finish.
        touchBtn = true;
        StartCoroutine("ButtonEnableCheck");
    }

    // Use this for initialization
    void Start() {
        GameObject cObj = GameObject.Find("SessionController");
        session = cObj.GetComponent<SessionController>();
        // The SessionController object survives scene loads, so the session carries into
        // PreBattle.
        DontDestroyOnLoad(cObj);

        playersManager = PlayersManager.instance;
        // The manager is cleared before the session is attached, so statuses from an earlier lobby
        // don't remain.
        playersManager.Clear();
        playersManager.session = session;

        //コールバック設定
        session.onStatusChanged = OnStatusChanged;
        session.onPeerAvailable = AddAvailableServer;       //サーバを見つけた
        session.onReceiveRequest = OnReceiveRequest;        //接続要求を受け取った
        session.onDeniedRequest = OnDeniedRequest;          //接続が拒否された
        session.onPeerUnavailable = OnPeerUnavailable;      //見つけたサーバが見つからなくなった
        session.onPeerDisconnected = OnPeerDisconnected;    //接続が切れた
        session.onMemberStatus = OnMemberStatus;
        session.onPeerConnected = AddLobbyPlayer;           //プレイヤーが入ってきた
        session.onLobbyChanged = OnLobbyChanged;
        session.onInGame = LoadGameMain;
        // Battle status packets go straight to PlayersManager, with no handling in this scene.
        session.onReceiveBattleStatus = playersManager.OnReceiveBattleStatus;
        session.onBTDialogResultOK = OnBTDialogResultOK;
        session.onBTDialogResultNG = OnBTDialogResultNG;
        //デバック用ミッションデータの設定

        if (Debug.isDebugBuild) {
            // The three debug popups are read by the SetTest methods, which also return early
            // outside debug builds.
            debugMission.gameObject.SetActive(true);
            debugItem.gameObject.SetActive(true);
            debugSpeed.gameObject.SetActive(true);
            logBtn.SetActive(true);
        }

        string s = string.Empty;
        string ss = string.Empty;
        
        s = L10n.Get("みんなでランはAndroidどうしであそべるよ！\nあそぶときはかならず[ffff21]BluetoothをON[-]にしてね！");
        ss = L10n.Get("※みんなでランはAndroid 4.0以上のOSで最適に遊べます。ご了承ください。");

        label.text = s;
        cautionLabel.text = ss;
        
        // The user status panel is found by the child name "PanelTop" under loginPanel.
        partsUserStatusTop = loginPanel.transform.FindChild("PanelTop").GetComponent<PartsUserStatusTop>();
        partsUserStatusTop.parentObj = loginPanel;

        // BGMを再生
        AudioPlayer.StopBGM();
        AudioPlayer.PlayBGM("Menu");

        // ユーザー情報を更新
        UserInfoUpdate();
        // StartScene first waits for the tutorial and any dialog, then makes the server requests.
        StartCoroutine("StartScene");
	}

    /// <summary>
    /// A host in an active session ignores pauses. Otherwise only the InLobby state reacts: pausing
    /// turns session availability off, and resuming treats the session as lost and tears it down
    /// through SessionFailedMessage. Both steps are skipped, with only a warning, while
    /// StartingServer is set.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        //サーバだった場合
        if (session.status != SessionStatus.BeforeSession) {
            if (session.isServer){
                return;
            }
        }

        //ロビーにいなかったら無視
        if (session.status != SessionStatus.InLobby) {
            return;
        }

        //ポーズがかかった場合
        if (pauseStatus) {
            //サーバ起動中でなければ起動を止める
            if (!StartingServer) {
                session.SwitchSessionAvailable(false);
            } else {
                Debug.LogWarning("server starting...");
            }
        }
        //ポーズが解除された場合
        else {
            //サーバ起動中でなければ終了
            if (!StartingServer) {
                SessionFailedMessage();
            } else {
                Debug.LogWarning("server starting...");
            }
        }
    }

    /// <summary>
    /// Runs on the session's in-game callback. It locks buttons, switches the session to game
    /// start, applies debug overrides and loads PreBattle.
    /// </summary>
    private void LoadGameMain() {
        if (isLoadGame) {
            return;
        }
        isLoadGame = true;

        switchTouchBtn(true);
		
		session.GameStartStatus();
        SetTestMissionID();
        SetTestItemId();
        SetTestSpeedId();
        
        SceneLoader.LoadLevel("PreBattle", false);
    }

    /// <summary>
    /// ユーザー情報を更新する
    /// </summary>
    public void UserInfoUpdate() {
        partsUserStatusTop.RefreshAll();
    }

    public void pushBackBtn() {

        // Each push handler returns at once while touchBtn is true and sets it on entry, so a
        // double tap acts only once.
        if (touchBtn) {
            return;
        }
        switchTouchBtn(true);

        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Back);
        SceneLoader.LoadLevel("Menu", false);
    }

    /// <summary>
    /// ガラポンの商品一覧ボタンが押された時
    /// </summary>
    public void pushPrizeListBtn() {

        if (touchBtn) {
            return;
        }
        switchTouchBtn(true);

        AudioPlayer.PlaySE("Select");
        GameObject gobj = DialogController.Open(loginPanel, "Battle/Garapon/Garaponprize");
        GaraponPrizeList gpl_ctrl = gobj.transform.FindChild(DialogBase.childName).GetComponent<GaraponPrizeList>();

        // The prize list dialog gets this lock setter, so unlocking is left to the dialog's own
        // code.
        gpl_ctrl.SwitchTouchBtn = switchTouchBtn;
    }

    public void pushServerBtn() {

        if (touchBtn) {
            return;
        }
        switchTouchBtn(true);

        // StartingServer stays set until a Bluetooth dialog callback clears it.
        StartingServer = true;

        // This stops any pending runner start, so a client session can't begin after the server
        // session.
        StopCoroutine("StartClientImpl");

        AudioUtil.PlayVoice("reader_btn");
        int cosplayID = GameData.userData.GetInt(Api.Key.EquipCardID);
        int level = GameData.userData.GetInt(Api.Key.Level);
        string name = GameData.userData.GetString(Api.Key.Nickname);
        string user_id = GameData.userData.GetString(Api.Key.UserID);

        // The identity string joins user ID, costume ID, level and nickname with underscores, in
        // that order. The host dialog is not opened here but by OnBTDialogResultOK.
        if (session.StartSession(true, user_id + "_" + cosplayID + "_" + level + "_" + name)) {
        }
    }

    public void OpenHostMatching() {

        int cosplayID = GameData.userData.GetInt(Api.Key.EquipCardID);
        int level = GameData.userData.GetInt(Api.Key.Level);
        string name = GameData.userData.GetString(Api.Key.Nickname);

        GameObject o = DialogController.Open(loginPanel, "Session/HostMatching");
        hostDialog = o.transform.FindChild(DialogBase.childName).GetComponent<HostMatching>();

        hostDialog.asServer = true;
        // The host takes index 0 of the dialog. Joining peers are placed at their slot minus one
        // by AddLobbyPlayer.
        hostDialog.SetUser(0, cosplayID, level, name, session.myPeerInfo.peerID);

        // Any earlier download is stopped first, so two runs don't both set myStatus.
        this.StopCoroutine("DownloadSupporterLevel");
        this.StartCoroutine("DownloadSupporterLevel");

        return;
    }

    public void pushClientBtn() {

        if (touchBtn) {
            return;
        }
        switchTouchBtn(true);

        AudioUtil.PlayVoice("runner_btn");

        StartClient();
    }

    /// <summary>
    /// 見つけたサーバのIPを参加者側へ送る際に使用。使ってない
    /// </summary>
    /// <param name="ip"></param>
    public void SetServerIpAndStartClient(string ip) {
        StartClient();
    }

    private void StartClient() {
        // The supporter download and any earlier StartClientImpl are stopped first, so only one
        // client start is pending at a time.
        StopCoroutine("DownloadSupporterLevel");
        StopCoroutine("StartClientImpl");
        StartCoroutine("StartClientImpl");
    }

    IEnumerator StartClientImpl() {

        int cosplayID = GameData.userData.GetInt(Api.Key.EquipCardID);
        int level = GameData.userData.GetInt(Api.Key.Level);
        string name = GameData.userData.GetString(Api.Key.Nickname);
        string user_id = GameData.userData.GetString(Api.Key.UserID);

        GameObject o = DialogController.Open(loginPanel, "Session/RunnerMatching");
        runnerDialog = o.transform.FindChild(DialogBase.childName).GetComponent<RunnerMatching>();

        // The runner dialog is already visible during this three-second wait.
        yield return new WaitForSeconds(3);

        if (session.StartSession(false, user_id + "_" + cosplayID + "_" + level + "_" + name)) {
            // The status download starts only if StartSession reports success.
            StartCoroutine("DownloadSupporterLevel");
        }
    }

    /// <summary>
    /// 参加可能ホスト一覧をUDPブロードキャスト通信で再取得を行う。
    /// </summary>
    public void ReloadHostList() {
        // Allowed only before a session or in Standby, so a lobby is never torn down by a reload.
        // The session is ended and restarted as a client after three seconds.
        if (session.status.Equals(SessionStatus.BeforeSession) || session.status.Equals(SessionStatus.Standby)) {
            EndSession();
            StopCoroutine("DownloadSupporterLevel");
            StopCoroutine("ReloadHostListImpl");
            StartCoroutine("ReloadHostListImpl");
        }
    }
    IEnumerator ReloadHostListImpl() {
        //少し待機
        yield return new WaitForSeconds(3);

        int cosplayID = GameData.userData.GetInt(Api.Key.EquipCardID);
        int level = GameData.userData.GetInt(Api.Key.Level);
        string name = GameData.userData.GetString(Api.Key.Nickname);
        string user_id = GameData.userData.GetString(Api.Key.UserID);

        if (session.StartSession(false, user_id + "_" + cosplayID + "_" + level + "_" + name)) {
            StartCoroutine("DownloadSupporterLevel");
        }
    }

    public void switchTouchBtn(bool flg) {
        // True locks the push handlers, false unlocks them.
        this.touchBtn = flg;
    }


    public void pushLogBtn() {
    }

    /// <summary>
    /// セッション開始ボタン←消えた→代わりにスライドでセッション開始
    /// </summary>
    public void pushStartBtn() {
        //除外条件
        if (!session.isServer) {
            return;
        }
        if (!Debug.isDebugBuild) { // デバッグ以外でロビーメンバーが2人以下の場合は除外
            if (session.lobbyMember.Count < 2){ 
                Debug.LogAssertion("PushStartBtn: The number of lobby is less than 2 /by SessionScene");
                return;
            }
        }
        if (playersManager.myStatus == null) {
            Debug.LogWarning("PushStartBtn: myStatus is null /by SessionScene");
            return;
        }
        // Every lobby member must already have a status. For example, with 3 members but 2
        // statuses the start is refused.
        if (playersManager.playersStatus.Count < session.lobbyMember.Count) {
            Debug.LogWarning("PushStartBtn: players is less /by SessionScene");
            return;
        }
        

        // Debug overrides are copied into PlayersManager before the scene changes.
        SetTestMissionID();
        SetTestItemId();
        SetTestSpeedId();

        // The start packet goes out before this device switches state and loads PreBattle.
        session.SendPacket(new InGamePacket());
        session.GameStartStatus();
        
        SceneLoader.LoadLevel ( "PreBattle", false );
    }

    /// <summary>
    /// メンバーのステータスを受け取る
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="peerID"></param>
    void OnMemberStatus(BinaryReader reader, string peerID) {
        //パケットを解凍
        MemberStatusPacket packet = new MemberStatusPacket(reader, peerID);

        //自分がサーバだった場合
        if (session.isServer) {
            // The server merges each received status into PlayersManager. Its own entry, matched
            // by user ID, is given the local peer ID.
            foreach (string id in packet.memberStatus.Keys) {
                var status = packet.memberStatus[id];

                //プレイヤーIDが自分だったら
                if (status.userID.Equals(session.myPeerInfo.userID)) {
                    //自分のピアIDに書き換える
                    status.ResetPeerID(session.myPeerInfo.peerID);
                }

                playersManager.AddPlayerStatus(status);
            }
            // The full merged list is sent back, so each client gets every member's status.
            session.SendPacket(new MemberStatusPacket(playersManager.playersStatus));
        } else {
            // A client replaces its whole list with the server's copy, then re-keys its own entry
            // below.
            playersManager.playersStatus = packet.memberStatus;

            //自分のピアIDを一度検索
            KeyValuePair<string, StatusInfo> _myStatus = playersManager.playersStatus.Find(kv => kv.Value.userID.Equals(session.myPeerInfo.userID));

            //見つかった場合
            if (_myStatus.Value != null) {
                // The own entry is removed under the key from the server's list, then re-added
                // after its peer ID is reset to the local one.
                playersManager.playersStatus.Remove(_myStatus.Key);

                //tempのStatusInfoにピアIDを入れてセットする
                _myStatus.Value.ResetPeerID(session.myPeerInfo.peerID);
                playersManager.AddPlayerStatus(_myStatus.Value);

                //myStatusのスロットがおかしい場合
                if (playersManager.myStatus.slot == 0) {
                    // A slot of 0 counts as unassigned, so the slot from the server's copy is
                    // taken.
                    playersManager.myStatus.slot = _myStatus.Value.slot;
                }

                Debug.Log("Lobby member(S:" + session.isServer + "), my slot is " + playersManager.myStatus.slot + " /by SessionScene");
            }
        }

        if (hostDialog != null) {
            // The host dialog refreshes after either path.
            hostDialog.PlayerUpdate();
        }
    }

    public void EndSession() {
        session.EndSession();
    }

    public void SessionFailedMessage() {
        
        // With no matching dialog open, this returns at once, so a second call after teardown does
        // nothing.
        if (runnerDialog == null && hostDialog == null) {
            return;
        }
        if (hostDialog != null) {
            // The dialog's parent object is destroyed, which removes the whole dialog. Buttons are
            // then unlocked.
            GameObject.Destroy(hostDialog.transform.parent.gameObject);
			switchTouchBtn(false);
            hostDialog = null;
        }

        if (runnerDialog != null) {
            GameObject.Destroy(runnerDialog.transform.parent.gameObject);
			switchTouchBtn(false);
            runnerDialog = null;
        }

        // The session ends before the error sound and the disconnect dialog with the retry
        // message.
        EndSession();

        AudioPlayer.PlaySingleSE("Error");

        GameObject o = DialogController.Open(loginPanel, "Battle/Error/SessionDisconnect");
        disConnect = o.transform.FindChild(DialogBase.childName).GetComponent<SessionDisConnect>();

        disConnect.ChangeMessage(L10n.Get("せつぞくにしっぱいしました\nもういちどおためしください。"));
        disConnect.ChangeText2Flg(false);
    }

    private void SendStatus() {
        // Sends a one-entry packet keyed by the own peer ID. myStatus must already be set, which
        // DownloadSupporterLevel does.
        session.SendPacket(new MemberStatusPacket(new Dictionary<string, StatusInfo>() { { playersManager.myStatus.peerID, playersManager.myStatus } }));
    }

    void OnStatusChanged(SessionStatus status) {
    }
    
    void AddLobbyPlayer(PeerInfo peerInfo) {
        if (hostDialog == null) {
            return;
        }
        // Slots are one-based here; for example, slot 2 goes to dialog index 1.
        hostDialog.SetUser(peerInfo.slot - 1, peerInfo.cosplayID, peerInfo.level, peerInfo.displayName, peerInfo.peerID);
    }

    void OnLobbyChanged() {
        //止まるので、ランナーダイアログだけ待受けは終了
        if (runnerDialog != null) {
            // For a runner, the first lobby change closes the runner dialog.
            GameObject.Destroy(runnerDialog.transform.parent.gameObject);
            runnerDialog = null;
        }

        //もしホストダイアログが開いてなかったら
        if (hostDialog == null) {
            GameObject o = DialogController.Open(loginPanel, "Session/HostMatching");
            hostDialog = o.transform.FindChild(DialogBase.childName).GetComponent<HostMatching>();

            //クライアント（子機の場合）
            hostDialog.asServer = false;
            SendStatus();
        }

        foreach (var item in session.lobbyMember) {
            // Only members missing from the previous snapshot are added, then the snapshot is
            // replaced.
            if (!beforeLobbyMember.ContainsKey(item.Key)) {
                AddLobbyPlayer(item.Value);
            }
        }
        beforeLobbyMember = session.lobbyMember;
    }

    void AddAvailableServer(PeerInfo server) {
        // Found servers are listed only while in Standby.
        if (session.status != SessionStatus.Standby) {
            return;
        }

        if (runnerDialog != null) {
            runnerDialog.SetServerList(server);
        }
    }

    /// <summary>
    /// 参加対戦のユーザー情報のスライドボタンが押された時
    /// </summary>
    /// <param name="peerID"></param>
    public void OnHostButtonPress(string peerID) {
        //プレイヤー情報がなかったら何もしない
        if (playersManager.myStatus == null) {
            Debug.LogWarning("ホストボタンが押されたけど、自分のステータスがnullだったので何もしないで終了(10:27)/by SessionScene");
            return;
        }

        //ホストに接続要求
        session.RequetConnectTo(peerID);

        //アニメーション開始
        if (runnerDialog != null) {
            // The connect animation plays only if the runner dialog is open.
            runnerDialog.StartSessionAnimate();
        }
    }

    void OnReceiveRequest(PeerInfo client) {

        //ロビーにいなかったら無視
        if (session.status != SessionStatus.InLobby) {
            return;
        }

        //リクエストしてきたピアのセッションを許可
        session.AcceptConnectFrom(client.peerID);
    }

    void OnPeerDisconnected(string peerID) {
        //正規的に切断だった場合は無視
        if (session.normalFinish) {
            return;
        }

        // If the lost peer is not the server and at least two members remain, only that member is
        // cleared from the dialog and PlayersManager. Losing the server, or a smaller lobby, tears
        // everything down. For example, a host with 3 members that loses a runner just resets one
        // slot.
        if (!session.serverPeer.peerID.Equals(peerID) && session.lobbyMember.Count >= 2) {

            if (hostDialog == null) {
                return;
            }

            hostDialog.ResetUser(peerID);
            RemoveLobbyPlayer(peerID);
            return;
        }

        if (hostDialog != null) {
            GameObject.Destroy(hostDialog.transform.parent.gameObject);
			switchTouchBtn(false);
            hostDialog = null;
        }

        // Any open runner detail panel is found by name and destroyed.
        GameObject.Destroy((GameObject)GameObject.Find("RunnerDetailPanel"));

        //通信が切れた場合、ロビーの中にいる時
        session.EndSession();

        RemoveLobbyPlayer(peerID);

        GameObject o = DialogController.Open(loginPanel, "Battle/Error/SessionDisconnect");
        disConnect = o.transform.FindChild(DialogBase.childName).GetComponent<SessionDisConnect>();

        disConnect.ChangeMessage(L10n.Get("あいてとのせつぞくが\n切れてしまいました。"));
        disConnect.ChangeText2Flg(false);

        //クライアントのロビー中の処理
        if (!session.isServer && session.status == SessionStatus.Standby) {
            RemoveAvailableServer(peerID);
        }
    }

    void OnDeniedRequest(string peerID) {
        Debug.Log("Denied Request /by sessionscene");
        // A denied request is handled like any other connection failure.
        SessionFailedMessage();
    }

    void OnPeerUnavailable(string peerID) {
        Debug.Log("ホストが消えちゃった。OnPeerUnavailableから/by SessionScene");

        if (runnerDialog != null) {
            // A host that is no longer available is dropped from the runner list.
            runnerDialog.RemoveHost(peerID);
            return;
        }
    }

    void OnBTDialogResultOK() {
        // The Bluetooth dialog result ends the server start phase. OK opens the host dialog, while
        // NG only unlocks the buttons.
        this.StartingServer = false;
        OpenHostMatching();
    }

    void OnBTDialogResultNG() {
        this.StartingServer = false;
        switchTouchBtn(false);
    }

    private void RemoveLobbyPlayer(string peerID) {
        // This uses the singleton directly, the same instance Start stores in playersManager.
        PlayersManager.instance.playersStatus.Remove(peerID);
    }

    private void RemoveAvailableServer(string peerID) {
        if (runnerDialog != null) {
            runnerDialog.RemoveHost(peerID);
        }
    }

    private void SetTestMissionID() {
        if (!Debug.isDebugBuild) {
            return;
        }
        // The first popup item means no override. Other items are parsed from the text before the
        // first underscore; for example, "12_x" gives IndexOf 2, then Substring "12", then 12.
        if (!debugMission.value.Equals(debugMission.items[0])) {
            int tmp = debugMission.value.IndexOf("_");
            playersManager.TestMissionID = int.Parse(debugMission.value.Substring(0, tmp));
        }
    }

    private void SetTestItemId() {
        if (!Debug.isDebugBuild) {
            return;
        }
        // Same rule as the mission popup: the first item is skipped, and the prefix before the
        // underscore becomes the item ID.
        if (!debugItem.value.Equals(debugItem.items[0])) {
            int tmp = debugItem.value.IndexOf("_");
            playersManager.TestItemID = int.Parse(debugItem.value.Substring(0, tmp));
        }
    }

    private void SetTestSpeedId() {
        if (!Debug.isDebugBuild) {
            return;
        }
        // Same parsing again, for the speed override.
        if (!debugSpeed.value.Equals(debugSpeed.items[0])) {
            int tmp = debugSpeed.value.IndexOf("_");
            playersManager.TestSpeedID = int.Parse(debugSpeed.value.Substring(0, tmp));
        }
    }

    /// <summary>
    /// 装備しているキャラクター（ヘルパー）の情報を取得する
    /// </summary>
    /// <returns></returns>
    IEnumerator DownloadSupporterLevel() {

        // Coupons must load first. If the coupon request fails, GetBattleCoupon sends the player
        // back to Menu, as the battle result can't be shown without them.
        getBattleCoupon = false;
        StartCoroutine("GetBattleCoupon");
        while (getBattleCoupon == false) {
            yield return 0;
        }

        int cosplayID = GameData.userData.GetInt ( Api.Key.EquipCardID );
		int cosplayLV = GameData.userData.GetInt ( Api.Key.EquipCardLevel );
        long hiPoint = GameData.userData.GetLong(Api.Key.HiPoint);
        // The rank class is read from additionalStore and stored as text.
        string rankClass = GameData.userData.additionalStore[Api.Key.UserLeague].ToString();
		string id = GameData.userData.GetString ( Api.Key.EquipCharacterID );
		string lv = GameData.userData.GetString ( Api.Key.EquipCharacterLevel );
        string userID = GameData.userData.GetString(Api.Key.UserID);

        PlayersManager manager = PlayersManager.instance;

        // ID登録なし
		if (int.Parse(id) < 1000) {
			// 装備なし
            Dictionary<string, string> nonSupporter = new Dictionary<string, string>();
            nonSupporter.Add("character_id", "0");
            nonSupporter.Add("lv", "0");
            nonSupporter.Add("price", "0");
            nonSupporter.Add("effect1_param", "0");
            nonSupporter.Add("effect2_param", "0");
            nonSupporter.Add("effect3_param", "0");
            nonSupporter.Add("effect4_param", "0");
            nonSupporter.Add("effect5_param", "0");
            nonSupporter.Add("effect6_param", "0");
            SupporterLevel supporter = new SupporterLevel(nonSupporter);
            manager.myStatus = new StatusInfo(session.myPeerInfo.peerID, cosplayID, cosplayLV, userID, supporter, hiPoint.ToString(), rankClass);
            manager.AddPlayerStatus(manager.myStatus);
            yield break;
		}

		// Waits one frame before the supporter request.
		yield return 0;

        int api_number = (int)Api.RequestApi.GetSupporterLevel;
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("id", id);
        requestParameters.Add("level", lv);

        RequestController request = RequestController.Create((Api.RequestApi)api_number, requestParameters);
        // Errors from this request are shown under "UI Root", not loginPanel.
        request.errorDialogParent = RefCache.Get<GameObject> ( "UI Root" );

        yield return this.StartCoroutine(request.SendRequest());

        // Without the player's own supporter the battle can't be set up, so the player is sent
        // back to Menu, as a failed coupon request does.
        if (request.error == true || !request.apiResult.ContainsKey("current"))
        {
            SceneLoader.LoadLevel("Menu", false);
            yield break;
        }
        Dictionary<string, object> result = request.apiResult["current"] as Dictionary<string, object>;
        // The "current" entry is converted to string values to build the player's own supporter.
        SupporterLevel mySupporter = new SupporterLevel(Util.ConvertDictionaryObjectToString(result));
		manager.myStatus = new StatusInfo(session.myPeerInfo.peerID, cosplayID, cosplayLV, userID, mySupporter, hiPoint.ToString(), rankClass);
        manager.AddPlayerStatus(manager.myStatus);
    }

    IEnumerator StartScene() {
        WaitForSeconds wait = new WaitForSeconds(0.1f);

        // チュートリアル終了を待つ
        while(tutorial.isTutorial == true) {
            yield return wait;
        }

        // ダイアログが閉じるまで待つ
        while (DialogController.isOpened()) {
            yield return wait;
        }

        // The master server request must finish before the starter set loop starts.
        yield return StartCoroutine("RequestMasterServer");
        StartCoroutine("StarterSetChecker");
    }

    IEnumerator RequestMasterServer() {
        RequestController req = RequestController.Create(Api.RequestApi.MasterServer);
        req.errorDialogParent = loginPanel;
        yield return StartCoroutine(req.SendRequest());
        if (req.error == true) {
            // On error the player is sent back to Menu.
            SceneLoader.LoadLevel("Menu", false);
        }
    }

    IEnumerator StarterSetChecker() {
        starterSet.Initialize();
        // The first request runs immediately. After that, the loop checks every 0.25 seconds, only
        // while an offer is active and no request is pending.
        yield return StartCoroutine("RequestStarterSet");

        WaitForSeconds wait = new WaitForSeconds(0.25f);
        while (true) {
            yield return wait;
            
            if (isRequestStarterSet) {
                continue;
            }
            if (!starterSet.isActive) {
                continue;
            }
            checkStarterSet();
        }
    }

    public void checkStarterSet() {
        // Once limitTime is earlier than Util.CurrentTime, the offer is reset and its flag is
        // cleared. The inactive check below then requests a fresh offer in the same call.
        if (starterSet.isActive && starterSet.limitTime < Util.CurrentTime()) {
            starterSet.Initialize();
			GameData.userData.additionalStore["isStarterSet"] = false;
        }

        if (!starterSet.isActive) {
            StartCoroutine("RequestStarterSet");
        }
    }

    IEnumerator RequestStarterSet() {

        // Returns if a request is already pending, so calls from the checker loop and from
        // checkStarterSet never overlap.
        if (isRequestStarterSet) {
            yield break;
        }

        isRequestStarterSet = true;
        yield return new WaitForSeconds(0.25F);

        RequestController request = RequestController.Create(Api.RequestApi.GetPackageDeal);
        request.errorDialogParent = loginPanel;
        // Error dialogs are shown here, unlike in the coupon request.
        request.openErrorDialogApi = true;

        yield return StartCoroutine(request.SendRequest());

        // 通信エラー（ネットワーク系）ならTitleへ戻す
        if (request.error == true) {
            // A network error sends the player back to Title.
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }

        Dictionary<string, object> apiResult = request.apiResult;

        // Only a response with "package_deal" updates the offer and the isStarterSet flag.
        if (apiResult.ContainsKey("package_deal")) {
            starterSet.Initialize(apiResult["package_deal"] as Dictionary<string, object>);
			GameData.userData.additionalStore["isStarterSet"] = starterSet.isActive;
        }

		isRequestStarterSet = false;
	}

    /// <summary>
    /// バトルクーポンを取得
    /// </summary>
    /// <returns></returns>
    IEnumerator GetBattleCoupon()
    {
        RequestController request = RequestController.Create(Api.RequestApi.BattleCoupon);
        request.errorDialogParent = loginPanel;
        // API error dialogs are suppressed for the coupon request.
        request.openErrorDialogApi = false;

        yield return StartCoroutine(request.SendRequest());

        // 通信エラー（ネットワーク系）してるならとりあえずreturn
        if (request.error == true)
        {
            SceneLoader.LoadLevel("Menu", false);
            yield break;
        }

        Dictionary<string, object> apiResult = request.apiResult;

        if (apiResult.ContainsKey("battle_coupon"))
        {
            PlayersManager manager = PlayersManager.instance;
            manager.battleCoupon = apiResult["battle_coupon"] as Dictionary<string, object>;
        }
        // Set even when "battle_coupon" is absent, which releases DownloadSupporterLevel.
        getBattleCoupon = true;
    }

    IEnumerator ButtonEnableCheck() {

        // Buttons stay locked until the scene loader stops loading. It is polled every 0.1
        // seconds.
        while (SceneLoader.isLoading == true) {
            yield return new WaitForSeconds(0.1F);
        }

        touchBtn = false;

		yield break;
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to either overload compile away unless
    /// SESSION_SCENE_CONTROLLER_LOGOUT is defined.
    /// </summary>
    [System.Diagnostics.Conditional("SESSION_SCENE_CONTROLLER_LOGOUT")]
    private static void Logout(object message) {
        Debug.Log(message);
    }

    [System.Diagnostics.Conditional("SESSION_SCENE_CONTROLLER_LOGOUT")]
    private static void Logout(object message, UnityEngine.Object context) {
        Debug.Log(message, context);
    }
}
