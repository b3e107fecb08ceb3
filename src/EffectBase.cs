/*
 * Turns one row of the effect_base master, given as a column-name-to-string dictionary, into a
 * typed EffectBase. It parses effect_id into a Type and keeps unit and sprite as strings. The
 * implicit conversion lets rows fetched from GameData.masterData be cast straight to this type.
 * GetListEffectView follows the master in two hops: from this effect to its effect_view_target
 * rows, then from each of those to its effect_view rows, fetching both lists on every call. The
 * two static predicates sort Type values into score-rate and duration groups and keep no state.
 */
using System.Collections.Generic;

/// <summary>
/// Master row of effect_base: one skill effect, keyed by effect_id, with the unit appended to its
/// displayed values and the sprite of its icon.
/// </summary>
public class EffectBase : RecordBase<EffectBase>
{
	/// <summary>
	/// Effect ids. The numbers are the master's effect_id values (0 means "no effect" in the
	/// cosplay and supporter rows, so no type uses it). AddEventPoint_EventUFO is 20010, the one id
	/// the code names literally (CosplayEffect.isGalaxySpecialEffect).
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// Each member carries an explicit number because the constructor casts the parsed
		/// effect_id straight to Type. Changing a number breaks the match with master rows, and the
		/// cast accepts an id that has no member without any error.
		/// </summary>
		AddScore_Broccoli = 1,
		AddScore_Cactus = 2,
		AddScore_Carrot = 3,
		AddScore_Distance1000m = 4,
		AddScore_Distance100m = 5,
		AddScore_Distance10m = 6,
		AddScore_Distance500m = 7,
		AddScore_DoubleJump = 8,
		AddScore_Eggplant = 9,
		AddScore_Grilled = 10,
		AddScore_Jump = 11,
		AddScore_Nursepaddy = 12,
		AddScore_Pimento = 13,
		AddScore_Pumpkin = 14,
		AddScore_Soldier = 15,
		AddScore_Tomato = 16,
		AllScoreUpPlus_Kasukabe = 17,
		AllScoreUpPlus_ShinMen = 18,
		AllScoreUpPlus_TuenFuku = 19,
		BarUp_FireMode = 20,
		BarUp_FireMode_x2 = 21,
		Cakes_CoinChange = 22,
		Cakes_ExpChange = 23,
		Cakes_Magnet = 24,
		Candys_CoinChange = 25,
		Candys_ExpChange = 26,
		Candys_Magnet = 27,
		Chocobi_CoinChange = 28,
		Chocobi_ExpChange = 29,
		Chocobi_Magnet = 30,
		Confetties_CoinChange = 31,
		Confetties_ExpChange = 32,
		Confetties_Magnet = 33,
		Cookies_CoinChange = 34,
		Cookies_ExpChange = 35,
		Cookies_Magnet = 36,
		CosBuriBuriScoreUp_1 = 37,
		CosBuriBuriScoreUp_2 = 38,
		CosHeartScoreUp_1 = 39,
		CosHeartScoreUp_2 = 40,
		CosScoreUpPlus_Hiro = 41,
		CosScoreUpPlus_Musician = 42,
		CosScoreUpPlus_Sports = 43,
		CottonCandy_CoinChange = 44,
		CottonCandy_ExpChange = 45,
		CottonCandy_Magnet = 46,
		Curry_Magnet = 47,
		Defeat_Barrier = 48,
		Defeat_Giant = 49,
		Defeat_Ladder = 50,
		Defeat_Magnet = 51,
		Defeat_Rocket = 52,
		Defeat_Shadow = 53,
		Distance_Gigantic = 54,
		Distance_Ladder = 55,
		Distance_Magnet = 56,
		Distance_Meter_x0_5 = 57,
		Distance_Meter_x2 = 58,
		Distance_Rocket = 59,
		Donuts_CoinChange = 60,
		Donuts_ExpChange = 61,
		Donuts_Magnet = 62,
		DoubleJump_Barrier = 63,
		DoubleJump_Giant = 64,
		DoubleJump_Ladder = 65,
		DoubleJump_Magnet = 66,
		DoubleJump_Rocket = 67,
		DropObject_Gem = 68,
		DropObject_Grilled = 69,
		DropObject_RedPant = 70,
		EnemyCrushAddMedal = 71,
		Equip_AllSweetsL = 72,
		Equip_AllSweetsS = 73,
		Equip_BananaL = 74,
		Equip_BananaS = 75,
		Equip_CakeL = 76,
		Equip_CakeS = 77,
		Equip_CandyL = 78,
		Equip_CandyS = 79,
		Equip_ConfeitoL = 80,
		Equip_ConfeitoS = 81,
		Equip_CookieL = 82,
		Equip_CookieS = 83,
		Equip_DonutL = 84,
		Equip_DonutS = 85,
		Equip_Ladder = 86,
		Equip_Rocket = 87,
		Equip_SpeedUpL = 88,
		Equip_SpeedUpM = 89,
		Equip_SpeedUpS = 90,
		FallObject_BuriBuri = 91,
		FallObject_Heart = 92,
		FallObject_Yumergy = 93,
		FirstDashUp = 94,
		GetMedal_Up = 95,
		Himawari_EnemyScoreUP = 96,
		Himawari_PerfectScoreUP = 97,
		Himawari_SweetsScoreUP = 98,
		Incidence_AllSweets = 99,
		Incidence_Banana = 100,
		Incidence_Barrier = 101,
		Incidence_Cake = 102,
		Incidence_Candy = 103,
		Incidence_Chocobi = 104,
		Incidence_Confeito = 105,
		Incidence_Cookie = 106,
		Incidence_Dount = 107,
		Incidence_Ladder = 108,
		Incidence_Rocket = 109,
		Incidence_SpeedDownL = 110,
		Incidence_SpeedDownM = 111,
		Incidence_SpeedDownS = 112,
		Incidence_SpeedUpL = 113,
		Incidence_SpeedUpM = 114,
		Incidence_SpeedUpS = 115,
		Item_ChangeGiant = 116,
		Item_ChangeLadder = 117,
		Item_ChangeMagnet = 118,
		Item_ChangeRocket = 119,
		Last_Spurt = 120,
		LongPress_Jump = 121,
		Macaron_CoinChange = 122,
		Macaron_ExpChange = 123,
		Macaron_Magnet = 124,
		Medal_Magnet = 125,
		NoFire_SweetsScorex10 = 126,
		OtomoScoreUPPlus_Heroine = 127,
		OtomoScoreUpPlus_Boy = 128,
		OtomoScoreUpPlus_Girl = 129,
		OtomoScoreUpPlus_x1_2 = 130,
		OtomoScoreUpPlus_x1_5 = 131,
		RateUp_DropSweets = 132,
		Resist_BlackCloud = 133,
		Resist_Broccoli = 134,
		Resist_Cactus = 135,
		Resist_Carrot = 136,
		Resist_Eggplant = 137,
		Resist_Gas = 138,
		Resist_GreenPimento = 139,
		Resist_Nursepaddy = 140,
		Resist_Onion = 141,
		Resist_Pimento = 142,
		Resist_Pumpkin = 143,
		Resist_RedPimento = 144,
		Resist_Soldier = 145,
		Resist_Spin = 146,
		Resist_Tomato = 147,
		Resist_YellowPimento = 148,
		ScoreUpPlus_DropSweets = 149,
		ScoreUpPlus_Enemy = 150,
		ScoreUpPlus_Perfect = 151,
		ScoreUpPlus_Spin = 152,
		ScoreUpPlus_Sweets = 153,
		ScoreUp_Cakes = 154,
		ScoreUp_Candys = 155,
		ScoreUp_Confetties = 156,
		ScoreUp_Cookies = 157,
		ScoreUp_CottonCandy = 158,
		ScoreUp_Donuts = 159,
		ScoreUp_DropSweets = 160,
		ScoreUp_DropSweetsAndGem = 161,
		ScoreUp_Enemy = 162,
		ScoreUp_Enemy_Shadow = 163,
		ScoreUp_Gem = 164,
		ScoreUp_Grilled = 165,
		ScoreUp_Macaron = 166,
		ScoreUp_Perfect = 167,
		ScoreUp_Perfect_Shadow = 168,
		ScoreUp_Spin = 169,
		ScoreUp_Spin_Shadow = 170,
		ScoreUp_Sweets = 171,
		ScoreUp_Sweets_Shadow = 172,
		Shiro_EnemyScoreUP = 173,
		Shiro_PerfectScoreUP = 174,
		Shiro_SweetsScoreUP = 175,
		SingleJumpUp = 176,
		Skill_Gliding = 177,
		Skill_TripleJump = 178,
		Starting_Barrier = 179,
		Starting_Barrier_x2 = 180,
		Starting_Gigantic = 181,
		Starting_Grilled = 182,
		Starting_Ladder = 183,
		Starting_Revive = 184,
		Starting_Rocket = 185,
		Starting_Shadow = 186,
		ThresholdDown_Enemy = 187,
		ThresholdDown_Sweets = 188,
		TimePlus_Fire = 189,
		TimePlus_Giant = 190,
		TimePlus_Ladder = 191,
		TimePlus_Magnet = 192,
		TimePlus_Rocket = 193,
		TimePlus_Shadow = 194,
		TripleJump_Barrier = 195,
		TripleJump_Giant = 196,
		TripleJump_Ladder = 197,
		TripleJump_Magnet = 198,
		TripleJump_Rocket = 199,
		/// <summary>
		/// The jump from 199 to this value means the members are not contiguous, so code must not
		/// treat Type as a dense 1..N range.
		/// </summary>
		AddEventPoint_EventUFO = 20010,
	}

	public EffectBase(Dictionary<string, string> record) : base(record)
	{
		// The indexer throws KeyNotFoundException when a column is missing, and int.Parse throws
		// on empty or non-numeric text, so a bad row fails here. A number with no member, such as
		// 500, still casts and then falls to default in both predicates below.
		effect_id	= (Type)int.Parse(record["effect_id"]);
		unit		= record["unit"];
		sprite		= record["sprite"];
	}

	/// <summary>
	/// The setters are private and only the constructor assigns them, so a loaded row never changes
	/// afterwards.
	/// </summary>
	public Type effect_id	{ get; private set; }
	public string unit		{ get; private set; }
	public string sprite	{ get; private set; }

	/// <summary>
	/// Every conversion builds a fresh EffectBase, so casting the same row twice yields two
	/// separate objects.
	/// </summary>
	public static implicit operator EffectBase(Dictionary<string, string> record) {
		return new EffectBase(record);
	}

	/// <summary>
	/// The views of this effect: every effect_view_target row of this effect_id names a group
	/// (effect_view_id), and every effect_view row of that group is returned, in master order.
	/// </summary>
	public List<EffectView> GetListEffectView()
	{
		// Master cells are strings, so the id is matched as its decimal text: AddScore_Jump (11)
		// looks for effect_id "11", and a cell written as "011" would not match.
		var id = ((int)effect_id).ToString();
		var views = GameData.masterData.GetList("effect_view");
		var list = new List<EffectView>();
		// The foreach's declared type converts each matching row to EffectViewTarget. An effect
		// with no target rows gives an empty list, never null.
		foreach (EffectViewTarget target in GameData.masterData.GetList("effect_view_target").FindAll(d => d["effect_id"] == id)) {
			var viewId = target.effect_view_id.ToString();
			// The view list is scanned once for each target, and two targets naming the same group
			// add that group's views twice. For example, targets with effect_view_id 3 and 5 first
			// add every view whose effect_view_target_id is "3", then every view with "5".
			foreach (var view in views.FindAll(d => d["effect_view_target_id"] == viewId)) {
				list.Add((EffectView)view);
			}
		}
		return list;
	}

	/// <summary>
	/// Score-rate effects, which a score skill-up multiplies (RunParameter.CheckSkillEffectUp).
	/// </summary>
	public static bool IsKindOfScoreUp(Type type)
	{
		// Only ScoreUp_ and ScoreUpPlus_ members return true. AddScore_, AllScoreUpPlus_,
		// CosScoreUpPlus_, OtomoScoreUpPlus_, CosBuriBuri/CosHeart and the Himawari_/Shiro_
		// ScoreUP members all fall to default, so a new score-rate type has to be listed here to
		// count as one.
		switch (type) {
		case Type.ScoreUp_Sweets:
		case Type.ScoreUp_DropSweets:
		case Type.ScoreUp_DropSweetsAndGem:
		case Type.ScoreUp_Enemy:
		case Type.ScoreUp_Spin:
		case Type.ScoreUp_Perfect:
		case Type.ScoreUp_Gem:
		case Type.ScoreUp_Grilled:
		case Type.ScoreUp_Confetties:
		case Type.ScoreUp_Candys:
		case Type.ScoreUp_Cookies:
		case Type.ScoreUp_Donuts:
		case Type.ScoreUp_Cakes:
		case Type.ScoreUp_CottonCandy:
		case Type.ScoreUp_Macaron:
		case Type.ScoreUp_Sweets_Shadow:
		case Type.ScoreUp_Enemy_Shadow:
		case Type.ScoreUp_Perfect_Shadow:
		case Type.ScoreUp_Spin_Shadow:
		case Type.ScoreUpPlus_Sweets:
		case Type.ScoreUpPlus_DropSweets:
		case Type.ScoreUpPlus_Enemy:
		case Type.ScoreUpPlus_Spin:
		case Type.ScoreUpPlus_Perfect:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Duration effects, which a time skill-up multiplies.
	/// </summary>
	public static bool IsKindOfTimePlus(Type type)
	{
		// Exactly the six TimePlus_ members return true; every other id, including one with no
		// member, returns false.
		switch (type) {
		case Type.TimePlus_Fire:
		case Type.TimePlus_Giant:
		case Type.TimePlus_Ladder:
		case Type.TimePlus_Magnet:
		case Type.TimePlus_Rocket:
		case Type.TimePlus_Shadow:
			return true;
		default:
			return false;
		}
	}
}
