/*
 * Shows the per-round battle result dialog, then either starts the next round or, after the final
 * round, totals stamps across all rounds and moves to the final result scene. Initialize fills the
 * ranking rows from the round's sorted results and hooks the session's battle-end callback. Update
 * reveals the close button after one second, but in the final round only on the server. Pressing
 * the button runs PartResultEnd: a non-final round bumps the round counter and reloads Battle,
 * while the final round runs CalcResult, whose server side posts the totals through TotalResult,
 * sends a battle-end packet and loads BattleResult. A client in the final round loads BattleResult
 * on its press only if OnBattleEnd has already set battleEnd.
 */
using static Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// バトルパートのリザルト
/// </summary>
public class BattlePartResult : DialogBase
{
	//*** FieldorProperty(unity) ***//
	public UISprite BattleNum1;
	/// <summary>
	/// One row per ranked player; Initialize indexes it by sort position, so it needs at least as
	/// many entries as the round has results.
	/// </summary>
	public BattleResultList[] PlayersRanking;

	// 最大人数
	const int PLAYER_MAX = 4;

	//*** FieldorProperty ***//
	SessionController session;
	GameObject button;

	/// <summary>
	/// Seconds since Start; Update compares it with one second before showing the close button.
	/// </summary>
	float touchTime;
	/// <summary>
	/// Comma-separated user ids and stamp totals, built by CalcResult in rank order and posted by
	/// TotalResult; entries line up by position, e.g. "12,34" with "5,3".
	/// </summary>
	string userIDs = string.Empty;
	string pointData = string.Empty;
	/// <summary>
	/// One-based round number, missionNowCount + 1.
	/// </summary>
	int misCnt;

	Dictionary<int, int> stamps;    // キー:スロットNo, 値:スタンプ数の辞書
	/// <summary>
	/// Set by OnBattleEnd once the session reports the end of the battle.
	/// </summary>
	bool battleEnd;
	bool pushButton;	//ボタン待機用

	//*** MethodorFunctions(TestStart~TestEnd) ***//

	protected override void Awake()
	{
		// GameObject.Find searches the whole scene, while the texts are written to children of
		// this transform, so both the scene object and the child labels must exist.
		GameObject obj = GameObject.Find("Label1");	// モーダルウィンドウ表示用にダイアログを再利用しているので画面名から判定
		if (obj) {
			// モーダルウィンドウ
			UILabel title = this.transform.Find("Label1").GetComponent<UILabel>();
			UILabel message = this.transform.Find("Label2").GetComponent<UILabel>();
			title.text = L10n.Get("BluetoothをONにしてから、\nもういちどおためしください。");
			message.text = L10n.Get("「設定」>「Bluetooth」の順にタップし、\nBluetoothをONにします。\n※ご使用の機器によって異なる場合があります。");
		}
        GameObject obj2 = GameObject.Find("Label11");
        if (obj2)
        {
            // モーダルウィンドウ
            UILabel title = this.transform.Find("Label11").GetComponent<UILabel>();
            UILabel message = this.transform.Find("Label12").GetComponent<UILabel>();
            title.text = L10n.Get("たいせん募集した人のせつぞくが\n切れてしまいました。");
            message.text = L10n.Get("メニューページへもどります");
        }
    }

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Start()
	{
		// The button stays hidden until Update or OnBattleEnd shows it.
		this.button = this.gameObject.transform.Find("ButtonClose").gameObject;
		UIEventListener.Get(this.button).onClick = PartResultEnd;
		this.button.SetActive(false);

		this.touchTime = 0f;

		// 3秒後にBGM切替（暫定対応）
		StartCoroutine("PlayDelayedBattleBGM", 3f);
	}

