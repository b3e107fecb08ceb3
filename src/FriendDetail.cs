using System.Collections.Generic;

/// <summary>
/// Profile of another player as the friend, search and ranking lists show it. Built from a user
/// record converted to strings; league and ranking_rank are absent from some lists and default to
/// 0. last_login_date stays the server's text (it may be "0000-00-00 00:00:00").
/// </summary>
public class FriendDetail : RecordBase<FriendDetail>
{
	public FriendDetail(Dictionary<string, string> record) : base(record)
	{
		user_id				= int.Parse(record["user_id"]);
		player_id			= int.Parse(record["player_id"]);
		nickname			= record["nickname"];
		level				= int.Parse(record["level"]);
		hi_point			= long.Parse(record["hi_point"]);
		last_login_date		= record["last_login_date"];
		league				= record.ContainsKey("league") ? int.Parse(record["league"]) : 0;
		ranking_rank		= record.ContainsKey("ranking_rank") ? int.Parse(record["ranking_rank"]) : 0;
		equip_card_id		= int.Parse(record["equip_card_id"]);
		equip_card_lv		= int.Parse(record["equip_card_lv"]);
		equip_character_id	= int.Parse(record["equip_character_id"]);
		equip_character_lv	= int.Parse(record["equip_character_lv"]);
	}

	public int user_id				{ get; private set; }
	public int player_id			{ get; private set; }
	public string nickname			{ get; private set; }
	public int level				{ get; private set; }
	public long hi_point			{ get; private set; }
	public string last_login_date	{ get; private set; }
	public int league				{ get; private set; }
	public int ranking_rank			{ get; private set; }
	public int equip_card_id		{ get; private set; }
	public int equip_card_lv		{ get; private set; }
	public int equip_character_id	{ get; private set; }
	public int equip_character_lv	{ get; private set; }

	/// <summary>
	/// The cosplay_base row of the equipped card (null if the master lacks it).
	/// </summary>
	public CosplayBase CosplayInfo
	{
		get {
			var id = equip_card_id.ToString();
			var record = GameData.masterData.GetList("cosplay_base").Find(d => d["card_id"] == id);
			return record == null ? null : (CosplayBase)record;
		}
	}

	public static implicit operator FriendDetail(Dictionary<string, string> record) {
		return new FriendDetail(record);
	}

	/// <summary>
	/// The profile as a friend-list record; the values stay typed, as in Friend.convert2Dictionary.
	/// </summary>
	public Dictionary<string, object> convert2Dictionary()
	{
		var record = new Dictionary<string, object>();

		record.Add("user_id", user_id);
		record.Add("player_id", player_id);
		record.Add("nickname", nickname);
		record.Add("level", level);
		record.Add("hi_point", hi_point);
		record.Add("last_login_date", last_login_date);
		record.Add("league", league);
		record.Add("ranking_rank", ranking_rank);
		record.Add("equip_card_id", equip_card_id);
		record.Add("equip_card_lv", equip_card_lv);
		record.Add("equip_character_id", equip_character_id);
		record.Add("equip_character_lv", equip_character_lv);

		return record;
	}
}
