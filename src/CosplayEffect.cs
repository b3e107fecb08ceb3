/*
 * Holds one cosplay effect row and turns its base and per-level parameters into a level-scaled
 * value. CalcCosplayEffect picks the scaling from the effect_id group, and
 * GetEffectParamFirstEffectView feeds that value through the effect_base, effect_view_target and
 * effect_view master lists to build display text. id decides whether the effect counts as a battle
 * effect or a standalone one.
 */
using System.Collections.Generic;

public class CosplayEffect : RecordBase<CosplayEffect>
{
	/// <summary>
	/// Links the effect to a card; CosplayBase.GetEffects finds a card's effects by matching this
	/// field.
	/// </summary>
	public int card_id
	{
		get;
		private set;
	}

	/// <summary>
	/// Compared against 10 by isBattleEffect, so it sets the battle versus standalone split.
	/// </summary>
	public int id
	{
		get;
		private set;
	}

	/// <summary>
	/// Cast to EffectBase.Type to choose the formula, and used as the key into the effect_base and
	/// effect_view_target lists.
	/// </summary>
	public int effect_id
	{
		get;
		private set;
	}

	/// <summary>
	/// Value at level 1; effect_param_lv is added once for every level above 1.
	/// </summary>
	public int effect_param_base
	{
		get;
		private set;
	}

	/// <summary>
	/// Added per level step; a negative value lowers the result as level rises.
	/// </summary>
	public int effect_param_lv
	{
		get;
		private set;
	}

	/// <summary>
	/// Every column is read with int.Parse, so a missing key or non-numeric text throws.
	/// </summary>
	public CosplayEffect(Dictionary<string, string> record)
	{
		card_id = int.Parse(record["card_id"]);
		id = int.Parse(record["id"]);
		effect_id = int.Parse(record["effect_id"]);
		effect_param_base = int.Parse(record["effect_param_base"]);
		effect_param_lv = int.Parse(record["effect_param_lv"]);
	}

	/// <summary>
	/// There is no null check here, so a null dictionary fails inside the constructor.
	/// </summary>
	public static implicit operator CosplayEffect(Dictionary<string, string> record)
	{
		return new CosplayEffect(record);
	}

