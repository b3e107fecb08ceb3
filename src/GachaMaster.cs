using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Master row of gacha_master: one gacha (its type string, price per draw, bundle cap and
/// sales window).
/// </summary>
public class GachaMaster : RecordBase<GachaMaster>
{
	/// <summary>
	/// Gacha kinds. The numbers are the keys of the scene/gacha replies (gachaUserDatas by type).
	/// </summary>
	public enum GachaType
	{
		Coin = 1,
		Medal = 2,
		Event = 3,
		Mutate = 4,
		BargainSilver = 5,
		BargainGold = 6,
	}

	/// <summary>
	/// gacha_type column value of each kind.
	/// </summary>
	private static readonly Dictionary<GachaType, string> typeStrings = new Dictionary<GachaType, string>() {
		{ GachaType.Coin,			"coin" },
		{ GachaType.Medal,			"medal" },
		{ GachaType.Event,			"event" },
		{ GachaType.Mutate,			"mutate" },
		{ GachaType.BargainSilver,	"silver" },
		{ GachaType.BargainGold,	"gold" },
	};

	public GachaMaster(Dictionary<string, string> record) : base(record)
	{
		id				= int.Parse(record["id"]);
		gacha_type		= record["gacha_type"];
		price			= int.Parse(record["price"]);
		settlement_num	= int.Parse(record["settlement_num"]);
		// DateTime.Parse follows the device culture, as in GaraponMaster.
		start_at		= DateTime.Parse(record["start_at"]);
		end_at			= DateTime.Parse(record["end_at"]);
	}

	public int id				{ get; private set; }
	public string gacha_type	{ get; private set; }
	public int price			{ get; private set; }
	/// <summary>Most draws one bundle may hold.</summary>
	public int settlement_num	{ get; private set; }
	public DateTime start_at	{ get; private set; }
	public DateTime end_at		{ get; private set; }

	public static implicit operator GachaMaster(Dictionary<string, string> record) {
		return new GachaMaster(record);
	}

	public static string GetGachaTypeString(GachaType gachaType)
	{
		return typeStrings[gachaType];
	}

	/// <summary>
	/// The id of the first enabled gacha of each kind sent with login checks, under
	/// box_gacha_id_{silver,gold,mutate,medal,coin}; "-1" when none of that kind is on sale.
	/// </summary>
	public static Dictionary<string, string> getEnableGachaData()
	{
		var data = new Dictionary<string, string>() {
			{ "box_gacha_id_silver",	"-1" },
			{ "box_gacha_id_gold",		"-1" },
			{ "box_gacha_id_mutate",	"-1" },
			{ "box_gacha_id_medal",		"-1" },
			{ "box_gacha_id_coin",		"-1" },
		};
		foreach (GachaMaster gachaMaster in GameData.masterData.GetList("gacha_master")) {
			var key = string.Format("box_gacha_id_{0}", gachaMaster.gacha_type);
			if (!gachaMaster.isEnable() || !data.ContainsKey(key) || data[key] != "-1") {
				continue;
			}
			data[key] = gachaMaster.id.ToString();
		}
		return data;
	}

	/// <summary>
	/// Both bounds are exclusive, as in GaraponMaster.
	/// </summary>
	public bool isEnable()
	{
		DateTime dateTimeNow = Util.DateTimeNow();
		return (dateTimeNow > start_at && end_at > dateTimeNow);
	}

	/// <summary>
	/// The kind of the gacha_type column (throws on a string no kind uses).
	/// </summary>
	public GachaType GetEnumGachaType()
	{
		return typeStrings.First(pair => pair.Value == gacha_type).Key;
	}

	public string GetGachaName()
	{
		switch (GetEnumGachaType()) {
		case GachaType.Medal:			return L10n.Get("メダルガチャ");
		case GachaType.Event:			return L10n.Get("期間限定ガチャ");
		case GachaType.Mutate:			return L10n.Get("転生ガチャ");
		case GachaType.BargainSilver:	return L10n.Get("シルバーガチャ");
		case GachaType.BargainGold:		return L10n.Get("ゴールドガチャ");
		default:						return L10n.Get("コインガチャ");
		}
	}

	/// <summary>
	/// The gacha_box_prize rows of this gacha, in master order.
	/// </summary>
	public List<Dictionary<string, string>> GetListGachaBoxPrize()
	{
		var id = this.id.ToString();
		return GameData.masterData.GetList("gacha_box_prize").FindAll(d => d["box_gacha_id"] == id);
	}
}