	/// <summary>
	/// 初期表示データセット
	/// </summary>
	public void Initialize()
	{	
		session = RefCache.Get<SessionController>("SessionController");

		if (session)
		{
			// Routes the session's end notice to OnBattleEnd; without a session the callback is
			// never hooked.
			session.onBattleEnd = OnBattleEnd;
		}

		//1. 回数最大数から全員分情報取得
		PlayersManager manager = PlayersManager.instance;
		BattleMissionData BtlMisDat = manager.btlMissionData;
		// e.g. missionNowCount 0 gives misCnt 1 and the title sprite result1_ttl_jp.
		misCnt = BtlMisDat.missionNowCount + 1;

		// BATTLE1等のスプライト変更
		// ATLASに画像が登録されていないので暫定対応
		BattleNum1.spriteName = String.Format("result{0}_ttl_jp", misCnt);

		int rankCnt = 0;

		List<BattleMissionData.BattleResultOne> SortBtlRes = BtlMisDat.getBattleResultRankSort(misCnt); //リザルトを数値順にソートして取得

		foreach (BattleMissionData.BattleResultOne BtlResOne in SortBtlRes)
		{
			//アクティブ設定
			PlayersRanking[rankCnt].gameObject.SetActive(true);
			// userRank is zero-based, so the row receives 1 for first place.
			PlayersRanking[rankCnt].SetParam(BtlResOne.userNickName, BtlResOne.stampCnt, BtlResOne.userCosId,
				BtlResOne.missionValue, manager.nowBtlMissionSetting.mission_type_id, BtlResOne.slot,
				BtlResOne.peerId, BtlResOne.userRank+1, manager.nowBtlMissionSetting.unit_type );

			rankCnt++;

            // Only the local player's row triggers the rank voice, delayed two seconds.
            if (BtlResOne.peerId.Equals(manager.myStatus.peerID))
            {
				AudioUtil.PlayDelayedVoice(String.Format("battle_rank_{0}", BtlResOne.userRank + 1), 2f);
			}
		}

		// バトル終了SE
		AudioPlayer.PlayOneShotBGM("Jingle_BattlePartResult");
	}

	/// <summary>
	/// Started by name from Start, so renaming this method stops the BGM switch without a compile
	/// error.
	/// </summary>
	private IEnumerator PlayDelayedBattleBGM(float delayed)
	{
		yield return new WaitForSeconds(delayed);
		AudioPlayer.StopBGM();
		AudioPlayer.PlayBGM("Battle");
	}

	/// <summary>
	/// 実行処理
	/// </summary>
	protected override void Update()
	{
		//ボタンを押すまでの猶予
		this.touchTime += Time.deltaTime;

		// 一定時間タッチされたら
		if (1f < this.touchTime && !button.activeSelf)
		{
			// Final round when the next count reaches the maximum, e.g. missionNowCount 1 with
			// missionMaxCount 2; there only the server gets the button here, and clients get it
			// from OnBattleEnd.
			PlayersManager manager = PlayersManager.instance;
			// 現在のミッション番数＋１（１回目の場合回数カウントは０　最大回数２の場合は回数カウントは０　→　２回目が決勝戦）
			if ((manager.btlMissionData.missionNowCount + 1) >= manager.btlMissionData.missionMaxCount)
			{
				// 現在のスロットが0（サーバー役）の場合（決勝戦の場合）
				if (session.isServer && !button.activeSelf && !pushButton)
				{					
					button.SetActive(true);
				}
				return;
			}
			else
			{
				// 決勝戦以外の場合
				if (!pushButton)
				{
					button.SetActive(true);
				}
			}
		}

		// ボタンが押されたらボタンを非表示にする
		if (pushButton)
		{
			button.SetActive(false);
		}
	}

	/// <summary>
	/// 表示するメッセージをセット
	/// </summary>
	/// <param name="displayText">メッセージ</param>
	public void Display(string displayText)
	{
		UILabel label = this.transform.Find("Text").GetComponent<UILabel>();
		label.text = displayText;
	}