	/// <summary>
	/// Both scaled groups use base + lv * (level - 1) in integer arithmetic before the float cast;
	/// they differ only in whether the result is divided by 100.
	/// </summary>
	public float CalcCosplayEffect(int level)
	{
		// Stays 0 for any effect_id outside both groups, which the default branch returns.
		float num = 0f;
		// An effect_id with no enum member still casts and simply matches no case.
		switch ((EffectBase.Type)effect_id)
		{
		// This group's result is divided by 100: base 10, lv 2 at level 5 gives 10 + 2 * 4 = 18,
		// returned as 0.18.
		case EffectBase.Type.ScoreUp_Sweets:
		case EffectBase.Type.ScoreUp_DropSweets:
		case EffectBase.Type.ScoreUp_Enemy:
		case EffectBase.Type.ScoreUp_Spin:
		case EffectBase.Type.TimePlus_Ladder:
		case EffectBase.Type.TimePlus_Magnet:
		case EffectBase.Type.TimePlus_Rocket:
		case EffectBase.Type.Starting_Rocket:
		case EffectBase.Type.RateUp_DropSweets:
		case EffectBase.Type.Skill_Gliding:
		case EffectBase.Type.ScoreUp_Perfect:
		case EffectBase.Type.TimePlus_Fire:
		case EffectBase.Type.DropObject_Gem:
		case EffectBase.Type.ScoreUp_DropSweetsAndGem:
		case EffectBase.Type.ScoreUpPlus_Sweets:
		case EffectBase.Type.ScoreUpPlus_DropSweets:
		case EffectBase.Type.ScoreUpPlus_Enemy:
		case EffectBase.Type.ScoreUpPlus_Spin:
		case EffectBase.Type.ScoreUpPlus_Perfect:
		case EffectBase.Type.DropObject_RedPant:
		case EffectBase.Type.Last_Spurt:
		case EffectBase.Type.CosHeartScoreUp_1:
		case EffectBase.Type.CosHeartScoreUp_2:
		case EffectBase.Type.CosBuriBuriScoreUp_1:
		case EffectBase.Type.CosBuriBuriScoreUp_2:
		case EffectBase.Type.Starting_Ladder:
		case EffectBase.Type.NoFire_SweetsScorex10:
		case EffectBase.Type.FirstDashUp:
		case EffectBase.Type.ScoreUp_Confetties:
		case EffectBase.Type.ScoreUp_Candys:
		case EffectBase.Type.ScoreUp_Cookies:
		case EffectBase.Type.ScoreUp_Donuts:
		case EffectBase.Type.ScoreUp_Cakes:
		case EffectBase.Type.ScoreUp_CottonCandy:
		case EffectBase.Type.ScoreUp_Macaron:
		case EffectBase.Type.Starting_Gigantic:
		case EffectBase.Type.GetMedal_Up:
		case EffectBase.Type.TimePlus_Giant:
		case EffectBase.Type.DropObject_Grilled:
		case EffectBase.Type.ScoreUp_Grilled:
		case EffectBase.Type.Starting_Grilled:
		case EffectBase.Type.Starting_Shadow:
		case EffectBase.Type.TimePlus_Shadow:
		case EffectBase.Type.ScoreUp_Sweets_Shadow:
		case EffectBase.Type.ScoreUp_Enemy_Shadow:
		case EffectBase.Type.ScoreUp_Perfect_Shadow:
		case EffectBase.Type.ScoreUp_Spin_Shadow:
		case EffectBase.Type.ScoreUp_Gem:
		case EffectBase.Type.Incidence_Chocobi:
		case EffectBase.Type.ThresholdDown_Sweets:
		case EffectBase.Type.ThresholdDown_Enemy:
			// Level 1 yields the base alone; level 0 would subtract one step, e.g. 10 - 2 = 8.
			num = (float)(effect_param_base + effect_param_lv * (level - 1));
			return num / 100f;
		// This group returns the raw sum with no division: the same base 10, lv 2 at level 5
		// returns 18.
		case EffectBase.Type.AddScore_Jump:
		case EffectBase.Type.AddScore_DoubleJump:
		case EffectBase.Type.Starting_Barrier:
		case EffectBase.Type.Skill_TripleJump:
		case EffectBase.Type.AddScore_Distance10m:
		case EffectBase.Type.FallObject_Heart:
		case EffectBase.Type.Defeat_Magnet:
		case EffectBase.Type.Defeat_Rocket:
		case EffectBase.Type.Defeat_Ladder:
		case EffectBase.Type.Defeat_Barrier:
		case EffectBase.Type.FallObject_BuriBuri:
		case EffectBase.Type.Resist_Onion:
		case EffectBase.Type.Resist_Pimento:
		case EffectBase.Type.Resist_BlackCloud:
		case EffectBase.Type.Resist_Gas:
		case EffectBase.Type.AddScore_Pimento:
		case EffectBase.Type.Resist_Spin:
		case EffectBase.Type.BarUp_FireMode:
		case EffectBase.Type.Donuts_Magnet:
		case EffectBase.Type.Cakes_Magnet:
		case EffectBase.Type.Cookies_Magnet:
		case EffectBase.Type.Chocobi_Magnet:
		case EffectBase.Type.Confetties_Magnet:
		case EffectBase.Type.Candys_Magnet:
		case EffectBase.Type.CottonCandy_Magnet:
		case EffectBase.Type.Macaron_Magnet:
		case EffectBase.Type.Curry_Magnet:
		case EffectBase.Type.Medal_Magnet:
		case EffectBase.Type.BarUp_FireMode_x2:
		case EffectBase.Type.Resist_RedPimento:
		case EffectBase.Type.Resist_YellowPimento:
		case EffectBase.Type.AddScore_Distance100m:
		case EffectBase.Type.AddScore_Distance500m:
		case EffectBase.Type.AddScore_Distance1000m:
		case EffectBase.Type.Donuts_CoinChange:
		case EffectBase.Type.Cakes_CoinChange:
		case EffectBase.Type.Cookies_CoinChange:
		case EffectBase.Type.Chocobi_CoinChange:
		case EffectBase.Type.Confetties_CoinChange:
		case EffectBase.Type.Candys_CoinChange:
		case EffectBase.Type.CottonCandy_CoinChange:
		case EffectBase.Type.Macaron_CoinChange:
		case EffectBase.Type.Donuts_ExpChange:
		case EffectBase.Type.Cakes_ExpChange:
		case EffectBase.Type.Cookies_ExpChange:
		case EffectBase.Type.Chocobi_ExpChange:
		case EffectBase.Type.Confetties_ExpChange:
		case EffectBase.Type.Candys_ExpChange:
		case EffectBase.Type.CottonCandy_ExpChange:
		case EffectBase.Type.Macaron_ExpChange:
		case EffectBase.Type.SingleJumpUp:
		case EffectBase.Type.Item_ChangeRocket:
		case EffectBase.Type.Item_ChangeMagnet:
		case EffectBase.Type.Item_ChangeLadder:
		case EffectBase.Type.LongPress_Jump:
		case EffectBase.Type.EnemyCrushAddMedal:
		case EffectBase.Type.Resist_GreenPimento:
		case EffectBase.Type.Item_ChangeGiant:
		case EffectBase.Type.Defeat_Giant:
		case EffectBase.Type.AddScore_Cactus:
		case EffectBase.Type.Resist_Cactus:
		case EffectBase.Type.AddScore_Grilled:
		case EffectBase.Type.Distance_Rocket:
		case EffectBase.Type.Distance_Magnet:
		case EffectBase.Type.Distance_Ladder:
		case EffectBase.Type.Distance_Gigantic:
		case EffectBase.Type.DoubleJump_Rocket:
		case EffectBase.Type.DoubleJump_Magnet:
		case EffectBase.Type.DoubleJump_Ladder:
		case EffectBase.Type.DoubleJump_Barrier:
		case EffectBase.Type.DoubleJump_Giant:
		case EffectBase.Type.TripleJump_Rocket:
		case EffectBase.Type.TripleJump_Magnet:
		case EffectBase.Type.TripleJump_Ladder:
		case EffectBase.Type.TripleJump_Barrier:
		case EffectBase.Type.TripleJump_Giant:
		case EffectBase.Type.Defeat_Shadow:
		case EffectBase.Type.Resist_Carrot:
		case EffectBase.Type.Resist_Broccoli:
		case EffectBase.Type.Resist_Tomato:
		case EffectBase.Type.Resist_Eggplant:
		case EffectBase.Type.Resist_Pumpkin:
		case EffectBase.Type.AddScore_Carrot:
		case EffectBase.Type.AddScore_Broccoli:
		case EffectBase.Type.AddScore_Tomato:
		case EffectBase.Type.AddScore_Eggplant:
		case EffectBase.Type.AddScore_Pumpkin:
		case EffectBase.Type.Resist_Soldier:
		case EffectBase.Type.AddScore_Soldier:
		case EffectBase.Type.FallObject_Yumergy:
		case EffectBase.Type.Starting_Revive:
		case EffectBase.Type.Resist_Nursepaddy:
		case EffectBase.Type.AddScore_Nursepaddy:
		case EffectBase.Type.Incidence_Rocket:
		case EffectBase.Type.Incidence_Ladder:
		case EffectBase.Type.Incidence_Barrier:
		case EffectBase.Type.Incidence_Confeito:
		case EffectBase.Type.Incidence_Candy:
		case EffectBase.Type.Incidence_Cookie:
		case EffectBase.Type.Incidence_Dount:
		case EffectBase.Type.Incidence_Cake:
		case EffectBase.Type.Incidence_AllSweets:
		case EffectBase.Type.Incidence_SpeedUpS:
		case EffectBase.Type.Incidence_SpeedUpM:
		case EffectBase.Type.Incidence_SpeedUpL:
		case EffectBase.Type.Incidence_SpeedDownS:
		case EffectBase.Type.Incidence_SpeedDownM:
		case EffectBase.Type.Incidence_SpeedDownL:
		case EffectBase.Type.Incidence_Banana:
		case EffectBase.Type.Equip_Rocket:
		case EffectBase.Type.Equip_Ladder:
		case EffectBase.Type.Starting_Barrier_x2:
		case EffectBase.Type.Equip_ConfeitoS:
		case EffectBase.Type.Equip_ConfeitoL:
		case EffectBase.Type.Equip_CandyS:
		case EffectBase.Type.Equip_CandyL:
		case EffectBase.Type.Equip_CookieS:
		case EffectBase.Type.Equip_CookieL:
		case EffectBase.Type.Equip_DonutS:
		case EffectBase.Type.Equip_DonutL:
		case EffectBase.Type.Equip_CakeS:
		case EffectBase.Type.Equip_CakeL:
		case EffectBase.Type.Equip_AllSweetsS:
		case EffectBase.Type.Equip_AllSweetsL:
		case EffectBase.Type.Equip_SpeedUpS:
		case EffectBase.Type.Equip_SpeedUpM:
		case EffectBase.Type.Equip_SpeedUpL:
		case EffectBase.Type.Equip_BananaS:
		case EffectBase.Type.Equip_BananaL:
		case EffectBase.Type.AddEventPoint_EventUFO:
			num = (float)(effect_param_base + effect_param_lv * (level - 1));
			return num;
		// Unlisted effect types, including any id with no enum member, return 0 regardless of
		// level.
		default:
			return num;
		}
	}

