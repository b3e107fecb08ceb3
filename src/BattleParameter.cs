/*
 * Holds one shared set of battle tuning values: effect durations, item thresholds, enemy drop
 * rates and weights, item appearance ratios for four ranks, summed skill effect values and
 * per-area entry flags. Initialize loads the defaults. ApplyRunParameter then runs a fixed
 * sequence: master data settings, then supporter and cosplay effects summed into skillEffect, then
 * the ratio tables are built, and finally the skill values are folded into durations, thresholds,
 * the player's battle status, the ratios and the item buttons. Clear empties everything at battle
 * end. Because several steps add onto existing values with +=, the totals keep growing across runs
 * until Clear resets them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleParameter {
	/// <summary>
	/// Defaults handed to Initialize. It has no glide or triple-jump entries; Initialize resets
	/// those itself to 0 and false.
	/// </summary>
	public struct InitizalizeParameters {
		public float fireDuration;
		public float firePointNorma;
		public float dashDuration;
		public float ladderDuration;
		public int barrierHP;
		public float deadDuration;		//!< 色替えから戻る時間.
		public int sweetsThreshold;		//!< お菓子だけ生成される所持数のしきい値.
		public int enemyThreshold;		//!< 敵だけ生成される所持数のしきい値.
	}

	//! シングルトン.
	BattleParameter() {
		// The constructor is private, so these collections are allocated exactly once for the life
		// of the singleton. Clear and Initialize only empty or reset them and never replace them.
		dropRate = new Dictionary<BattleSetting.Enemy, float>();
		itemWeight = new Dictionary<BattleSetting.Enemy, Dictionary<BattleSetting.DropSweets, int>>();
		itemRatio = new Dictionary<int, Dictionary<BattleItemRatio.ItemID, int>>();
		skillEffect = new Dictionary<EffectBase.Type, float>();
		// The fixed lengths bound the valid indexes. ApplyRunSetting drops any area index of 32 or
		// higher.
		groundSprites = new Sprite[5];
		areaEnabledFlags = new bool[32];
	}
	/// <summary>
	/// volatile makes sure the reference written inside the lock is seen by threads that read it
	/// outside the lock.
	/// </summary>
	private static volatile BattleParameter instance__;
	public static BattleParameter instance {
		get {
			// Double-checked locking: the first check skips the lock once the instance exists. The
			// second check stops two threads that both passed the first check from each creating
			// an instance.
			if (instance__ == null) {
				lock (syncRoot__) {
					if (instance__ == null) {
						instance__ = new BattleParameter();
					}
				}
			}

			return instance__;
		}
	}
	/// <summary>
	/// This is a static field initializer, so it is set when the type initializes, before any call
	/// to the instance getter can take the lock.
	/// </summary>
	private static System.Object syncRoot__ = new System.Object();

	public float glideDuration { get; private set; }    //!< 滑空有効時間.
	public float fireDuration { get;  private set; }		//!< 無敵時間.
	public float dashDuration { get;  private set; }		//!< ダッシュ(ロケット)効果時間.
	public float ladderDuration { get;  private set; }	//!< ラダー効果時間.
	public int barrierHP { get; private set; }			//!< バリア耐久度.
	/// <summary>
	/// Holds 20 only until ApplyItemRatio replaces it with the current mission type. Clear sets it
	/// to 0, not back to 20.
	/// </summary>
	public int missionID = 20;
	public bool tripleJump { get; private set; }
	public float deadDuration { get; private set; }		//!< 色替えから戻る時間.
	public int sweetsThreshold { get; private set; }		//!< お菓子だけ生成される所持数のしきい値.
	public int enemyThreshold { get; private set; }		//!< 敵だけ生成される所持数のしきい値.
	/// <summary>
	/// Stored as a fraction: ApplyRunSetting divides the master percent by 100.
	/// </summary>
	public Dictionary<BattleSetting.Enemy, float> dropRate { get; private set; }  //!< 敵のドロップ率リスト.
	public Dictionary<BattleSetting.Enemy, Dictionary<BattleSetting.DropSweets, int>> itemWeight { get; private set; }  //!< 敵のアイテムドロップ比リスト.
	public float firePointNorma { get; private set; }			//!< 無敵になるお菓子量.
	public float sweetsRevivalTime { get; private set; }		//!< お菓子の復活時間.
	public float enemyRevivalTime { get; private set; }		//!< 敵の復活時間.
	public float itemBoxRevivalTime { get; private set; }	//!< アイテムボックスの復活時間.
	/// <summary>
	/// The outer key is a rank index from 0 to 3. The inner map gives each item's appearance weight
	/// for that rank. ApplyItemRatio fills it and ApplyItemSkill shifts it.
	/// </summary>
	public Dictionary<int, Dictionary<BattleItemRatio.ItemID, int>> itemRatio { get; private set; }
	/// <summary>
	/// Each value is the sum of every supporter and cosplay contribution for that effect type.
	/// Steps after ApplyCosplayEffect only read it, and some of them test only whether a key is
	/// present.
	/// </summary>
	public Dictionary<EffectBase.Type, float> skillEffect { get; private set; } 
	public SupporterLevel supporterLv { get; set; }				//!< サポーター強化レベル
	public Sprite[] groundSprites { get; set; }					//!< 地面画像
	public bool[] areaEnabledFlags { get; private set; }			//!< 進入可否フラグ(最大32まで)

	//! 初期化.
	//
	// * バトルシーン開始直後にパラメータの初期化を行う.
	public void Initialize(InitizalizeParameters defaults) {
		// skillEffect is not touched here. Only Clear empties it, so effects from an earlier run
		// stay until Clear is called.
		fireDuration = defaults.fireDuration;
		dashDuration = defaults.dashDuration;
		ladderDuration = defaults.ladderDuration;
		barrierHP = defaults.barrierHP;
		firePointNorma = defaults.firePointNorma;

		glideDuration = 0.0f;
		tripleJump = false;
		deadDuration = defaults.deadDuration;
		sweetsThreshold = defaults.sweetsThreshold;
		enemyThreshold = defaults.enemyThreshold;

		// All areas start disabled. Only battle_setting rows of type AreaEnabled can turn them on
		// again.
		for( int i = areaEnabledFlags.Length-1 ; i >= 0 ; i-- ) {
			areaEnabledFlags[ i ] = false;
		}
	}

	/// <summary>
	/// The order matters. skillEffect must be complete before AsApplyingAsPossible and
	/// ApplyItemSkill read it. ApplyItemRatio must rebuild the rank tables before ApplyItemSkill
	/// shifts them. supporterLv must already be set.
	/// </summary>
	public void ApplyRunParameter() {
		ApplyRunSetting();
		ApplySupporterEffect();
		ApplyCosplayEffect();
		ApplyItemRatio();
		AsApplyingAsPossible();
		ApplyItemSkill();
	}

	//! 走行パラメーター適用.
	public void ApplyRunSetting() {
		BattleGroundController battleGroundController = RefCache.Get<BattleGroundController>( "BattleGroundController" );
		// Without the ground controller the method returns, so no setting is applied, including
		// settings that do not need the controller, such as drop rates and revival times.
		if( !battleGroundController ) {
			return;
		}

		List<Dictionary<string, string>> list = GameData.masterData.GetList( "battle_setting" );
		if( null == list ) {
			return;
		}

		// Rows are applied in list order. A later row of the same kind and key overwrites an
		// earlier one.
		foreach( BattleSetting s in list ) {
			switch( s.setting_id ) {
			case BattleSetting.SettingType.AreaEnabled:
				// Example: param1 = 3 and param2 = 5 set areaEnabledFlags[3] to true. Any nonzero
				// flag means enabled.
				int idx = (int)s.param1;
				int flag = (int)s.param2;
				if( idx < areaEnabledFlags.Length ) {
					areaEnabledFlags[ idx ] = ( flag == 0 ) ? false : true;
				}
				break;
			case BattleSetting.SettingType.GroupWeight:
				int missionID = (int)s.param1;
				// param2 is 1-based. A value of 2 targets groups[1].
				int groupIndex = (int)s.param2 - 1;
				int weight = (int)s.param3;

				// Picks the first ground setting whose mission type matches param1. If none
				// matches, only this row is skipped.
				var setting = battleGroundController.settings.Find( s_ => s_.missionTypeID == missionID );
				if( null == setting ) {
					break;
				}

				if( groupIndex < setting.groups.Length ) {
					setting.groups[ groupIndex ].weight = weight;
				}
				break;
			case BattleSetting.SettingType.ItemBoxGroupWeight:
				// This kind ignores param1. The item box groups are shared and are not looked up
				// by mission.
				int targetIndex = (int)s.param2 - 1;
				int value = (int)s.param3;
				
				BattleGroundController.GroupSetting itemBoxSetting = battleGroundController.itemBoxGroupSettings;
				// This is a return, not a break. A missing item box setting ends the whole loop,
				// and later rows are not applied.
				if( null == itemBoxSetting ) {
					return;
				}

				if( targetIndex < itemBoxSetting.groups.Length ) {
					itemBoxSetting.groups[ targetIndex ].weight = value;
				}
				break;
			case BattleSetting.SettingType.DropRate:
				// param1 selects the enemy type. param2 is a percent, so 25 is stored as 0.25.
				int drop_percent = (int)s.param1;
				BattleSetting.Enemy enemy = (BattleSetting.Enemy)drop_percent;
				dropRate[ enemy ] = s.param2 / 100.0f;
				break;
			case BattleSetting.SettingType.ItemWeight:
				int last_param = (int)s.param1;
				int first_param = (int)s.param2;
				BattleSetting.Enemy baseType = (BattleSetting.Enemy)last_param;
				BattleSetting.DropSweets selfType = (BattleSetting.DropSweets)first_param;

				// Makes the inner map the first time an enemy appears, so param3 can be stored as
				// the weight for the sweets type given in param2.
				if( !itemWeight.ContainsKey( baseType ) ) {
					itemWeight[baseType] = new Dictionary<BattleSetting.DropSweets, int>();
				}

				var temp = itemWeight[baseType];
				temp[ selfType ] = (int)s.param3;
				itemWeight[ baseType ] = temp;
				break;
			case BattleSetting.SettingType.FirePointNorma:
				// Stored as a whole number because of the int cast.
				firePointNorma = (int)s.param1;
				break;
			case BattleSetting.SettingType.SweetsRevivalTime:
				// Revival times are in hundredths: 350 gives 3.5. Clear never resets these three
				// values, so they keep their last values until rows set them again.
				sweetsRevivalTime = s.param1 / 100.0f;
				break;
			case BattleSetting.SettingType.EnemyRevivalTime:
				enemyRevivalTime = s.param1 / 100.0f;
				break;
			case BattleSetting.SettingType.ItemBoxRevivalTime:
				itemBoxRevivalTime = s.param1 / 100.0f;
				break;
			}
		}
	}

	public void ApplySupporterEffect() {
		string characterID = GameData.userData.GetString( Api.Key.EquipCharacterID );
		// "0" means no supporter is equipped, and nothing is added. int.Parse throws if the stored
		// ID is not numeric.
		if( int.Parse( characterID ) == 0 ) {
			return;
		}

		// Takes the first supporter_effect row whose character_id matches. Its effect4 to effect6
		// fields give the effect types filled below.
		SupporterEffect supporterSetting = (SupporterEffect)GameData.masterData.GetList( "supporter_effect" ).Find( s => s["character_id"] == characterID );

        // supporterLv must be set by the caller beforehand. Clear sets it to null.
        var sle4 = supporterLv.effect4_param;
        var sle5 = supporterLv.effect5_param;
        var sle6 = supporterLv.effect6_param;

        // The level parameters are floored to whole numbers before use, so 2.7 becomes 2.
        int val4 = Mathf.FloorToInt( sle4 );
        int val5 = Mathf.FloorToInt( sle5 );
        int val6 = Mathf.FloorToInt( sle6 );

        //effect4
        if ( skillEffect.ContainsKey( supporterSetting.effect4 ) ) {
			skillEffect[supporterSetting.effect4] += supporterSetting.CalcSupproterEffectIndex( 4, val4 );
		}
		else{
			skillEffect[supporterSetting.effect4] = supporterSetting.CalcSupproterEffectIndex(4,val4);
		}

		//effect5
		if( skillEffect.ContainsKey( supporterSetting.effect5 ) ) {
			skillEffect[supporterSetting.effect5] += supporterSetting.CalcSupproterEffectIndex( 5, val5 );
		}
		else{
			skillEffect[supporterSetting.effect5] = supporterSetting.CalcSupproterEffectIndex(5,val5);
		}
		
		//effect6
		if( skillEffect.ContainsKey( supporterSetting.effect6 ) ) {
			skillEffect[supporterSetting.effect6] += supporterSetting.CalcSupproterEffectIndex( 6, val6 );
		}
		else{
			skillEffect[supporterSetting.effect6] = supporterSetting.CalcSupproterEffectIndex(6,val6);
		}
	}

	public void ApplyCosplayEffect() {
		// Both values come from user data as strings. The level must parse as an integer, or
		// int.Parse throws.
		string eqc = GameData.userData.GetString( Api.Key.EquipCardID );
		string lvs = GameData.userData.GetString( Api.Key.EquipCardLevel );

		// Every cosplay_effect row for the equipped card is used. Several rows can add to the same
		// effect type.
		var effects = GameData.masterData.GetList( "cosplay_effect" ).Where( s => s["card_id"] == eqc );
		int lv = int.Parse( lvs );
		foreach( CosplayEffect effect in effects ) {

		    // Rows with an id below 11 contribute nothing.
		    if ( effect.id < 11 ) {
                continue;
            }
            
            // effect_id is used directly as the effect type. A cosplay effect that shares a type
            // with a supporter effect adds to the same total.
            EffectBase.Type type = (EffectBase.Type)effect.effect_id;
			if( skillEffect.ContainsKey( type ) ) {
				skillEffect[type] += effect.CalcCosplayEffect( lv );
			}
			else{
				skillEffect[type] = effect.CalcCosplayEffect( lv );
			}
		}
	}

	//! アイテム出現率計算.
	void ApplyItemRatio() {
		// All four rank tables are replaced on every call, so ratios from an earlier run never
		// carry over.
		itemRatio[ 0 ] = new Dictionary<BattleItemRatio.ItemID, int>();
		itemRatio[ 1 ] = new Dictionary<BattleItemRatio.ItemID, int>();
		itemRatio[ 2 ] = new Dictionary<BattleItemRatio.ItemID, int>();
		itemRatio[ 3 ] = new Dictionary<BattleItemRatio.ItemID, int>();

		//出現比率作成
		PlayersManager PM = PlayersManager.instance;
		// The current battle's mission type chooses which mission rows are added on top of the
		// base rows below.
		missionID = PM.nowBtlMissionSetting.mission_type_id;

		//アイテム比率のコピー
		var datas = GameData.masterData.GetList( "battle_item_ratio" )
				.Where( s => s["mission_type_id"] == 0.ToString() );
		if( null == datas ) {
			return;
		}
		string log = "====ApplyItemRatio====  Mission : " + missionID + "\n";
		// Rows with mission type "0" set the base weight of each item, one column per rank.
		foreach( BattleItemRatio data in datas ) {
			itemRatio[ 0 ][ data.battle_item_id ] = (int)data.first;
			itemRatio[ 1 ][ data.battle_item_id ] = (int)data.second;
			itemRatio[ 2 ][ data.battle_item_id ] = (int)data.third;
			itemRatio[ 3 ][ data.battle_item_id ] = (int)data.fourth;
		}

		var datas1 = GameData.masterData.GetList( "battle_item_ratio" )
				.Where( s => s["mission_type_id"] == missionID.ToString() );
		if( null == datas1 ) {
			return;
		}

		//ミッション別のデータを上記のデータに加算
		foreach( BattleItemRatio data in datas1 ) {
			// Mission rows add to the base. Example: base first = 30 and mission first = 10 give
			// rank 0 a weight of 40. The += reads the key first, so each mission item must already
			// exist from a base row.
			itemRatio[ 0 ][ data.battle_item_id ] += (int)data.first;
			itemRatio[ 1 ][ data.battle_item_id ] += (int)data.second;
			itemRatio[ 2 ][ data.battle_item_id ] += (int)data.third;
			itemRatio[ 3 ][ data.battle_item_id ] += (int)data.fourth;    
            log += "Item : " + data.battle_item_id + "   rank  0  : " + itemRatio[ 0 ][ data.battle_item_id ] + "    1 : " + itemRatio[ 1 ][ data.battle_item_id ] + "\n";
        }
    }
		
	//! クリーンアップ.
	//
	// * バトルシーンが終わったらPlayerManagerから呼ばれる.
	public void Clear() {
		// Returns the singleton to an empty state for the next battle, including supporterLv. The
		// revival times are left as they are.
		glideDuration = 0;
		fireDuration = 0;
		dashDuration = 0;
		ladderDuration = 0;
		barrierHP = 0;
        tripleJump = false;
		deadDuration = 0;
		sweetsThreshold = 0;
		enemyThreshold = 0;
		dropRate.Clear();
		itemWeight.Clear();
		firePointNorma = 0;
		itemRatio.Clear();
		missionID = 0;
		supporterLv = null;

		// The arrays keep their lengths. Only their contents are reset.
		for( int i=0 ; i < areaEnabledFlags.Length ; ++i ) {
			areaEnabledFlags[i] = false;
		}
		for( int i=0 ; i < groundSprites.Length ; ++i ) {
			groundSprites[i] = null;
		}

		// This is the only place skillEffect is emptied. Without it, the supporter and cosplay
		// sums would add onto the previous battle's totals.
		skillEffect.Clear();
	}

	//! スキルの適用
	void AsApplyingAsPossible() {
		PlayersManager PM = PlayersManager.instance;
		// Works on the entry for the local player's own slot only.
		byte slot = PM.myStatus.slot;
		PlayersManager.BattleStatus status = PM.battleStatus[slot];
        
		//ラダーを伸ばす
		if( skillEffect.ContainsKey( EffectBase.Type.TimePlus_Ladder ) ) {
			// Adds the summed skill seconds to the default loaded by Initialize. The status gets
			// the result even when no such skill exists.
			ladderDuration += skillEffect[ EffectBase.Type.TimePlus_Ladder ];
		}
		status.ladderDuration = ladderDuration;

		//ロケットを伸ばす
		if( skillEffect.ContainsKey( EffectBase.Type.TimePlus_Rocket ) ) {
			dashDuration += skillEffect[ EffectBase.Type.TimePlus_Rocket ];
		}
		status.dashDuration = dashDuration;

		//滑空を伸ばす -> 追加スキルに対応！！
		if( skillEffect.ContainsKey( EffectBase.Type.Skill_Gliding ) ) {
			glideDuration += skillEffect[ EffectBase.Type.Skill_Gliding ];
		}
		status.glideDuration = glideDuration;

        //三段ジャンプ -> 追加スキルに対応！！
        if ( skillEffect.ContainsKey( EffectBase.Type.Skill_TripleJump ) ) {
            // Only the presence of the key matters here. The summed value is not read.
            tripleJump = true;
        }
        status.tripleJump = tripleJump;

        //無敵を伸ばす
        if ( skillEffect.ContainsKey( EffectBase.Type.TimePlus_Fire ) ) {
			fireDuration += skillEffect[ EffectBase.Type.TimePlus_Fire ];
		}
		status.unrivalDuration = fireDuration;

		//スイーツチェンジが起きるスイーツごとのアイテムの数を減らす
		if( skillEffect.ContainsKey( EffectBase.Type.ThresholdDown_Sweets ) ) {
			// The effect value is a fraction of the threshold. Example: threshold 10 with 0.25
			// gives 10 − 2.5 = 7.5, floored to 7.
			float ssw =  sweetsThreshold - sweetsThreshold * skillEffect[ EffectBase.Type.ThresholdDown_Sweets ];
			sweetsThreshold = Mathf.FloorToInt(ssw);
		}
		//キャラチェンジが起きるキャラごとのアイテムの数を減らす
		if( skillEffect.ContainsKey( EffectBase.Type.ThresholdDown_Enemy ) ) {
			float ssw =  enemyThreshold - enemyThreshold * skillEffect[ EffectBase.Type.ThresholdDown_Enemy ];
			enemyThreshold = Mathf.FloorToInt(ssw);
		}

		//最初からバリアが発動している
		if( skillEffect.ContainsKey( EffectBase.Type.Starting_Barrier ) ) {
			// The status barrier comes only from these skills. The barrierHP default is not copied
			// into the status here.
			int bar = Mathf.FloorToInt(skillEffect[ EffectBase.Type.Starting_Barrier ]);
			status.barrierHP = bar;
		}
        //最初からバリアが２倍発動している -> 追加スキルに対応！！
        if ( skillEffect.ContainsKey( EffectBase.Type.Starting_Barrier_x2 ) ) {
            int bar = Mathf.FloorToInt( skillEffect[ EffectBase.Type.Starting_Barrier_x2 ] );
            status.barrierHP = bar;
        }

        // Stores the adjusted status back into the shared array for this slot.
        PM.battleStatus[ slot ] = status;
	}
	//アイテム出現比率の操作
	void ApplyItemSkill() {
		//ラダーの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Ladder ) ) {
			// The shift is applied to each of the four ranks separately.
			for( int i=0 ; i < 4 ; ++i ) {
				// The keys are copied into a list so values can be changed while looping over the
				// items.
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.Ladder ){
						// The ladder gains the whole effect value, truncated to an int. Every
						// other item in the rank loses an equal share.
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Ladder ] ;
					}
					else{
						// Example: a value of 30 with 11 items in the rank gives each non-ladder
						// item −(30 / 10) = −3. Fractions are truncated toward zero, so the total
						// taken away can be less than the amount added.
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Ladder ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//こんぺいとうの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Confeito ) ) {
			// Confeito follows the ladder pattern, but both the L and S entries gain the full
			// value. That is why each other item gives up double.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.ConfeitoL || id == BattleItemRatio.ItemID.ConfeitoS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Confeito ] ;
					}
					else{
                        //２個ずつなのですこしだけペナルティーを大きくしました
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Confeito ] * 2.0F / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}
	
		//キャンディの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Candy ) ) {
			// Same L/S pattern with the doubled share, applied to candy.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.CandyL || id == BattleItemRatio.ItemID.CandyS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Candy ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Candy ] * 2.0F / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//クッキーの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Cookie ) ) {
			// Same L/S pattern, applied to cookies.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.CookieL || id == BattleItemRatio.ItemID.CookieS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Cookie ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Cookie ] * 2.0F / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		} 

		//ドーナツの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Dount ) ) {
			// Same L/S pattern, applied to donuts.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.DonutL || id == BattleItemRatio.ItemID.DonutS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Dount ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Dount ] * 2.0F / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//ケーキの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Cake ) ) {
			// Same L/S pattern, applied to cakes.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.CakeL || id == BattleItemRatio.ItemID.CakeS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Cake ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Cake ] * 2.0F / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//全お菓子の出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_AllSweets ) ) {
			// Same L/S pattern, applied to the all-sweets items.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.AllSweetsL || id == BattleItemRatio.ItemID.AllSweetsS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_AllSweets ] ;
					}
					else{
                        //全お菓子でリスクが２つあるのでペナルティーを大きくした
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_AllSweets ] * 2.0F / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//ロケットの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Rocket ) ) {
			// A single target again, so the undoubled share is taken from each other item, as with
			// the ladder.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.Rocket ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Rocket ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Rocket ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//バリアの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Barrier ) ) {
			// Single-target pattern, applied to the barrier.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.Barrier ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Barrier ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Barrier ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//バナナの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_Banana ) ) {
			// L/S pattern with the doubled share, applied to bananas.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.BananaL || id == BattleItemRatio.ItemID.BananaS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_Banana ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_Banana ] * 2.0F / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//加速スケートの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_SpeedUpL ) ) {
			// This and the next five blocks each use the single-target pattern for one speed item.
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.SpeedUpL ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_SpeedUpL ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_SpeedUpL ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//加速ブーツの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_SpeedUpM ) ) {
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.SpeedUpM ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_SpeedUpM ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_SpeedUpM ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//加速フィンの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_SpeedUpS ) ) {
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.SpeedUpS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_SpeedUpS ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_SpeedUpS ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//減速スケートの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_SpeedDownL ) ) {
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.SpeedDownL ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_SpeedDownL ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_SpeedDownL ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//減速ブーツの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_SpeedDownM ) ) {
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.SpeedDownM ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_SpeedDownM ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_SpeedDownM ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

		//減速フィンの出やすさが変わります
		if( skillEffect.ContainsKey( EffectBase.Type.Incidence_SpeedDownS ) ) {
			for( int i=0 ; i < 4 ; ++i ) {
				var itemList = new List<BattleItemRatio.ItemID>( itemRatio[i].Keys );
				foreach( BattleItemRatio.ItemID id in itemList ) { 
					if( id == BattleItemRatio.ItemID.SpeedDownS ){
						itemRatio[i][id] += (int)skillEffect[ EffectBase.Type.Incidence_SpeedDownS ] ;
					}
					else{
						itemRatio[i][id] += (int)( - ( skillEffect[ EffectBase.Type.Incidence_SpeedDownS ] / (  itemRatio[i].Count - 1) ) );
					}
				}
			}
		}

        // Builds a text summary of the final skill values and the rank 0 and rank 1 ratios.
        var log = "========Skill End=========\n";
        foreach( EffectBase.Type s in skillEffect.Keys ) {
            log += "Skill : " + s + "  value : " + skillEffect[s] + "\n";
        }
        log += "=========Ratio========\n";
        foreach (BattleItemRatio.ItemID id in itemRatio[0].Keys)
        {
            log += "Item : " + id + "   rank  0  : " + itemRatio[0][id] + "   1 : " + itemRatio[1][id] + "\n";

        }


        // Each Equip_ effect present causes one ItemSet call with a fixed number. Only presence is
        // tested, so several calls can happen in this order. The ItemButton lookup is used without
        // a null check.
        ItemButton buttons = RefCache.Get<ItemButton>( "ItemButton" );

		if( skillEffect.ContainsKey(EffectBase.Type.Equip_AllSweetsL) ) {
			buttons.ItemSet( 11 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_AllSweetsS) ) {
			buttons.ItemSet( 12 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_BananaL) ) {
			buttons.ItemSet( 9 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_BananaS) ) {
			buttons.ItemSet( 10 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_CakeL) ) {
			buttons.ItemSet( 21 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_CakeS) ) {
			buttons.ItemSet( 22 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_CandyL) ) {
			buttons.ItemSet( 15 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_CandyS) ) {
			buttons.ItemSet( 16 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_ConfeitoL) ) {
			buttons.ItemSet( 13 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_ConfeitoS) ) {
			buttons.ItemSet( 14 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_CookieL) ) {
			buttons.ItemSet( 17 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_CookieS) ) {
			buttons.ItemSet( 18 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_DonutL) ) {
			buttons.ItemSet( 19 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_DonutS) ) {
			buttons.ItemSet( 20 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_Ladder) ) {
			buttons.ItemSet( 1 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_Rocket) ) {
			buttons.ItemSet( 8 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_SpeedUpL) ) {
			buttons.ItemSet( 2 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_SpeedUpM) ) {
			buttons.ItemSet( 3 );
		}
		if( skillEffect.ContainsKey(EffectBase.Type.Equip_SpeedUpS) ) {
			buttons.ItemSet( 4 );
		}
	}
}
