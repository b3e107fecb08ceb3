/*
 * Holds one row naming up to six effect types for a supporter and converts raw effect params into
 * the values used for those types. The constructor parses character_id, rare and all six effect
 * slots, casting each to EffectBase.Type. CalcSupproterEffectIndex picks a slot by number and
 * passes it through CalcEffectParam, which divides the param by 100 for one listed group of types.
 * EffectIdList and BattleEffectIdList split the slots into the first three and the last three,
 * dropping empty ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupporterEffect : RecordBase<SupporterEffect>
{
	/// <summary>
	/// All eight columns are required; a missing key throws KeyNotFoundException and non-integer
	/// text throws FormatException, leaving no partial object.
	/// </summary>
	public SupporterEffect(Dictionary<string, string> record)
	{
		this.character_id = int.Parse( record["character_id"] );
		this.rare    = int.Parse( record["rare"] );
		// The enum cast accepts any integer, so a number not defined in EffectBase.Type is kept as
		// its raw value; a slot of 0 or less is skipped by the id lists below.
		this.effect1 = (EffectBase.Type)int.Parse( record["effect1"] );
		this.effect2 = (EffectBase.Type)int.Parse( record["effect2"] );
		this.effect3 = (EffectBase.Type)int.Parse( record["effect3"] );
		this.effect4 = (EffectBase.Type)int.Parse( record["effect4"] );
		this.effect5 = (EffectBase.Type)int.Parse( record["effect5"] );
		this.effect6 = (EffectBase.Type)int.Parse( record["effect6"] );
	}

	/// <summary>
	/// rare stays a plain int; SupporterBase casts its own rare value to its Rare enum only when
	/// picking an image.
	/// </summary>
	public int character_id { get; private set; }
	public int rare { get; private set; }
	public EffectBase.Type effect1 { get; private set; }
	public EffectBase.Type effect2 { get; private set; }
	public EffectBase.Type effect3 { get; private set; }
	public EffectBase.Type effect4 { get; private set; }
	public EffectBase.Type effect5 { get; private set; }
	public EffectBase.Type effect6 { get; private set; }

	public static implicit operator SupporterEffect( Dictionary<string, string> record )
	{
		return new SupporterEffect( record );
	}

	/// <summary>
	/// Returns the param scaled for the given type: types in the first case group are divided by
	/// 100, and everything else, listed or not, comes back unchanged.
	/// </summary>
	float CalcEffectParam(EffectBase.Type type, float param)
	{
		switch(type)
		{
		case EffectBase.Type.ScoreUp_Sweets:
		case EffectBase.Type.ScoreUp_DropSweets:
		case EffectBase.Type.ScoreUp_Enemy:
		case EffectBase.Type.ScoreUp_Spin:
		case EffectBase.Type.TimePlus_Ladder:
		case EffectBase.Type.TimePlus_Magnet:
		case EffectBase.Type.TimePlus_Rocket:
		case EffectBase.Type.Starting_Rocket:
		case EffectBase.Type.RateUp_DropSweets:
		case EffectBase.Type.ScoreUp_Perfect:
		case EffectBase.Type.TimePlus_Fire:
		case EffectBase.Type.ScoreUp_DropSweetsAndGem:
		case EffectBase.Type.ScoreUpPlus_Sweets:
		case EffectBase.Type.ScoreUpPlus_DropSweets:
		case EffectBase.Type.ScoreUpPlus_Enemy:
		case EffectBase.Type.ScoreUpPlus_Spin:
		case EffectBase.Type.ScoreUpPlus_Perfect:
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
			// For example, a param of 25 for ScoreUp_Sweets becomes 0.25f, and 150 becomes 1.5f.
			return param / 100f;

		case EffectBase.Type.AddScore_Jump:
		case EffectBase.Type.AddScore_DoubleJump:
		case EffectBase.Type.Starting_Barrier:
		case EffectBase.Type.Skill_Gliding:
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
			// This group returns param unchanged, the same result as the default branch, so adding
			// a type here or leaving it out gives the same value.
			return param;

		default:
			// Any type not named in either group, including undefined raw values, also returns
			// param unchanged.
			return param;
		}
	}

	/// <summary>
	/// Maps slot numbers 2 to 6 to effect2 to effect6; 1 and any other number, such as 0, 7 or -1,
	/// falls back to effect1. The int param widens to float before scaling, so index 3 with an
	/// effect3 from the first group and param 150 yields 1.5f.
	/// </summary>
	public float CalcSupproterEffectIndex(int index, int param)
	{
		EffectBase.Type type;
		switch(index)
		{
		case 6: type = effect6; break;
		case 5: type = effect5; break;
		case 4: type = effect4; break;
		case 3: type = effect3; break;
		case 2: type = effect2; break;
		default: type = effect1; break;
		}

		// Each call reads the current slot values, which only the constructor sets, so the same
		// index and param always give the same result.
		return CalcEffectParam( type, param );
	}

	public List<int> EffectIdList()
	{
		// Collects the non-empty ids among slots 1 to 3 in slot order. With effect1 = 5, effect2 =
		// 0 and effect3 = 12 the list is {5, 12}; with all three empty it is an empty list, never
		// null.
		List<int> list = new List<int>();

		// Comparing the enum with 0 uses its underlying integer, so negative raw values are
		// dropped just like 0.
		if(effect1 > 0)
			list.Add((int)effect1);

		if(effect2 > 0)
			list.Add((int)effect2);

		if(effect3 > 0)
			list.Add((int)effect3);

		return list;
	}

	public List<int> BattleEffectIdList()
	{
		// Same rule as EffectIdList applied to slots 4 to 6, so the two lists never share a slot.
		List<int> list = new List<int>();

		if(effect4 > 0)
			list.Add((int)effect4);

		if(effect5 > 0)
			list.Add((int)effect5);

		if(effect6 > 0)
			list.Add((int)effect6);

		return list;
	}
}
