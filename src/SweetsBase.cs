/*
 * Holds one row of the sweets table, parsing its string columns into typed read-only properties,
 * and defines the enum of item ids. Within one item, levels step by 10, and negative ids mark
 * special items such as the heart.
 */
using System.Collections.Generic;
using UnityEngine;

public class SweetsBase : RecordBase<SweetsBase> {
	public enum SweetsType {
		//ハート
		Heart					= -100,

		// 【特殊】赤いパンツ
		RedPant					= -200,

		// 【特殊】ブリブリ
		BuriBuri				= -300,

		// 【特殊】Yumergy（引退コスプレイヤーを復帰させる時のみ使用するアイテム）
		Yumergy					= -400,

		// お菓子Lv１~４
		DropSweetsLv1			= 100,
		DropSweetsLv2			= 110,
		DropSweetsLv3			= 120,
		DropSweetsLv4			= 130,

		// 【プロット】シナリオで出る可能性のあるお菓子
		SweetsALv1				= 200,
		SweetsALv2				= 210,
		SweetsALv3				= 220,

		// 【プロット】シナリオで出る可能性のある②お菓子
		SweetsBLv1				= 300,
		SweetsBLv2				= 310,
		SweetsBLv3				= 320,

		// 【プロット】シナリオで出る可能性のある③お菓子
		SweetsC					= 400,

		// 【プロット】シナリオで出る可能性のある④お菓子
		SweetsDLv1				= 500,
		SweetsDLv2				= 510,

		// 【プロット】シナリオで出る可能性のある⑤お菓子
		SweetsELv1				= 600,
		SweetsELv2				= 610,

		// 【プロット】シナリオで出る可能性のある⑥お菓子
		SweetsF					= 700,

		// 【プロット】シナリオで出る可能性のある⑦お菓子
		SweetsGLv1				= 800,
		SweetsGLv2				= 810,
		SweetsGLv3				= 820,

		// 【プロット】シナリオで出る可能性のある⑧お菓子
		SweetsHLv1				= 900,
		SweetsHLv2				= 910,

		// マグネットのお菓子(特殊)
		MagnetSweets			= 5000,

		// カレーLv1~３
		CurryLv1				= 5010,
		CurryLv2				= 5020,
		CurryLv3				= 5030,

		// 【その他】宝石
		GemLv1					= 10010,
		GemLv2					= 10020,
		GemLv3					= 10030,

		// 男メダル
		MedalLv1				= 11000,
		MedalLv2				= 11010,
		MedalLv3				= 11020,

		// 【特殊】ドロップする男メダル
		DropMedalLv1			= 12000,
		DropMedalLv2			= 12010,
		DropMedalLv3			= 12020,

		Grilled					= 13000
	}
	// お菓子ID
	public SweetsType id {
		get;
		private set;
	}

	// 名称
	public string name {
		get;
		private set;
	}
		
	// 加算スコア
	public int add_score {
		get;
		private set;
	}

	// 加算能力値
	public int add_fire_point {
		get;
		private set;
	}

	// 加算メダル
	public int add_medal {
		get;
		private set;
	}

	public SweetsBase(Dictionary<string, string> record) {
		// The parsed number is cast without a range check, so an id that SweetsType does not list
		// still produces a SweetsBase holding that raw value.
		id = (SweetsType)int.Parse(record["id"]);
		name = record["name"];
		add_score = int.Parse(record["add_score"]);
		add_fire_point = int.Parse(record["add_fire_point"]);
		// add_medal is optional and rows without it get 0; the other columns are required and
		// throw if absent.
		add_medal = record.ContainsKey("add_medal") ? int.Parse(record["add_medal"]) : 0;
	}

	public static implicit operator SweetsBase(Dictionary<string, string> record) {
		// A null row converts to null instead of throwing, so a lookup that finds nothing can be
		// assigned directly.
		return record != null ? new SweetsBase(record) : null;
	}
}