	/// <summary>
	/// リザルト終了ボタン押下
	/// </summary>
	/// <param name="go">The go.</param>
	public void PartResultEnd(GameObject go)
	{
		//決め打ち再生
		AudioPlayer.PlaySE("Select");

		// Set first so Update and OnBattleEnd stop showing the button again.
		pushButton = true;
		//パート終了処理

		// 現在のミッション番数＋１（１回目の場合回数カウントは０　最大回数２の場合は回数カウントは０　→　２回目が決勝戦）
		PlayersManager manager = PlayersManager.instance;
		if ((manager.btlMissionData.missionNowCount + 1) >= manager.btlMissionData.missionMaxCount)
		{
			//最終リザルトへシーン移動する直前にダイアログを消しておく
			this.DisableDialog();

			//決勝戦の場合はリザルトを反映させ、シーン移動
			CalcResult();

			// The server moves on from TotalResult; a client moves on here only if the end notice
			// already arrived.
			if (!session.isServer && battleEnd)
			{
				// 決勝戦が既に終了していれば最終リザルトへ進む
				SceneLoader.LoadLevel("BattleResult");
			}
		}
		else
		{
			//シーン移動する直前にダイアログを消しておく
			this.DisableDialog();

			// 決勝戦以外の場合はミッション番数をインクリメントし、シーン移動
			manager.playerControllers.Clear();
			// Clearing controllers and bumping the count before reloading Battle lets the reloaded
			// scene see the next round number.
			manager.btlMissionData.missionNowCount++;

            SceneLoader.LoadLevel("Battle");
		}

	}

	/// <summary>
	/// リザルトを反映させる
	/// </summary>
	private void CalcResult()
	{

		//決勝戦のリザルト算出
		stamps = new Dictionary<int, int>();	//キー:スロットNo, 値:スタンプ数の辞書
		PlayersManager manager = PlayersManager.instance;
		Dictionary<int, Dictionary<int, BattleMissionData.BattleResultOne>> resuitData = manager.btlMissionData.battleResult;

		//切断者を除いた参加者の辞書を作る
		for (int i = 1; i <= manager.playersStatus.Count; ++i)
		{
			//切断者の場合は何もしない
			if (manager.disConnectedSlot.Contains(i)) continue;

			// Seeding each connected slot with 0 lets the += below find its key and keeps
			// zero-stamp players in the ranking.
			stamps.Add(i, 0);
		}

		//参加者のスタンプ数を集計
		foreach (int stampSet in resuitData.Keys)
		{
			// Dictionary配列を使い、各スロットのスタンプ数（理想だが・・・・）
			foreach (int slotNo in resuitData[stampSet].Keys)
			{
				//切断者は処理外。
				if (manager.disConnectedSlot.Contains(slotNo))continue;

				// Sums stampCnt for each slot over every round stored in battleResult.
				stamps[slotNo] += resuitData[stampSet][slotNo].stampCnt;
			}
		}

		// 集計が済んだらスタンプを大きい順に並び変え
		var stampsOrder = stamps.Select(p => new { p }).OrderByDescending(pair => pair.p.Value).Select(pair => pair.p);

		//念のためクリアしておく
		manager.battleResult = new Dictionary<int, PlayersManager.BattleResult>();

		// Dense ranking: rank rises only when the total drops, e.g. totals 5,5,3,0 give ranks
		// 0,0,1,2; since lastStamp starts at 0, leading totals of 0 keep rank 0.
		int lastStamp = 0;
		int rank = 0;

		foreach (var stamp in stampsOrder)
		{
			//ランク更新
			//スタンプが同数の場合はランクを変更しない。
			//被ったスタンプの場合は該当プレイヤーをスキップする為に include だと差分発生
			if (lastStamp != 0 && lastStamp != stamp.Value) rank++;

			//該当プレイヤの情報を探す
			var status = manager.playersStatus.Values.FirstOrDefault(p => p.slot == stamp.Key);

			// Slots without a status or lobby entry are skipped without updating lastStamp.
			if (status == null) continue;

			if (!session.lobbyMember.ContainsKey(status.peerID)) continue;

			var peerInfo = session.lobbyMember[status.peerID];

			//リザルトデータに反映
			var result = new PlayersManager.BattleResult()
			{
				myself = (status.userID == session.myPeerInfo.userID),
				rank = rank,
				slot = stamp.Key,
				cosplayID = status.cosplayID,
				name = peerInfo.displayName,
				stampNum = stamp.Value,
			};
			manager.battleResult.Add(result.slot, result);				// 反映

			StatusInfo plStatus = manager.playersStatus[status.peerID];
			userIDs += String.Format("{0},", plStatus.userID);
			pointData += String.Format("{0},", stamp.Value);

			lastStamp = stamp.Value;
		}

		// Drops the trailing comma left by the loop.
		userIDs = userIDs.Remove(userIDs.Length - 1);
		pointData = pointData.Remove(pointData.Length - 1);

		//集計が終わったらサーバーで更新通信を開始する
		if (session.isServer)
		{
			// Only the server posts the totals; started by name, so the string must match the
			// method.
			StartCoroutine("TotalResult");
		}
	}

