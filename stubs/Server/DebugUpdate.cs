// Stand-in for the game's debug server: debug/update changes the player's values as the debug
// menus' pattern (ptn) says, with the pattern's params; the reply carries the changed status and coins
// (the debug buy of the coin store reads coin_purchase, coin_give, coin_sum). Refused with failed 1:
// the patterns of values the stand-in does not keep (adult characters' levels, the galaxy community
// total and the marathon ranking, both computed from the players' own values) and event_mission_mc1,
// whose name tells no value.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	static Dictionary<string, object> DebugUpdate(Player p, string ptn, Dictionary<string, object> a)
	{
		int have;
		Status(p);
		switch (ptn)
		{
		case "update_level_plus_1": p.level++; break;
		case "update_level_next_eve": p.exp = Table("user_rank").Cast<Dictionary<string, object>>().Where(r => ToInt(r["no"]) == p.level + 1).Select(r => ToInt(r["need_exp"]) - 1).DefaultIfEmpty(p.exp).First(); break;   // one exp short of the next rank
		case "update_user_rank": p.level = ToInt(a["level"]); break;
		case "recover_hp_full": p.hp = Math.Max(p.hp, MaxHp); break;
		case "hp_plus_1": p.hp++; break;
		case "add_medal_plus_10000":
		case "add_medal_plus_50000": p.medal += ToInt(a["medal"]); break;
		case "add_coin_give_plus_100":
		case "add_coin_give_plus_500": p.coinGive += ToInt(a["coin"]); break;
		case "add_cosplay": p.cards.TryGetValue(ToInt(a["card_id"]), out have); p.cards[ToInt(a["card_id"])] = have + 1; break;
		case "update_cosplay_level": p.cards[ToInt(a["id"])] = ToInt(a["lv"]); break;
		case "update_supporter_level": p.supporters[ToInt(a["id"])] = ToInt(a["lv"]); break;
		case "cosplay_all": foreach (var c in Table("cosplay_base").Cast<Dictionary<string, object>>()) p.cards[ToInt(c["card_id"])] = ToInt(a["lv"]); break;
		case "supporter_all": foreach (var c in Table("supporter_base").Cast<Dictionary<string, object>>()) p.supporters[ToInt(c["character_id"])] = ToInt(a["lv"]); break;
		case "update_user_score": p.hiPoint = ToInt(a["score"]); break;
		// The league is the high score's (League): a player moved to another league gets its lowest high score.
		case "update_league": if (League(p) != ToInt(a["league"])) p.hiPoint = Table("league_base").Cast<Dictionary<string, object>>().Where(l => ToInt(l["id"]) == ToInt(a["league"])).Select(l => ToInt(l["hi_point"])).First(); break;
		case "update_bargain_point": BargainFields(p); p.bargain.point = ToInt(a["point"]); break;
		case "set_daily_mission_rank": DailyRank(p); p.dailyRank = Math.Max(1, ToInt(a["mission_rank"])); break;   // rank 0 starts the day's missions again
		case "reset_daily_mission": p.dailyDay = DateTime.MinValue; break;
		case "reset_event_mission_clear": p.missionCounts.Clear(); p.missionExtra = 0; break;
		case "update_galaxy_point_self": p.galaxyPoint = ToInt(a["point"]); break;
		case "video_ad_reset": p.videoViews = p.runVideoViews = 0; break;
		case "release_adult_seat": p.yellSeats.Add(ToInt(a["seat_num"])); break;
		case "adult_all": p.adults = p.adults.Union(Table("adult_effect").Cast<Dictionary<string, object>>().Select(e => 300000 + ToInt(e["adult_id"]) + ToInt(e["item_id"]))).ToList(); break;   // at level 1, the only one kept
		// The marathon's distances are the player's runs' (Best): deleting the day's (its challenges) takes
		// them from the month's best too; a distance set is a run of it now, in place of the others.
		case "marathon_delete_all": p.runs.ForEach(r => r.distance = 0); break;
		case "marathon_delete_daiy_challenge": p.runs.Where(r => r.at >= DateTime.Today).ToList().ForEach(r => r.distance = 0); break;
		case "marathon_update_distance": p.runs.ForEach(r => r.distance = 0); p.runs.Add(new Run { at = DateTime.Now, distance = ToInt(a["distance"]) }); break;
		case "reset_login_bonus": p.loginDays = 0; p.lastBonus = DateTime.MinValue; break;
		case "reset_today_login": p.lastBonus = DateTime.MinValue; break;
		case "set_login_yesterday": p.lastLogin = p.lastBonus = DateTime.Now.AddDays(-1); break;
		case "update_initialization": byUuid.Remove(p.uuid); break;   // the device starts again as a new player
		case "rename_uuid": byUuid.Remove(p.uuid); byUuid[p.uuid = Field(a, "rename_uuid")] = p; break;
		default: return Fail(1, "the stand-in keeps no values for debug pattern " + ptn);
		}
		Console.WriteLine("debug {0} player {1}: level {2} hp {3} medal {4} coins {5}", ptn, p.id, p.level, p.hp, p.medal, p.coinGive + p.coinPurchase);
		return With(With(Ok(), Status(p)), Coins(p));
	}
}
