/*
 * Builds game limits from a settings record whose values are objects, parsing each one through
 * ToString. Missing keys fall back to fixed defaults. The parameterless constructor supplies the
 * same defaults for when no record exists, with invite_limit set to 30. The nested cosplay level
 * caps and the careward pair are built from sub-dictionaries or from their own defaults.
 */
using System.Collections.Generic;

using UnityEngine;


public class TextData : RecordBase<TextData> {
	// 招待人数
	public int invite_limit {
		get;
		private set;
	}
	
	// 所有ポイント制限
	public long point_cap {
		get;
		private set;
	}

	// 所有男メダル制限
	public int medal_cap {
		get;
		private set;
	}

	// ランキングで使用できる男メダル制限
	public int run_medal_cap {
		get;
		private set;
	}

	// 所有経験値制限
	public int exp_cap {
		get;
		private set;
	}

	// ランキングで使用できる経験値制限
	public int run_exp_cap {
		get;
		private set;
	}
	
	// コスプレイヤー各レア度毎の最大レベル
	public TextDataCosplay cosplay_data {
		get;
		private set;
	}

	public class TextDataCosplay {
		public TextDataCosplay() {
			max_level_n     = 99;
			max_level_r     = 99;
			max_level_sr    = 99;
			// SSR defaults to a cap of 5, while every other rarity defaults to 99.
			max_level_ssr   = 5;
			max_level_sp    = 99;
		}

		/// <summary>
		/// Once cosplay_data is present, all five keys are required; a partial object does not fall
		/// back key by key.
		/// </summary>
		public TextDataCosplay(object cosplayData) {
			Dictionary<string, object> val = cosplayData as Dictionary<string, object>;
			
			this.max_level_n	= int.Parse(val["max_level_n"].ToString());
			this.max_level_r	= int.Parse(val["max_level_r"].ToString());
			this.max_level_sr	= int.Parse(val["max_level_sr"].ToString());
			this.max_level_ssr	= int.Parse(val["max_level_ssr"].ToString());
			this.max_level_sp	= int.Parse(val["max_level_sp"].ToString());
		}
		
		// Ｎキャラの最大レベル
		public int max_level_n {
			get;
			private set;
		}
		
		// Ｒキャラの最大レベル
		public int max_level_r {
			get;
			private set;
		}

		// ＳＲキャラの最大レベル
		public int max_level_sr {
			get;
			private set;
		}

		// ＳＳＲキャラの最大レベル
		public int max_level_ssr {
			get;
			private set;
		}

		// ＳＰキャラの最大レベル
		public int max_level_sp {
			get;
			private set;
		}
	}
	
	public TextDataCAReward careward {
		get;
		private set;
	}

	public class TextDataCAReward {
		public TextDataCAReward() {
			// With no careward entry in the record, iOS defaults to 1.0 and android to 0.0.
			iOS		= 1.0f;
			android	= 0.0f;
		}
		
		public TextDataCAReward(object careward) {
			Dictionary<string, object> val = careward as Dictionary<string, object>;
			iOS		= float.Parse(val["iOS"].ToString());
			android	= float.Parse(val["android"].ToString());
		}
		
		// iOS
		public float iOS {
			get;
			private set;
		}
		
		// android
		public float android {
			get;
			private set;
		}
	}

	// MasterTextの値による各条件設定
	public TextData(Dictionary<string, object> record) {
		// invite_limit is the only required key here; every other field falls back to a default
		// when its key is absent.
		invite_limit			= int.Parse(record["invite_limit"].ToString());
		// point_cap alone is parsed as long, to match its property type.
		point_cap				= record.ContainsKey("point_cap")		? long.Parse(record["point_cap"].ToString())		: 999999999;
		medal_cap				= record.ContainsKey("medal_cap")		? int.Parse(record["medal_cap"].ToString())			: 9999;
		run_medal_cap			= record.ContainsKey("run_medal_cap")	? int.Parse(record["run_medal_cap"].ToString())		: 9999;
		exp_cap					= record.ContainsKey("exp_cap")			? int.Parse(record["exp_cap"].ToString())			: 3000;
		run_exp_cap				= record.ContainsKey("run_exp_cap")		? int.Parse(record["run_exp_cap"].ToString())		: 3000;
		cosplay_data			= record.ContainsKey("cosplay_data")	? new TextDataCosplay(record["cosplay_data"])		: new TextDataCosplay();
		careward				= record.ContainsKey("careward")		? new TextDataCAReward(record["careward"])			: new TextDataCAReward();
	}
	
	// MasterTextのnullの場合の対処
	public TextData() {
		invite_limit			= 30;
		point_cap				= 999999999;
		medal_cap				= 9999;
		run_medal_cap			= 9999;
		exp_cap					= 3000;
		run_exp_cap				= 3000;
		cosplay_data			= new TextDataCosplay();
		careward				= new TextDataCAReward();
	}

	public static implicit operator TextData(Dictionary<string, object> record) {
		return new TextData(record);
	}
}