	/// <summary>
	/// サーバーでのバトル結果の取りまとめ
	/// </summary>
	/// <returns></returns>
	private IEnumerator TotalResult()
	{
		PlayersManager manager = PlayersManager.instance;

		// Waits until no other call holds the availableApi flag, then holds it during the send.
		while (manager.availableApi)
		{
			yield return null;
		}

		Dictionary<string, string> dataSet = new Dictionary<string, string>()
		{
			{"battle_id", manager.battleID.ToString()},
			{"rank_data", userIDs},
			{"point_data", pointData},
		};

		//最終決戦結果の集計
		RequestController request = RequestController.Create(RequestApi.BattleFinalHistory, dataSet);

		//api通信中のフラグ管理
		manager.availableApi = true;

		//結果送信
		yield return StartCoroutine(request.SendRequest());

		manager.availableApi = false;

		//エラーコードの確認
		if (request.error)
		{
			//エラーが発生したら・・・エラー処理
			GameObject err = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/Battle/Error/SessionDisconnect")) as GameObject;
			// On failure the disconnect dialog appears under UI Root and the coroutine stops, so
			// no end packet or scene change follows.
			err.transform.parent = GameObject.Find("UI Root").transform;
			err.transform.localScale = Vector3.one;
			err.SetActive(true);
			yield break;
		}

		// Sent only after the server accepted the totals.
		session.SendPacket(new BattleEndPacket());

		//０フレーム待機しないと最後のリザルト画面が1.04以前のバージョンと同じ順番に並べてから移動する（チラつく）
		yield return null;

		//バトル終了
		//目覚めたときの最終リザルト
		SceneLoader.LoadLevel("BattleResult");
	}

	/// <summary>
	/// バトル終了
	/// </summary>
	void OnBattleEnd()
	{
		// Recorded so that a later button press on a client loads BattleResult directly.
		battleEnd = true;

		//ダイアログ表示されていない（パートリザルト）状態でサーバーから終了通知が来たら
		//クリックしたときにシーン移動
		if (!pushButton)
		{
			button.SetActive(true);
		}
	}

	/// <summary>
	/// ダイアログの表示を消す
	/// </summary>
	public void DisableDialog()
	{
		//ボタン表示・非表示
		this.button = this.transform.Find("ButtonClose").gameObject;
		// Hides the close button, character, backgrounds and every ranking row before a scene
		// load.
		this.button.SetActive(false);

		//キャラクターと背景の消去
		GameObject chr = this.transform.Find("chr").gameObject;
		chr.SetActive(false);

		GameObject bg = this.transform.Find("ResultBG").gameObject;
		bg.SetActive(false);

		GameObject ttlbg = this.transform.Find("ResultTitleBG").gameObject;
		ttlbg.SetActive(false);

		//ランキング表の非表示置き換え
		foreach (BattleResultList ranking in PlayersRanking)
		{
			ranking.gameObject.SetActive(false);
		}
	}

	public void ResetDialog()
	{
	}
}
