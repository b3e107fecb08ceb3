/*
 * Builds the rows of the two battle result screens. BattleResultList fills one per-round ranking
 * row from values passed by the part result dialog, reading the mission type from PlayersManager.
 * BattleTotalResult, on its first Update, creates a ResultUserList row for each entry in
 * PlayersManager.battleResult, lays them out in the grid and gives the local player's coupon
 * number to the GaraponController; CloseResult then starts the garapon and hides the list. Coupon
 * numbers come from battleCoupon keys chosen by the gap between the connected player count and the
 * zero-based rank.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One row of the per-round ranking; SetParam writes name, stamp count, icon, mission value, slot,
/// role and rank sprites.
/// </summary>
public class BattleResultList : MonoBehaviour {
	public UILabel userName;
	public UILabel garaponNum;
	public UISprite cosIcon;
	public UISprite missionType;
	public UILabel missionCount;
	public UISprite playerNum;
	public UISprite userType;

	public UISprite rankSprite;
	// Use this for initialization
	void Start () {
	
	}


	/// <summary>
	/// Writes fixed values, cosplay id 2000 and a literal name, unlike SetParam.
	/// </summary>
	public void Initialize()
	{
		AtlasChangeCosplay.DrawCosplayId(this.cosIcon.gameObject, 2000, AtlasChangeCosplay.TYPE.Icon);
		userName.text = "hogehoge";
	}

	/// <summary>
	/// パートリザルト用各ユーザーパラメータセット
	/// </summary>
	/// <param name="name"></param>
	/// <param name="garaCnt"></param>
	/// <param name="cosId"></param>
	/// <param name="misCnt"></param>
	/// <param name="missionId"></param>
	/// <param name="slot"></param>
	/// <param name="peerId"></param>
	/// <param name="rank"></param>
	public void SetParam(string name, int garaCnt, int cosId, long misCnt, int missionId, int slot, string peerId, int rank)
	{
		userName.text = name;
		garaponNum.text = garaCnt.ToString();
		AtlasChangeCosplay.DrawCosplayId(this.cosIcon.gameObject, cosId, AtlasChangeCosplay.TYPE.Icon);
		// Appends the unit text for missionId after the number.
		missionCount.text = misCnt.ToString() +  Util.MissionUnitForBattle(missionId);

		PlayersManager manager = PlayersManager.instance;
		// The mission sprite comes from the current mission setting, not from the missionId
		// argument.
		int missionType = manager.nowBtlMissionSetting.mission_type_id;
		this.missionType.spriteName =string.Format("mission_{0}_jp", missionType);

		playerNum.spriteName = String.Format("ico_{0}p", slot.ToString());

		//パートリザルトでのの役職表示
		string leaderorRunner;
		// Leader icon only when peerId equals the literal text "peerID"; every other id gets the
		// runner icon. Rank is used as given, so callers pass the one-based place, e.g. 1 gives
		// ico_rank1.
		if (peerId.Equals("peerID"))
		{
			leaderorRunner = "ico_leader_jp";
		}
		else
		{
			leaderorRunner = "ico_runner_jp";
		}
		userType.spriteName = leaderorRunner;

		// ランクの表示
		rankSprite.spriteName = String.Format("ico_rank{0}", rank.ToString());
	}


    /// <summary>
    /// パートリザルト用各ユーザーパラメータセット
    /// </summary>
    /// <param name="name"></param>
    /// <param name="garaCnt"></param>
    /// <param name="cosId"></param>
    /// <param name="misCnt"></param>
    /// <param name="missionId"></param>
    /// <param name="slot"></param>
    /// <param name="peerId"></param>
    /// <param name="rank"></param>
    /// <param name="unitType"></param>
    public void SetParam(string name, int garaCnt, int cosId, long misCnt, int missionId, int slot, string peerId, int rank, Util.MissionUnitType unitType)
    {
        userName.text = name;
        garaponNum.text = garaCnt.ToString();
        AtlasChangeCosplay.DrawCosplayId(this.cosIcon.gameObject, cosId, AtlasChangeCosplay.TYPE.Icon);
        // The unit-type text is used as a format string with the count inserted, unlike the other
        // overload, which appends the unit.
        missionCount.text = String.Format(Util.MissionUnitFromUnitType(unitType), misCnt.ToString());

        PlayersManager manager = PlayersManager.instance;
        int missionType = manager.nowBtlMissionSetting.mission_type_id;
        this.missionType.spriteName = string.Format("mission_{0}_jp", missionType);

        playerNum.spriteName = String.Format("ico_{0}p", slot.ToString());

        //パートリザルトでのの役職表示
        string leaderorRunner;
        if (peerId.Equals("peerID"))
        {
            leaderorRunner = "ico_leader_jp";
        }
        else
        {
            leaderorRunner = "ico_runner_jp";
        }
        userType.spriteName = leaderorRunner;

        // ランクの表示
        rankSprite.spriteName = String.Format("ico_rank{0}", rank.ToString());
    }
}


/// <summary>
/// 最終結果組み立て
/// </summary>
public class BattleTotalResult : MonoBehaviour
{
	//*** FieldorProperty(unity) ***//
	public GaraponController garapon;
	public UIGrid grid;
	//*** FieldorProperty ***//

	bool initialized;

	//*** MethodorFunctions(TestStart~TestEnd) ***//

	// Use this for initialization
	void Start ()
	{
		// デバッグ用　テスターがデバッグ＋でタイトルバックを出してしまうので制限をかける
		Transform btn = transform.Find("DebugBtn");
		// The debug back button stays visible only in debug builds.
		if(btn && !Debug.isDebugBuild){
			btn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Initialize runs on the first Update, so battleResult is read as it stands on the first
	/// frame.
	/// </summary>
	void Update()
	{
		//初期化されていなかったら
		if (!this.initialized)
		{
			this.Initialize();
		}
	}

	/// <summary>
	/// リザルト一覧の枠を作る
	/// </summary>
	void Initialize()
	{
		PlayersManager mananger = PlayersManager.instance;
		
		//リザルトのデータ配列
		Dictionary<int, PlayersManager.BattleResult> results = mananger.battleResult;

		foreach (PlayersManager.BattleResult result in results.Values)
		{
			//リザルト配置
			GameObject userList = Instantiate(Resources.Load("Prefabs/Dialog/Battle/ResultUserList")) as GameObject;
			userList.transform.parent = this.grid.transform;
			userList.transform.localScale = new Vector3(1, 1, 1);

			//パラメータ置き換え
			ResultUserList resultUserList = userList.GetComponent<ResultUserList>();
			resultUserList.SetStatus(result.rank, result.slot, result.cosplayID, result.myself, result.name, result.stampNum);

			// Repositioned after each added row.
			grid.Reposition();

			//自分だったらガラポンの整理券を表示
			if (result.myself)
			{
				// Only the local player's coupon number is handed to the garapon.
				garapon.garaponCoupon = GetGaraponNo(result.rank);
			}
		}

		//BGM設定
		AudioPlayer.StopBGM();
		AudioPlayer.PlayOneShotBGM("Jingle_BattleTotalResult");

		//音声の再生
		AudioUtil.RandomPlayDelayedVoice(AudioUtil.Words.BattleTotalResult, 2f);

		// Set after all rows exist, so CloseResult ignores clicks until then.
		this.initialized = true;

		// 管理者側は端末操作可に
		this.garapon.btlTotalResult = true;
	}

	/// <summary>
	/// ガラポン券発券処理
	/// </summary>
	public void CloseResult()
	{
		//まだ初期化処理が終了していない場合は何もしない
		if (!this.initialized)
		{
			return;
		}

		AudioPlayer.PlaySE("Select");

		//ガラポンスタート
		garapon.GaraponStart();

		//埋もれているのでダイアログを消去
		this.gameObject.SetActive(false);
    }

	public void DebugBack()
	{
		SceneLoader.LoadLevel("Menu");
	}
	
	/// <summary>
	/// 整理券番号を取得する
	/// </summary>
	int GetGaraponNo(int rank)
	{
		var manager = PlayersManager.instance;
		// Connected players are the status count minus disconnected slots; with 4 players, rank 0
		// gives 4 - 0 = 4 and key rank1 while rank 3 gives case 1 and rank4; with 3 players rank 0
		// hits case 3 and rank2; other gaps return 0.
		var playersNum = manager.playersStatus.Count - manager.disConnectedSlot.Count;

		//参加者がDictionaryの並びになっているので参加人数と今処理中の順位から
		//参加者数（キー）を算出
		switch (playersNum - rank)
		{
			case 1: //4番目
                return manager.battleCoupon["rank4"].ToInt();

			case 2: //3番目
                return manager.battleCoupon["rank3"].ToInt();

			case 3: 
                return manager.battleCoupon["rank2"].ToInt();

			case 4: //1番目
                return manager.battleCoupon["rank1"].ToInt();

			default:
				return 0;
		}
	}
}

/// <summary>
/// One row of the final result list; SetStatus fills it from a PlayersManager.BattleResult entry.
/// </summary>
public class ResultUserList : MonoBehaviour
{
	public UISprite rank;
	public UISprite slotNo;
	public UISprite position;
	public UISprite icon;
	public UISprite bg;
	public UILabel nameLable;
	public UILabel stamp;
	public UILabel garaponNo;
	public GameObject yourself;

	/// <summary>
	/// Remembers the slot passed to SetStatus.
	/// </summary>
	public int slot;

	public void SetStatus(int rank, int slot, int cosplayID, bool myself, string name, int stampNum)
	{
		//順位背景スプライト差分
		this.rank.spriteName = string.Format("ico_rank{0}", rank+1);
		this.slotNo.spriteName = string.Format("ico_{0}p", slot);
		// Rank is zero-based here, so rank 0 picks ico_rank1 and listbox_1p; the stamp text below
		// keeps only what follows the first 11 characters of the formatted string, so that string
		// must be at least that long.
		this.bg.spriteName = string.Format("listbox_{0}p", rank+1);

		//リーダーとその他で分岐
		this.position.spriteName = (slot == 1) ? "ico_leader_jp" : "ico_runner_jp";

		//アイコン
		AtlasChangeCosplay.DrawCosplayId(icon.gameObject, cosplayID, AtlasChangeCosplay.TYPE.Icon);

		//お名前表示
		this.nameLable.text = name;

		//自分か判定
		this.yourself.SetActive(myself);

		//ガラポン整理券番号表示
		this.garaponNo.text = GetGaraponNo(rank);

		//スタンプの数（後ろの文字削る）
		this.stamp.text = L10n.Format("number/unit{0}{1}", stampNum, L10n.Get("こ")).Substring(11);

		//スロット番号記憶
		this.slot = slot;
	}

	/// <summary>
	/// Same key mapping as BattleTotalResult.GetGaraponNo, but returns the coupon as text and an
	/// empty string for unmatched gaps.
	/// </summary>
	string GetGaraponNo(int rank)
	{
		var manager = PlayersManager.instance;
		var playersNum = manager.playersStatus.Count - manager.disConnectedSlot.Count;

		//参加者がDictionaryの並びになっているので参加人数と今処理中の順位から
		//参加者数（キー）を算出
		switch (playersNum - rank)
		{
			case 1: //4番目
				return manager.battleCoupon["rank4"].ToString();

			case 2: //3番目
				return manager.battleCoupon["rank3"].ToString();

			case 3:
				return manager.battleCoupon["rank2"].ToString();

			case 4: //1番目
				return manager.battleCoupon["rank1"].ToString();
			default:
				return string.Empty;
		}
	}
}
