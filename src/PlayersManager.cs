/*
 * A lazily created, process-wide singleton that holds the data shared by battle components. It
 * stores per-peer statuses and controllers, per-slot battle statuses and mission counts, mission
 * data and results. AddPlayerStatus requires session to be set and the peer to be in the lobby.
 * AddPlayerControllers also seeds that slot's battle status and mission count. Battle statuses are
 * synced through session packets. Clear resets almost everything between battles, while
 * missionDataReset clears only the mission fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// Playerがゲーム終了時に持っているデータを渡す
public class PlayersManager {
	public SessionController session;
	public BattleSceneController scene;
	// プレイヤー名と状態の連想配列
	public Dictionary<string, StatusInfo> playersStatus;
	// プレイヤー名とコントローラの連想配列
	public Dictionary<string, BattlePlayerController> playerControllers;

	// プレイヤーステータスクラス
	public struct BattleStatus{
		public float deadDuration;
		public float dashDuration;
		public float ladderDuration;
		public float InvincibleDuration;
		public float unrivalDuration;
		public float glideDuration;
		public bool tripleJump;
		public int barrierHP;
	}

	// バトルステータスのマネージメント
	// プレイヤー番号と状態
	public Dictionary<int, BattleStatus> battleStatus;
	// プレイヤー番号とミッションのカウント数
	public Dictionary<int, long> missionCounts;

	//バトル前に切断したプレイヤ番号 ゲーム終了時に結果を表示させないため
	public List<int> disConnectedSlot;

	public int battleID;
	public bool availableApi = false;
	public Dictionary<string, object> battleCoupon;

	/* ローカル変数 */
	public BattleParameter myParameter;		// ロビーで送られてきたデータ
	public StatusInfo myStatus;				// 自分のステータス

	// ミッション
	public BattleMissionData btlMissionData;	// ミッションデータ
	public BattleMissionSetting nowBtlMissionSetting;	// 現在進行中のミッションデータ
	public bool nowBattleFlg = false;							// バトル中か

	// バトル結果
	public Dictionary<int, BattleResult> battleResult;
	public struct BattleResult{
		public int rank;
		public int slot;
		public int cosplayID;
		public string name;
		public int stampNum;
		public bool myself;
	}

	public int TestMissionID;
	public int TestItemID;
	public int TestSpeedID;

	public int nextPlayerCount;

	public float playTime;

	public Dictionary<int,int> distanceRank;

	/// <summary>
	/// volatile makes a thread that sees a non-null reference outside the lock also see the fully
	/// constructed object.
	/// </summary>
	private static volatile PlayersManager instance__;
	private static System.Object syncRoot__ = new System.Object();
	private PlayersManager () {
		playersStatus = new Dictionary<string, StatusInfo>();
		playerControllers = new Dictionary<string, BattlePlayerController>();
		battleStatus = new Dictionary<int, BattleStatus>();
		missionCounts = new Dictionary<int, long> ();
		distanceRank = new Dictionary<int, int>();
		disConnectedSlot = new List<int>();
	}

	public static PlayersManager instance {
		get {
			if (instance__ == null) {
				lock (syncRoot__) {
					// Checked again inside the lock so that two threads arriving together create
					// only one instance.
					return instance__ ?? (instance__ = new PlayersManager());
				}
			}

			return instance__;
		}
	}

	/// <summary>
	/// プレイヤーステータスの追加
	/// </summary>
	public void AddPlayerStatus(StatusInfo info) {
		// 連続で二回以上Initializeするのを防ぐ
		// 例：プレイヤーの入室退室が連続で起こった場合
		if (playersStatus.ContainsKey(info.peerID)) return;

		// Peers missing from the lobby are ignored, and the slot is copied from the lobby entry.
		if(!session.lobbyMember.ContainsKey(info.peerID)) return;

		PeerInfo info2 = session.lobbyMember[info.peerID];
		info.slot = info2.slot;
		playersStatus.Add(info.peerID, info);
	}

	/// <summary>
	/// プレイヤーコントローラの追加
	/// </summary>
	public void AddPlayerControllers(string peerID, BattlePlayerController player) {
		// 連続で二回以上Initializeするのを防ぐ
		// 例：プレイヤーの入室退室が連続で起こった場合
		if (playerControllers.ContainsKey(peerID)) return;
		
		// The explicit zeroes match the struct defaults; tripleJump is left false.
		BattleStatus status = new BattleStatus();
		status.dashDuration = 0f;
		status.deadDuration = 0f;
		status.InvincibleDuration = 0f;
		status.ladderDuration = 0f;
		status.unrivalDuration = 0f;
		status.glideDuration = 0f;
		status.barrierHP = 0;

		// The indexer overwrites any status already held for this slot.
		battleStatus [player.slot] = status;
		missionCounts [player.slot] = 0;
		
		playerControllers.Add(peerID, player);
	}

	public void SendBattleStatus (int slot) {
		if (battleStatus.ContainsKey (slot)) {
			// Unknown slots are silently ignored.
			session.SendPacket (new BattleStatusPacket (slot, battleStatus[slot]));
		}
	}

	public void OnReceiveBattleStatus (int slot, BattleStatus status) {
		battleStatus [slot] = status;
		// On the server side, the stored status is passed on again through session.SendPacket.
		if (session.isServer) SendBattleStatus (slot);
	}

	/// <summary>
	/// プレイヤーリストを消去する
	/// </summary>
	public void Clear() {
		// session, scene, availableApi, battleCoupon and TestSpeedID are not reset here.
		playersStatus.Clear();
		playerControllers.Clear();
		battleStatus.Clear ();
		missionCounts.Clear ();
		distanceRank.Clear ();
		disConnectedSlot.Clear ();

		battleID = 0;
		myParameter = null;
		myStatus = null;
		btlMissionData = null;
		nowBtlMissionSetting = null;
		nowBattleFlg = false;
		battleResult = null;
		TestMissionID = 0;
		TestItemID = 0;
		nextPlayerCount = 0;
		playTime = 0.0f;
	}

	/// <summary>
	/// リザルト表示用にあるものをResetする
	/// </summary>
	public void ResetBattleStatus() {
		// Only missionCounts change; every controller's slot must already be in battleStatus or
		// the indexer throws.
		foreach (string key in playerControllers.Keys) {
			BattlePlayerController controller = playerControllers [key];
			BattleStatus status = battleStatus [controller.slot];
			battleStatus [controller.slot] = status;
			missionCounts [controller.slot] = 0;
		}
	}

	/// <summary>
	/// ミッション周りのデータ初期化
	/// </summary>
	public void missionDataReset() {
		// Player dictionaries are kept, unlike in Clear.
		btlMissionData = null;
		nowBtlMissionSetting = null;
		battleID = 0;
		playTime = 0.0f;
		nowBattleFlg = false;
	}
}
