using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

// プレイヤーランク設定記録
public class UserRank : RecordBase<UserRank> {
	
	// No.
	public int no {
		get;
		private set;
	}
	
	// ランク名
	public string rank_name {
		get;
		private set;
	}

	// 必要経験値
	public int need_exp {
		get;
		private set;
	}

	// スコア加算値（倍率）
	public float score_bonus {
		get;
		private set;
	}

	// ランクアップボーナス
	public int rankup_bonus {
		get;
		private set;
	}

	/// <summary>
	/// Every column is required; float.Parse uses the invariant culture, so a score_bonus like
	/// "1.5" reads the same on every device.
	/// </summary>
	public UserRank(Dictionary<string, string> record) {
		no					= int.Parse(record["no"]);
		rank_name			= record["rank_name"];
		need_exp			= int.Parse(record["need_exp"]);
		score_bonus			= float.Parse(record["score_bonus"], CultureInfo.InvariantCulture);
		rankup_bonus		= int.Parse(record["rankup_bonus"]);
	}

	public static implicit operator UserRank(Dictionary<string, string> record) {
		return new UserRank(record);
	}
}
