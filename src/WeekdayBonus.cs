/*
 * Holds a weekday bonus record with its periods and rate, and applies the rate to a value when the
 * bonus type matches. The parameterless constructor sets bonus_id to 0, so isBonus reports no
 * bonus and calcBonus returns Exp and Medal values unchanged.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
// 曜日ボーナス取得
public class WeekdayBonus : RecordBase<WeekdayBonus> {
	// ボーナスの種類
	public enum BonusIdType {
		Exp		= 1,
		Medal	= 2
	}

	// 曜日ボーナスマスターのID
	public int weekday_id {
		get;
		private set;
	}

	// 開始日
	public DateTime start_at {

		get;
		private set;
	}

	// 終了日
	public DateTime end_at {

		get;
		private set;
	}
	
	// ボーナス対象 1:EXP | 2: Medal
	public int bonus_id {

		get;
		private set;
	}

	// ボーナスレート
	public float rate {

		get;
		private set;
	}

	// ボーナス開始日
	public DateTime bonus_start_at {

		get;
		private set;
	}

	// ボーナス終了日
	public DateTime bonus_end_at {

		get;
		private set;
	}

	// 次回ランキング開始日
	public DateTime next_ranking_start_at {

		get;
		private set;
	}

	// 次回ランキングフラグ
	public bool is_next_ranking {

		get;
		private set;
	}

	public WeekdayBonus() {
		weekday_id				= 0;
		start_at				= new DateTime();
		end_at					= new DateTime();
		bonus_id				= 0;
		rate					= 0;
		bonus_start_at			= new DateTime();
		bonus_end_at			= new DateTime();
		next_ranking_start_at	= new DateTime();
		is_next_ranking			= false;
	}

	public WeekdayBonus(Dictionary<string, object> record) {
		weekday_id				= int.Parse(record["weekday_id"].ToString());
		start_at				= DateTime.Parse(record["start_at"].ToString());
		end_at					= DateTime.Parse(record["end_at"].ToString());
		bonus_id				= int.Parse(record["bonus_id"].ToString());
		rate					= float.Parse(record["rate"].ToString());
		bonus_start_at			= DateTime.Parse(record["bonus_start_at"].ToString());
		bonus_end_at			=DateTime.Parse(record["bonus_end_at"].ToString());
		next_ranking_start_at	= DateTime.Parse(record["next_ranking_start_at"].ToString());
		is_next_ranking			= record.IsMatch("is_next_ranking", v => v.ToString() == "1") ? true : false;
	}
	
	public static implicit operator WeekdayBonus(Dictionary<string, object> record) {
		return new WeekdayBonus(record);
	}



	// 指定したBonusIDが対象加算ボーナスか否か
	// 指定しない場合はボーナス状態の場合はTrueが返る
	public bool isBonus(int check_bonus_id = 0) {
		// With no argument, any positive bonus_id counts as active; with an argument, only an
		// exact match counts, so isBonus(2) is true only when bonus_id is 2.
		if(check_bonus_id == 0) {
			return (bonus_id > 0) ? true : false;
		}

		return (check_bonus_id == bonus_id) ? true : false;
	}
	
	// bonusIdと比較して一致した場合はvalueにrateをかけて返却（Floor適用済み）
	public int calcBonus(BonusIdType type, int value) {
		if(bonus_id == (int)type) {
			// The result is rounded down: value 10 at rate 1.25 gives 12.5 and returns 12.
			value	= Mathf.FloorToInt(value * rate);
		}
		
		return value;
	}
}
