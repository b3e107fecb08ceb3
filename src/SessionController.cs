/*
 * Runs a two-player peer-to-peer session through MultipeerController. One side acts as the server:
 * it hosts the lobby and accepts join requests. The other side acts as the client: it discovers
 * peers and asks to join. The native layer calls back through the IMultipeerDelegater methods,
 * which update status, lobbyMember, slot numbers and serverPeer and then raise the matching public
 * Action callbacks. Outgoing packets are framed by SendPacket as one id byte followed by the body,
 * and incoming buffers are split back into typed packets by ParsePacket and passed to game
 * callbacks. StartSession resets every table and sets the first status, so it has to run before
 * the rest.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;
using OnlineRunner;

public class SessionController : MonoBehaviour, IMultipeerDelegater
{

	public bool pluginLog = false;
	// 最大ロビー存在ユーザ数
	public const byte MaxLobbyMember = 2;
	// 自分の PeerID
	public const string DefaultMyPeerID = "Undefined.";

	// peerIDとPeerInfoのテーブル
	protected Dictionary<string, PeerInfo> peerInfoTable = new Dictionary<string, PeerInfo>();

	public bool running { get; protected set; }

	// サーバーならtrue（discoverer側）
	public bool isServer { get; set; }

	// 自分のピア情報
	public PeerInfo myPeerInfo { get; protected set; }

	// あっち側
	public PeerInfo serverPeer { get; protected set; }

	//ロビーにいる人
	public Dictionary<string, PeerInfo> lobbyMember { get; protected set; }

	private SessionStatus _status;
	public SessionStatus status
	{
		get { return _status;}
		// Every assignment raises onStatusChanged with the new value, even when the status is
		// unchanged, so listeners may see repeats.
		protected set {
			_status = value;
			// ステータス変更通知
			if(onStatusChanged != null)
			{
				onStatusChanged(value);
			}
		}
	}

	public System.Action<SessionStatus> onStatusChanged { get; set; }
	public System.Action<Dictionary<int, BattleMissionSetting>> onMissionReceive { get; set; }
	public System.Action<int> onChangeSeed { get; set; }
	public System.Action<int> areaSetting{ get; set; }
	public System.Action<int, bool> onReceiveBananaUse { get; set; }

	public System.Action<PeerInfo> onPeerAvailable { get; set; }		//ゲーム開始前
	public System.Action<PeerInfo>	onReceiveRequest { get; set; }
	public System.Action<PeerInfo> onPeerConnected { get; set; }

	public System.Action<string> onDeniedRequest { get; set; }

	public System.Action<string> onPeerUnavailable { get; set; }

	public System.Action<string> onPeerDisconnected { get; set; }

	public System.Action onLobbyChanged { get; set; }


	public System.Action<int, float> onGameReady { get; set; }

	public System.Action onInGame { get; set; }

	public System.Action<int> onLoadReady { get; set; }
	public System.Action<int , PlayersManager.BattleStatus> onReceiveBattleStatus { get; set; }
	public System.Action<byte> onRoundStart { get; set; }

	public System.Action<PeerInfo, byte, BinaryReader> onGamePacket { get; set; }
	public System.Action<BinaryReader, string> onMemberStatus {get;set;}
	public System.Action<int> onBananaDamage {get;set;}
	public System.Action onNextBattle { get; set; }
	public System.Action<int, long> onPartResult { get; set; }
	public System.Action<int, Vector3> onJump { get; set; }
	public System.Action<int, float> onLadder { get; set; }
	public System.Action<int, bool, float> onGlide { get; set; }
	public System.Action<int, bool, float> onSpin { get; set; }
	public System.Action<int, Vector3> onPosition { get; set; }
	public System.Action<int, Vector3> onDead { get; set; }
	public System.Action<int, long> onMissionCount { get; set; }
	public System.Action onPartEnd { get; set; }
	public System.Action onBattleEnd { get; set; }
	public System.Action<int, float> onUnrivalMode { get; set; }
	public System.Action<int, float> onRocketMode { get; set; }
	public System.Action<int, int> onSpeedChange { get; set; }	//バナナ
	public System.Action<int, int> onBarrier { get; set; }	//バリア

	public System.Action onBTDialogResultOK { get; set; }
	public System.Action onBTDialogResultNG { get; set; }

	/// <summary>
	/// Reset to false by StartSession and set to true only when an END_BATTLE packet is parsed.
	/// </summary>
	public bool normalFinish { get; set; }

	/// <summary>
	/// Holds the slot numbers from 1 to MaxLobbyMember that are currently taken. AddLobbyMember
	/// fills it, and OnPeerDisconnected frees the highest one.
	/// </summary>
	protected HashSet<int> usedSlot = new HashSet<int>();
	public HashSet<string> readyPeers { get; protected set; }		//ReadyButtonを押したピア

	/// <summary>
	/// Serverが管理しているlobbyMemberだけでは困る場合ははここから（主にPosingSceneで使用）
	/// </summary>
	/// <returns>The lobby member.</returns>
	public Dictionary<string, PeerInfo> getLobbyMember() { return lobbyMember; }


	/// <summary>
	/// Creates the lobby and ready collections in Awake, before Start or any StartSession call, so
	/// Clear and the delegate callbacks always find them non-null.
	/// </summary>
	void Awake()
	{
		lobbyMember = new Dictionary<string, PeerInfo>();
		readyPeers = new HashSet<string>();
	}

	void Start () {
		if (UnityEngine.Debug.isDebugBuild) {
			pluginLog = true;
		}

		status = SessionStatus.BeforeSession;
	}


	/// <summary>
	/// タイトルに戻る時必ず呼んでください。
	/// </summary>
	void OnDestroy()
	{
		MultipeerController.EndSession();
	}


	/// <summary>
	/// Besides the local tables, this also clears the PlayersManager singleton, so a new session
	/// starts with no player state left from the last one.
	/// </summary>
	private void Clear()
	{
		peerInfoTable.Clear();
		lobbyMember.Clear();
		readyPeers.Clear();
		usedSlot.Clear();

		PlayersManager.instance.Clear();
	}

	/// <summary>
	/// セッションを開始する
	/// </summary>
	/// <returns><c>true</c>, if session was started, <c>false</c> otherwise.</returns>
	/// <param name="asServer">サーバーならtrue</param>
	public virtual bool StartSession(bool asServer, string displayName)
	{
		// Clearing first drops peers, ready flags and taken slots left over from an earlier
		// session before any new slot is handed out.
		Clear();

		running = true;
		normalFinish = false;		// trueになると終了画面に遷移させてよしな設定

		isServer = asServer;
		string peerID = null;
		peerID = MultipeerController.BeginSession(asServer, displayName, "scr-l10n", this);
		// The id returned by BeginSession is replaced by the constant, so the local peer is always
		// keyed by DefaultMyPeerID. The LOBBY_INFO handler re-keys the local entry to the same
		// constant.
		peerID = DefaultMyPeerID;

		// Because peerID now holds the constant, this check returns false only when displayName is
		// null or empty.
		if (string.IsNullOrEmpty(peerID) || string.IsNullOrEmpty(displayName))
		{
			return false;
		}

		myPeerInfo = PeerInfo.MakePeerInfo(peerID, displayName);
		if (myPeerInfo == null)
		{
			return false;
		}
		//幹事
		if (isServer)
		{
			// The server takes the lowest free slot (1 after Clear), is its own serverPeer and
			// goes straight to InLobby. A client waits in Standby until RequetConnectTo is called.
			AddLobbyMember(myPeerInfo);
			serverPeer = myPeerInfo;
			status = SessionStatus.InLobby;
		}
		//一般
		else
		{
			status = SessionStatus.Standby;
		}
		return true;
	}

	public virtual void EndSession()
	{
		MultipeerController.EndSession();
		status = SessionStatus.BeforeSession;
	}

	/// <summary>
	/// Scans slots 1..MaxLobbyMember and takes the lowest one not in usedSlot. For example,
	/// usedSlot {1} gives slot 2, while {1,2} leaves newSlot at 0 and returns false with nothing
	/// changed. Dictionary.Add throws if the peerID is already in the lobby.
	/// </summary>
	protected bool AddLobbyMember(PeerInfo peerInfo)
	{
		//ロビーに入ったピアに空いているスロットのidを若い順に割り振る
		byte newSlot = 0;
		for(byte id = 1; id <= MaxLobbyMember; ++id)
		{
			if(usedSlot.Contains (id))
				continue;

			newSlot = id;
			break;
		}

		if(newSlot == 0)
			return false;

		peerInfo.slot = newSlot;
		usedSlot.Add(peerInfo.slot);

		//追加
		lobbyMember.Add(peerInfo.peerID, peerInfo);

		return true;
	}


	/// <summary>
	/// Builds PeerInfo objects on first use and caches them by peerID. It returns null for an empty
	/// id, or when MakePeerInfo fails, and caches nothing in those cases.
	/// </summary>
	public PeerInfo getPeerInfo(string peerID)
	{
		if(string.IsNullOrEmpty(peerID))
		{
			return null;
		}
		if(!peerInfoTable.ContainsKey(peerID))
		{
			// テーブルになければ作る
			string displayName = MultipeerController.GetPeerName(peerID);
			PeerInfo peerInfo = PeerInfo.MakePeerInfo(peerID, displayName);
			if(peerInfo == null)
			{
				return null;
			}
			peerInfoTable.Add(peerID, peerInfo);
		}
		return peerInfoTable[peerID];
	}

	/// <summary>
	/// Accepts a peer only if its display name has an underscore after at least one character,
	/// followed by a second underscore after at least one more character. For example, "a_b_c"
	/// passes, "_a_b" fails because the first index is 0, and "a__b" fails because searching "_b"
	/// finds index 0.
	/// </summary>
	private bool CheckPeerID(string peerID)
	{
		string peerName = MultipeerController.GetPeerName(peerID);
		if (string.IsNullOrEmpty(peerName))
		{
			return false;
		}
		int firstSplit = peerName.IndexOf('_');
		if (firstSplit <= 0)
		{
			return false;
		}

		firstSplit = peerName.Substring(firstSplit + 1).IndexOf('_');
		if (firstSplit <= 0)
		{
			return false;
		}

		return true;
	}

	#region IMultipeerDelegator
	/// <summary>
	/// Discovery is reported only on the client side; a server ignores available peers.
	/// </summary>
	void IMultipeerDelegater.OnPeerAvailable(string peerID)
	{
		if(CheckPeerID(peerID))
		{
			PeerInfo peerInfo = getPeerInfo(peerID);
			if(peerInfo != null)
			{
				// サーバー以外のときだけ通知する
				if(!isServer)
				{
					onPeerAvailable(peerInfo);
				}
			}
		}
	}

	/// <summary>
	/// Works only from Standby. The target is stored as serverPeer before any reply arrives, which
	/// is why OnConnectFailed and OnPeerUnavailable clear it again.
	/// </summary>
	public void RequetConnectTo(string peerID)
	{
		// standby の場合のみ接続要求を出す
		if(status != SessionStatus.Standby)
		{
			return;
		}


		PeerInfo peerInfo = getPeerInfo(peerID);
		if(peerInfo == null)
		{
			return;
		}

		MultipeerController.ConnectRequest(peerInfo.peerID);
		serverPeer = peerInfo;

		status = SessionStatus.WaitConnect;
	}

	/// <summary>
	/// Only the server forwards the request; AcceptConnectFrom and DenyConnectFrom are the public
	/// answers to it.
	/// </summary>
	void IMultipeerDelegater.OnReceiveRequest(string peerID)
	{
		PeerInfo peerInfo = getPeerInfo (peerID);
		if(isServer)
		{
			onReceiveRequest(peerInfo);
		}
	}

	/// <summary>
	/// Has effect only in InLobby, and a full lobby is denied here. The slot is not assigned yet;
	/// that happens in OnPeerConnected once the connection is made.
	/// </summary>
	public void AcceptConnectFrom(string peerID)
	{
		if (status != SessionStatus.InLobby)
		{
			return;
		}
		if (lobbyMember.Count >= MaxLobbyMember)
		{
			DenyConnectFrom(peerID);
			return;
		}
		MultipeerController.ConnectAccept(peerID);
		//サーバー側でConnectされた時にロビーに加えられる
	}

	public void DenyConnectFrom(string peerID)
	{
		MultipeerController.ConnectDeny(peerID);
	}

	// 接続要求が拒否された・失敗した
	void IMultipeerDelegater.OnConnectFailed(string peerID)
	{
		// Returns the client to Standby and forgets serverPeer, so RequetConnectTo can be called
		// again.
		status = SessionStatus.Standby;
		serverPeer = null;
		if(onDeniedRequest != null)
		{
			onDeniedRequest(peerID);
		}

	}

	void IMultipeerDelegater.OnPeerConnecting(string peerID)
	{

	}

	// Availableが無くなると WaitConnect を取り消す
	void IMultipeerDelegater.OnPeerUnavailable(string peerID)
	{
		// Cancels only a request that is still pending. onPeerUnavailable is raised in every
		// status.
		if (status == SessionStatus.WaitConnect)
		{
			status = SessionStatus.Standby;
			serverPeer = null;
		}

		if(onPeerUnavailable != null)
		{
			onPeerUnavailable(peerID);
		}
	}

	void IMultipeerDelegater.OnPeerDisconnected(string peerID)
	{
		if(isServer)
		{
			if (status.Equals(SessionStatus.InLobby))
			{
				// 抜けた人より後ろのスロットを詰める
				if (lobbyMember.ContainsKey(peerID))
				{
					// Moves every later slot down by one. For example, with slots 1 and 2, if the
					// peer in slot 1 leaves, the other peer becomes slot 1.
					byte disconnectSlot = lobbyMember[peerID].slot;

					var changeTarget =
						from kv in lobbyMember
						where kv.Value.slot > disconnectSlot
						select kv.Value;

					foreach (PeerInfo peerInfo in changeTarget)
					{
						peerInfo.slot--;
					}
					// Count is read before the leaver is removed, so it equals the highest slot in
					// use. With two members it is 2, and slot 2 is freed.
					int highestUsedSlot = lobbyMember.Count;
					usedSlot.Remove(highestUsedSlot);
				}
			}

			// On the server, removal and the lobby broadcast happen in any status; reopening for
			// new peers happens only while in the lobby.
			lobbyMember.Remove(peerID);
			readyPeers.Remove(peerID);				//抜けた人のreadyを削除
			SendPacket(new LobbyInfoPacket(lobbyMember));
			if (status.Equals(SessionStatus.InLobby))
			{
				//抜けたらまた来れるように明示的に受付にする
				SwitchSessionAvailable(true);
			}

		} else
		{
			// A client only drops the peer locally; its authoritative lobby comes from the
			// server's LOBBY_INFO packets.
			lobbyMember.Remove(peerID);
		}

		if(onPeerDisconnected != null)
		{
			onPeerDisconnected(peerID);
		}
	}

	void IMultipeerDelegater.OnPeerConnected(string peerID)
	{
		PeerInfo peerInfo = getPeerInfo(peerID);

		//見つからない
		if(peerInfo == null){
			return;
		}
		if(isServer)
		{
			// A peer that connects into a full lobby is denied after 0.5 seconds rather than at
			// once, because it is not fully connected at this point.
			if(lobbyMember.Count >= MaxLobbyMember)
			{
				//ロビーが最大人数になっていた場合は拒否する (ここを通過したタイミングでは接続されていないので 0.5秒待つ)
				StartCoroutine(DelayProcedure(0.5f, () => {
					DenyConnectFrom(peerID);
				}));
			}
			else
			{
				// The peer gets a slot before onPeerConnected is raised, so handlers see its slot
				// number. Reaching MaxLobbyMember closes the session to further joins.
				AddLobbyMember(peerInfo);

				// ロビー参加通知
				onPeerConnected(getPeerInfo(peerID));

				if(lobbyMember.Count >= MaxLobbyMember)
				{
					//最大人数の場合は受付を止める
					SwitchSessionAvailable(false);
				}


				//Connection Mapができる以前にここを通過すると、全員のスロット情報を送ることができない
				// そのため、少し待ってから送信する
				StartCoroutine(DelayProcedure(0.5f, () => {
					// Broadcast after a short wait so that all connected peers receive every
					// member's slot.
					SendPacket(new LobbyInfoPacket(lobbyMember));
				}));
			}

		}

	}

	/// <summary>
	/// Runs as a coroutine on this MonoBehaviour, so a pending action is dropped if the object is
	/// destroyed or its GameObject is deactivated before the wait ends.
	/// </summary>
	IEnumerator DelayProcedure(float waitSeconds, System.Action action)
	{
		yield return new WaitForSeconds(waitSeconds);
		action();
		yield break;
	}
	#endregion

	#region  server
	public void SwitchSessionAvailable(bool isAvailable)
	{
		// セッションへの参加の受付を切り替える
		MultipeerController.SetSessionAvailable(isAvailable);
	}

	#endregion
	#region  server & client共通
	/// <summary>
	/// Frames each packet as one id byte followed by whatever packet.Write produces. A null packet
	/// sends nothing.
	/// </summary>
	public virtual void SendPacket (Packet packet)
	{

		if(packet == null)
		{
			return;
		}
		using (MemoryStream ms = new MemoryStream ())
		{
			using (BinaryWriter bw = new BinaryWriter (ms))
			{
				// The id has to come first, because ParsePacket reads one byte as the id before
				// handing the reader to the packet constructor.
				bw.Write((byte)packet.id);
				packet.Write (bw);
				bw.Flush ();
				MultipeerController.SendData(ms.ToArray());
			}
		}
	}

	/// <summary>
	/// One buffer may carry several packets back to back, so parsing repeats until the stream ends.
	/// Data from a peer that getPeerInfo cannot resolve is dropped whole.
	/// </summary>
	void IMultipeerDelegater.OnReceiveData(string peerID, byte[] data)
	{
		using (MemoryStream ms = new MemoryStream (data))
		{ using (BinaryReader br = new BinaryReader (ms))
			{
				PeerInfo peerInfo = getPeerInfo(peerID);
				if(peerInfo != null)
				{
					while (br.BaseStream.Position < br.BaseStream.Length)
					{
						ParsePacket(peerInfo, br);
					}
				}
			}
		}
	}
	#endregion
	#region  パース
	private void ParsePacket(PeerInfo peerInfo, BinaryReader reader)
	{
		if(peerInfo == null)
		{
			return;
		}

		Packet.ID packetID = (Packet.ID)(reader.ReadByte ());

		// A client accepts packets only from the peer stored as serverPeer; a server accepts from
		// any peer.
		if(!isServer && !peerInfo.peerID.Equals( serverPeer.peerID))
		{
			//サーバー以外からのデータ
			return;
		}

		switch (packetID)
		{
		// サーバー -> クライアント
		case Packet.ID.LOBBY_INFO:
			// The client's lobby is replaced outright by the server's copy, including every
			// member's slot.
			LobbyInfoPacket lobbyInfoPacket = new LobbyInfoPacket(reader, peerInfo.peerID);
			lobbyMember = lobbyInfoPacket.lobbyMember;
			if(status == SessionStatus.WaitConnect)
			{
				//ロビーの情報を受け取るとロビーに入ったことにする
				status = SessionStatus.InLobby;
			}

			//自分のエントリを自分のPeerIDで登録し直す
			var info = lobbyMember.Find(kv => kv.Value.userID == myPeerInfo.userID);
			PeerInfo targetPeer =  info.Value;
			lobbyMember.Remove(targetPeer.peerID);
			targetPeer.peerID = SessionController.DefaultMyPeerID;
			lobbyMember.Add(targetPeer.peerID, targetPeer);


			if(onLobbyChanged != null)
			{
				onLobbyChanged();
			}
			break;

			// サーバー -> クライアント
		case Packet.ID.IN_GAME:
			//ゲーム開始
			if (isServer)
				return;
			if(onInGame != null)
				onInGame();
			break;

		//	データの受け渡し
		case Packet.ID.MISSION_INFO:
			{
				MissionInfoPacket missionInfoPacket = new MissionInfoPacket(reader);
				if(onMissionReceive != null)
				{
					onMissionReceive(missionInfoPacket.missionSettings);
				}
				break;
			}
		case Packet.ID.GAME_READY:
			// シーン移動の時間
			{
				GameReadyPacket gameReadyPacket = new GameReadyPacket(reader);
				if(onGameReady != null)
				{
					onGameReady(gameReadyPacket.slot, gameReadyPacket.time);
				}
				break;
			}

			// サーバー <-> クライアント
			// プレイヤーのステータス（名前、アイコン）
		case Packet.ID.MEMBER_STATUS:
			{
				if(onMemberStatus!=null)
				{
					onMemberStatus(reader, peerInfo.peerID);
				}
				break;
			}
			//ステータスを更新
		case Packet.ID.BATTLE_STATUS:
			{
				BattleStatusPacket battleStatusPacket = new BattleStatusPacket(reader);
				if(onReceiveBattleStatus!=null)
				{
					onReceiveBattleStatus(battleStatusPacket.slot, battleStatusPacket.status);
				}
				break;
			}

		case Packet.ID.AREA_INFO:
			{
				AreaInfoPacket areaInfoPacket = new AreaInfoPacket(reader);
				// The callback is copied into a local before the null check, so the check and the
				// call use the same delegate.
				var looper = areaSetting;
				if(looper != null)
					looper(areaInfoPacket.areaID);
				break;
			}
		case Packet.ID.STAGE_INFO:
			{
				StageInfoPacket stageInfoPacket = new StageInfoPacket(reader);
				var looper = onChangeSeed;
				if(looper != null)
					looper(stageInfoPacket.seed);
				break;
			}
		case Packet.ID.BANANA:
			{
				BattleBananaPacket bananaPacket = new BattleBananaPacket(reader);
				if(onReceiveBananaUse != null)
					onReceiveBananaUse(bananaPacket.use_slot, bananaPacket.large);
				break;
			}
		case Packet.ID.BANANA_DAMAGE:
			{
				BananaDamagePacket packet = new BananaDamagePacket(reader);
				if(onBananaDamage != null) {
					onBananaDamage(packet.slot);
				}
				break;
			}
			// バトルシーンのロード完了報告
		case Packet.ID.LOAD_READY:
			{
				LoadReadyPacket loadReadyPacket = new LoadReadyPacket(reader);
				if(onLoadReady != null)
				{
					onLoadReady(loadReadyPacket.index);
				}
				break;
			}
		case Packet.ID.NEXT_BATTLE:
			{
				if(onNextBattle != null)
				{
					onNextBattle();
				}
				break;
			}
		case Packet.ID.PART_RESULT:
			{
				PartResultPacket partResultPacket = new PartResultPacket(reader);
				if(onPartResult != null)
				{
					onPartResult(partResultPacket.slot, partResultPacket.count);
				}
				break;
			}
		case Packet.ID.JUMP:
			{
				JumpPacket jumpPacket = new JumpPacket(reader);
				if(onJump != null)
				{
					onJump(jumpPacket.slot, jumpPacket.position);
				}
				break;
			}
		case Packet.ID.GLIDE:
			{
				GlidePacket glidePacket = new GlidePacket(reader);
				if(onGlide != null)
				{
					onGlide(glidePacket.slot, glidePacket.enable, glidePacket.glideTime);
				}
				break;
			}
		case Packet.ID.SPIN:
			{
				SpinPacket spinPacket = new SpinPacket(reader);
				if(onSpin != null)
				{
					onSpin(spinPacket.slot, spinPacket.enable, spinPacket.time);
				}
				break;
			}
		case Packet.ID.POSITION:
			{
				BattlePositionPacket positionPacket = new BattlePositionPacket(reader);
				if(onPosition != null) {
					onPosition(positionPacket.slot, positionPacket.position);
				}
				break;
			}
		case Packet.ID.DEAD:
			{
				DeadPacket deadPacket = new DeadPacket(reader);
				if(onDead != null)
				{
					onDead(deadPacket.slot, deadPacket.position);
				}
				break;
			}
		case Packet.ID.MISSION_COUNT:
			{
				MissionCountPacket missionCountPacket = new MissionCountPacket(reader);
				if(onMissionCount != null)
				{
					onMissionCount(missionCountPacket.slot, missionCountPacket.count);
				}
				break;
			}
		case Packet.ID.PART_END:
			{
				if(onPartEnd != null)
				{
					onPartEnd();
				}
				break;
			}
		case Packet.ID.UNRIVAL_MODE:
		{
			UnrivalModePacket unrivalModePacket = new UnrivalModePacket(reader);
			if(onUnrivalMode != null)
			{
				onUnrivalMode(unrivalModePacket.slot, unrivalModePacket.duration);
			}
			break;
		}
		case Packet.ID.ROCKET_MODE:
		{
			RocketModePacket rocketModePacket = new RocketModePacket(reader);
			if(onRocketMode != null)
			{
				onRocketMode(rocketModePacket.slot, rocketModePacket.duration);
			}
			break;
		}
		//バナナ
		case Packet.ID.SPEED_CHENGE:
		{
			SpeedChengePacket speedChengePacket = new SpeedChengePacket(reader);
			if(onSpeedChange != null)
			{
				onSpeedChange(speedChengePacket.slot, speedChengePacket.speed);
			}
			break;
		}
		case Packet.ID.END_BATTLE:
			// normalFinish is set before onBattleEnd runs, so handlers already see it as true.
			normalFinish = true;
			if(onBattleEnd != null)
		{
			onBattleEnd();
		}
			break;
			case Packet.ID.LADDER:
			{
				LadderPacket ladderPacket = new LadderPacket(reader);
				if(onLadder != null)
				{
					onLadder(ladderPacket.slot, ladderPacket.duration);
				}
				break;
			}

			//バリア
		case Packet.ID.BARRIER:
		{
			BarrierPacket barrier = new BarrierPacket(reader);
			if(onBarrier != null)
				onBarrier(barrier.slot, barrier.barrier);
			break;
		}
		};

	}
	#endregion

	#region デバッグ用

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are compiled out unless
	/// SCENE_CONTROLLER_LOGOUT is defined. Even when they are kept, the method returns at once
	/// outside debug builds.
	/// </summary>
	[System.Diagnostics.Conditional("SCENE_CONTROLLER_LOGOUT")]
	public void LogLobby()
	{
		if (!UnityEngine.Debug.isDebugBuild)
			return;

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("現在ロビーには{0}人います。", lobbyMember.Count);
		foreach (string peerID in lobbyMember.Keys)
		{
			sb.AppendFormat("\n    {0}: {1}", lobbyMember[peerID].slot, lobbyMember[peerID].toString());
		}
	}

	[System.Diagnostics.Conditional("SCENE_CONTROLLER_LOGOUT")]
	public void LogReady()
	{
		if (!UnityEngine.Debug.isDebugBuild)
			return;

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("readyになったピア {0}", readyPeers.Count);

		foreach (string peerID in readyPeers)
		{
			sb.Append("\n    ");
			PeerInfo peerInfo = getPeerInfo(peerID);
			sb.Append(peerInfo.ToString());
		}
	}

	[System.Diagnostics.Conditional("SCENE_CONTROLLER_LOGOUT")]
	private static void Logout(object message)
	{
	}

	[System.Diagnostics.Conditional("SCENE_CONTROLLER_LOGOUT")]
	private static void Logout(object message, UnityEngine.Object context)
	{
	}
	#endregion

	#region IMultipeerDelegater Buy Tickets
	void IMultipeerDelegater.ReceiveBTDialogResult(string resultCode)
	{
		// A positive code raises onBTDialogResultOK, and zero or a negative code raises
		// onBTDialogResultNG. int.Parse throws a FormatException on text that is not an integer.
		if (int.Parse( resultCode) > 0)
		{
			onBTDialogResultOK();
		}
		else
		{
			onBTDialogResultNG();
		}
	}
	#endregion
	// デバッグ用
	public void DebugAddMember(PeerInfo info, bool isServer) {
		// Works only in debug builds. The isServer parameter here hides the property and only
		// decides whether info also becomes myPeerInfo.
		if (UnityEngine.Debug.isDebugBuild) {
			AddLobbyMember(info);
			if (isServer) {
				myPeerInfo = info;
			}
		}
	}

	public  void GameStartStatus() {
		// Entering InRound and closing availability keeps new peers out during play. It also means
		// OnPeerDisconnected no longer compacts slots or reopens the session.
		status = SessionStatus.InRound;
		SwitchSessionAvailable(false);
	}

	public void OnPeerSearchFinished(string message)
	{
	}

	public void OnPeerStarted(string message)
	{
	}

	public void OnServerConnected(string message)
	{
	}

	public void OnServerDisconnected(string message)
	{
	}

	public void OnServerStarted(string message)
	{
	}
}
