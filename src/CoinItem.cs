/*
 * Holds one coin shop item record parsed from a string dictionary, with price, quantity and sort
 * order.
 */
using System.Collections.Generic;

public class CoinItem : RecordBase<CoinItem>
{
	public enum ShopTypeId
	{
		MEDAL = 1000,
		BAG = 2000
	}

	public int shop_id
	{
		get;
		private set;
	}

	public int id
	{
		get;
		private set;
	}

	public string name
	{
		get;
		private set;
	}

	public int num
	{
		get;
		private set;
	}

	public int coin_price
	{
		get;
		private set;
	}

	public int sort
	{
		get;
		private set;
	}

	public CoinItem(Dictionary<string, string> record)
	{
		// shop_id stays a plain int; nothing here maps it to ShopTypeId, whose members are 1000
		// and 2000.
		shop_id = int.Parse(record["shop_id"]);
		id = int.Parse(record["id"]);
		name = record["name"];
		num = int.Parse(record["num"]);
		coin_price = int.Parse(record["coin_price"]);
		sort = int.Parse(record["sort"]);
	}

	public static implicit operator CoinItem(Dictionary<string, string> record)
	{
		return new CoinItem(record);
	}
}
