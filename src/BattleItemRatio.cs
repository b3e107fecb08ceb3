/*
 * Holds one battle item ratio record: a mission type, an item from the ItemID enum, and four
 * integer columns, all parsed from a string dictionary through the constructor or the implicit
 * conversion.
 */
using System.Collections.Generic;

public class BattleItemRatio : RecordBase<BattleItemRatio>
{
	public enum ItemID
	{
		NoItem = 0,
		Ladder = 1,
		SpeedUpL = 2,
		SpeedUpM = 3,
		SpeedUpS = 4,
		SpeedDownL = 5,
		SpeedDownM = 6,
		SpeedDownS = 7,
		Rocket = 8,
		BananaL = 9,
		BananaS = 10,
		AllSweetsL = 11,
		AllSweetsS = 12,
		ConfeitoL = 13,
		ConfeitoS = 14,
		CandyL = 15,
		CandyS = 16,
		CookieL = 17,
		CookieS = 18,
		DonutL = 19,
		DonutS = 20,
		CakeL = 21,
		CakeS = 22,
		Barrier = 23
	}

	public int id
	{
		get;
		private set;
	}

	public int mission_type_id
	{
		get;
		private set;
	}

	public ItemID battle_item_id
	{
		get;
		private set;
	}

	public int first
	{
		get;
		private set;
	}

	public int second
	{
		get;
		private set;
	}

	public int third
	{
		get;
		private set;
	}

	public int fourth
	{
		get;
		private set;
	}

	public BattleItemRatio(Dictionary<string, string> record)
	{
		id = int.Parse(record["id"]);
		mission_type_id = int.Parse(record["mission_type_id"]);
		// The parsed number is cast to ItemID without a range check, so a value outside 0 to 23 is
		// kept as an unnamed enum value rather than rejected.
		battle_item_id = (ItemID)int.Parse(record["battle_item_id"]);
		first = int.Parse(record["first"]);
		second = int.Parse(record["second"]);
		third = int.Parse(record["third"]);
		fourth = int.Parse(record["fourth"]);
	}

	public static implicit operator BattleItemRatio(Dictionary<string, string> record)
	{
		return new BattleItemRatio(record);
	}
}
