/*
 * Stores mission settings by index, and per-battle player results in a two-level dictionary. To
 * record one battle, call initPlayerDatas, then setPlayerData once per slot, then setBattleResult.
 * setBattleResult files the current playerDatas under a battle number. The getters take a battle
 * number and read the entry at battleNum-1, so a battle stored under key 0 is read back as battle
 * 1.
 */
using System;
using System.Collections.Generic;


public class BattleMissionData
{
	/// <summary>
	/// One player's result in one battle. Inside playerDatas it is keyed by its slot.
	/// </summary>
	public struct BattleResultOne
	{
		public int userRank;
		public int stampCnt;
		public long missionValue;
		public string userNickName;
		public int userCosId;
		public int slot;
		public string peerId;
		public string userId;
	}

	/// <summary>ミッションの最大数</summary>
	public int missionMaxCount { get; set; }
	/// <summary>今行っているミッションの数</summary>
	public int missionNowCount { get; set; }

	public bool initialized;

	public Dictionary<int, BattleMissionData.BattleResultOne> playerDatas;

	/// <summary>
	/// The outer key is the number given to setBattleResult. The inner dictionary maps slot to that
	/// player's result.
	/// </summary>
	public Dictionary<int, Dictionary<int, BattleMissionData.BattleResultOne>> battleResult;

	/// <summary>バトルミッションの内容(ミッションの数)</summary>
	public Dictionary<int, BattleMissionSetting> btlMissionSetting = new Dictionary<int, BattleMissionSetting>();

	//内容をセットする
	public void setMissionSetting(int count, BattleMissionSetting setting){
		// Add throws ArgumentException if a setting already exists for this count.
		this.btlMissionSetting.Add(count,setting);
	}

	//今のミッションの内容が欲しいとき
	public BattleMissionSetting getNowMissionData(){
		// The indexer throws KeyNotFoundException when missionNowCount has no entry. A stored null
		// comes back as null.
		return (this.btlMissionSetting[this.missionNowCount]== null)?(null):(this.btlMissionSetting[this.missionNowCount]);
	}

	//指定したミッションの内容が欲しいとき
	public BattleMissionSetting getMisisonData(int num){
		return (this.btlMissionSetting[num]== null)?(null):(this.btlMissionSetting[num]);
	}

	//バトル結果のデータをセット
	public void initPlayerDatas(){//結果をセットする枠
		playerDatas = new Dictionary<int, BattleMissionData.BattleResultOne>();
	}

	public void setPlayerData(
		int slot,int rank,int stamp,
		long value,string name,int cosId,
		string peerId,string userId
	){
		BattleMissionData.BattleResultOne res;
		res.userRank = rank;
		res.stampCnt = stamp;
		res.missionValue = value;
		res.userNickName = name;
		res.userCosId = cosId;
		res.slot = slot;
		res.peerId = peerId;
		res.userId = userId;
		// playerDatas must exist before this call, so initPlayerDatas has to run first. Add throws
		// on a duplicate slot.
		this.playerDatas.Add(slot,res);
	}//バトル結果セット
	
	public void initBattleResult(){
		this.battleResult = new Dictionary<int, Dictionary<int, BattleMissionData.BattleResultOne>>();
	}
	
	public void setBattleResult(int battleNum){
		// Dictionary is a reference type, so this stores the playerDatas object itself. Call
		// initPlayerDatas before filling the next battle, or both battle keys share one
		// dictionary.
		this.battleResult.Add(battleNum,this.playerDatas);//バトル結果へ放り込む
	}
		
	//バトル結果取り出し<ランク順>
	public List<BattleMissionData.BattleResultOne> getBattleResultRankSort(int battleNum){
		//コピー
		Dictionary<int, BattleMissionData.BattleResultOne> ddd = new Dictionary<int, BattleMissionData.BattleResultOne>(
			this.battleResult[battleNum-1]
		);//値をコピー

		//順位手順
		int[] keys = new int[ddd.Count];//配列入れ物
		int[] values = new int[ddd.Count];//配列入れ物
		//開始時点キー
		ddd.Keys.CopyTo(keys,0);//キーをまず入れておく
		int count = 0;
		foreach(BattleMissionData.BattleResultOne aaa in ddd.Values){//ランク算出
			values[count] = aaa.userRank;//ランクをswapのため入れる
			count++;
		}
		// Sorts ranks ascending and reorders keys with them. Example: slot 1 has rank 3 and slot 2
		// has rank 1, so values [3,1] and keys [1,2] become [1,3] and [2,1], and slot 2 comes
		// first. Array.Sort is not stable, so the order of tied ranks is not guaranteed.
		Array.Sort<int,int>(values,keys);//ソート
		List<BattleMissionData.BattleResultOne> returnsss = new List<BattleMissionData.BattleResultOne>();
		for(int j=0;j<keys.Length;j++){
			returnsss.Add(ddd[keys[j]]);//返す
		}
		return returnsss;
	}
	
	//バトル結果取り出し<スロット指定>
	public BattleMissionData.BattleResultOne getResultPlayerData(int battleNum, int slot){
		//コピー
		Dictionary<int, BattleMissionData.BattleResultOne> ddd = new Dictionary<int, BattleMissionData.BattleResultOne>(
			this.battleResult[battleNum-1]
		);//値をコピー
		BattleMissionData.BattleResultOne returnResult = ddd.Find(r => r.Key == slot).Value;//指定のスロットを返す
		return returnResult;
	}
	//バトル結果取り出し<ランク指定>
	public BattleMissionData.BattleResultOne getResultPlayerDataRank(int battleNum, int rank){
		//コピー
		Dictionary<int, BattleMissionData.BattleResultOne> ddd = new Dictionary<int, BattleMissionData.BattleResultOne>(
			this.battleResult[battleNum-1]
		);//値をコピー
		//ランクで検索
		foreach(BattleMissionData.BattleResultOne aaa in ddd.Values){
			if(aaa.userRank == rank){
				return aaa;//見つかったら返す
			}
		}
		// Used when no player holds the requested rank. It throws KeyNotFoundException if there is
		// no slot 1.
		return ddd [1];//なかったらスロット1のデータ返す
	}
}
