using System;
using System.Collections.Generic;

/// <summary>
/// The player's state of one gacha tab, from the scene/gacha replies (one object per GachaType,
/// keyed by its number). The reply keys are the member names; gachaStartAt and gachaEndAt are
/// date strings ("yyyy-MM-dd HH:mm:ss").
/// </summary>
public class GachaUserData
{
	public int gachaId { get; private set; }
	public GachaMaster.GachaType gachaType { get; private set; }
	public string gachaTitle { get; private set; }
	public string gachaTabName { get; private set; }
	public string gachaPurchaseDescription { get; private set; }

	/// <summary>Price of one free-currency draw.</summary>
	public int gachaPrice { get; private set; }
	/// <summary>Price of the bundle of gachaManyLastCount draws.</summary>
	public int gachaManyPrice { get; private set; }
	/// <summary>Price of one paid-coin draw.</summary>
	public int gachaPurchasePrice { get; private set; }
	/// <summary>Draws the next bundle holds.</summary>
	public int gachaManyLastCount { get; private set; }
	/// <summary>Draws left in this gacha.</summary>
	public int gachaLastCount { get; private set; }
	public int gachaPrizeCount { get; private set; }

	public bool isGachaEnable { get; private set; }
	public bool isGachaExec { get; private set; }
	public bool isGachaManyExec { get; private set; }
	public bool isGachaPriceExec { get; private set; }
	public bool isGachaManyPriceExec { get; private set; }
	public bool isGachaPurchaseExec { get; private set; }
	public bool isGachaPurchasePriceExec { get; private set; }

	/// <summary>Main picture of the tab, for ImageLoader.LoadAsync.</summary>
	public string assetBundleName { get; private set; }
	public string textureName { get; private set; }
	public string spriteName { get; private set; }

	public DateTime gachaStartAt { get; private set; }
	public DateTime gachaEndAt { get; private set; }

	public GachaUserData(Dictionary<string, object> data)
	{
		gachaId						= data["gachaId"].ToInt();
		gachaType					= (GachaMaster.GachaType)data["gachaType"].ToInt();
		gachaTitle					= data["gachaTitle"].ToString();
		gachaTabName				= data["gachaTabName"].ToString();
		gachaPurchaseDescription	= data["gachaPurchaseDescription"].ToString();
		gachaPrice					= data["gachaPrice"].ToInt();
		gachaManyPrice				= data["gachaManyPrice"].ToInt();
		gachaPurchasePrice			= data["gachaPurchasePrice"].ToInt();
		gachaManyLastCount			= data["gachaManyLastCount"].ToInt();
		gachaLastCount				= data["gachaLastCount"].ToInt();
		gachaPrizeCount				= data["gachaPrizeCount"].ToInt();
		isGachaEnable				= data["isGachaEnable"].ToBool();
		isGachaExec					= data["isGachaExec"].ToBool();
		isGachaManyExec				= data["isGachaManyExec"].ToBool();
		isGachaPriceExec			= data["isGachaPriceExec"].ToBool();
		isGachaManyPriceExec		= data["isGachaManyPriceExec"].ToBool();
		isGachaPurchaseExec			= data["isGachaPurchaseExec"].ToBool();
		isGachaPurchasePriceExec	= data["isGachaPurchasePriceExec"].ToBool();
		assetBundleName				= data["assetBundleName"].ToString();
		textureName					= data["textureName"].ToString();
		spriteName					= data["spriteName"].ToString();
		gachaStartAt				= DateTime.Parse(data["gachaStartAt"].ToString());
		gachaEndAt					= DateTime.Parse(data["gachaEndAt"].ToString());
	}

	/// <summary>
	/// Inside the sales window (end exclusive); outside it the screen asks for a reload.
	/// </summary>
	public bool IsDateEnable()
	{
		DateTime now = Util.DateTimeNow();
		return gachaStartAt <= now && now < gachaEndAt;
	}

	/// <summary>
	/// A bundle draw is offered when it would hold more than one draw.
	/// </summary>
	public bool IsGachaMany()
	{
		return isGachaManyExec && gachaManyLastCount > 1;
	}

	public string StartDate(string format)
	{
		return gachaStartAt.ToString(format);
	}
}