	/// <summary>
	/// Defined as the exact complement of isBattleEffect, so every row is one or the other.
	/// </summary>
	public bool isAloneEffect()
	{
		return !isBattleEffect();
	}

	public bool isBattleEffect()
	{
		// An id of 10 or less is standalone; 11 and up is battle.
		return id > 10;
	}

	public bool isGalaxySpecialEffect()
	{
		// Compares effect_id with a single fixed value; no other id qualifies.
		return effect_id == 20010;
	}

	/// <summary>
	/// Builds the display text for this effect at level lv, or an empty string when the matching
	/// effect_view says the parameter is not shown.
	/// </summary>
	public string GetEffectParamFirstEffectView(int lv)
	{
		// Each Find returns the first matching row, so duplicate keys in the master data resolve
		// to the earliest one.
		EffectBase effectBase = (EffectBase)GameData.masterData.GetList("effect_base").Find((Dictionary<string, string> d) => d["effect_id"].ToInt() == effect_id);
		EffectViewTarget effectViewTarget = (EffectViewTarget)GameData.masterData.GetList("effect_view_target").Find((Dictionary<string, string> d) => d["effect_id"].ToInt() == effect_id);
		// This lookup chains off the previous one: it matches effect_view_target_id against
		// effectViewTarget.effect_view_id, so it needs the target row found first.
		EffectView effectView = (EffectView)GameData.masterData.GetList("effect_view").Find((Dictionary<string, string> d) => d["effect_view_target_id"].ToInt() == effectViewTarget.effect_view_id);
		if (effectView.IsViewParameter())
		{
			// The value from CalcCosplayEffect is multiplied by ViewFactor and printed with
			// default float formatting, then the unit text is appended; for example 0.18 with a
			// factor of 100 prints about 18 followed by the unit.
			return string.Format("{0}{1}", CalcCosplayEffect(lv) * effectView.ViewFactor(), effectBase.unit);
		}
		return string.Empty;
	}
}
