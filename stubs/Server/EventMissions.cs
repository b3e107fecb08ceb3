// Stand-in for the game server's event missions: one event (master.json "event_mission") for
// each month of the server's clock, whose missions count what the runs report (the run_finish field
// a mission names) over the month, each player's counts kept, a mission cleared when its count
// reaches the goal and a category's bingo when all its missions are; rewards go to the present box.
// Once every category is a bingo (the sheet's "comp" reward), the extra challenge opens: the rows of
// "extra" one after another, each cleared by one run whose field reaches its goal (run/start's extra
// counter), the last one again and again; each player's challenges cleared are kept for the month.
// On only when GAME_SERVER_EVENTS names "event_mission" (README): then the event missions take
// the place of the daily missions (login_check's mission_kind is one of them).
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	static Dictionary<string, object> EventMissionMaster { get { return (Dictionary<string, object>)data["event_mission"]; } }
	static Dictionary<string, object> EventMissionComp { get { return (Dictionary<string, object>)EventMissionMaster["comp"]; } }
	static List<Dictionary<string, object>> EventMissionList(string key) { return ((List<object>)EventMissionMaster[key]).Cast<Dictionary<string, object>>().ToList(); }

	// The player's count of a mission's field in this month's event.
	static int MissionCount(Player p, Dictionary<string, object> m)
	{
		int n;
		if (p.missionEvent != ToInt(MonthStart().ToString("yyyyMM"))) { p.missionEvent = ToInt(MonthStart().ToString("yyyyMM")); p.missionCounts.Clear(); p.missionExtra = 0; }
		return p.missionCounts.TryGetValue(m["field"].ToString(), out n) ? n : 0;
	}

	static bool Cleared(Player p, Dictionary<string, object> m) { return MissionCount(p, m) >= ToInt(m["goal"]); }

	static Dictionary<string, object> MissionRow(Player p, Dictionary<string, object> m)
	{
		return With(new Dictionary<string, object>(), "condition", m["condition"], "item_id", m["item_id"], "kind", m["kind"], "item_num", m["item_num"], "type_id", m["type_id"], "is_clear", Cleared(p, m) ? 1 : 0);
	}

	// The missions that pass the filter (as EventMissionData reads them), keyed by category id and mission no.
	static Dictionary<string, object> MissionsBy(Player p, Func<Dictionary<string, object>, bool> which)
	{
		return EventMissionList("missions").Where(which).GroupBy(m => m["category_id"].ToString())
			.ToDictionary(g => g.Key, g => (object)g.ToDictionary(m => m["no"].ToString(), m => (object)MissionRow(p, m)));
	}

	static bool Bingo(Player p, Dictionary<string, object> c) { return EventMissionList("missions").Where(m => ToInt(m["category_id"]) == ToInt(c["category_id"])).All(m => Cleared(p, m)); }

	static bool ExtraOpen(Player p) { return EventMissionList("categories").All(c => Bingo(p, c)); }

	// The extra challenge number n (1 for the first): the nth row of "extra", the last one after the rest.
	static Dictionary<string, object> Extra(int n) { var extra = EventMissionList("extra"); return extra[Math.Min(n, extra.Count) - 1]; }

	// login_check's event missions (EventMissionData): the month's event, the missions cleared and not yet
	// cleared, each category's bingo and the sheet's comp, and once open the extra challenge number extra;
	// in run_finish, cleared, bingo and comp hold what the run cleared, extra the challenge it cleared.
	static Dictionary<string, object> EventMissions(Player p, Func<Dictionary<string, object>, bool> cleared, Func<Dictionary<string, object>, bool> bingo, bool comp, int extra)
	{
		var categories = EventMissionList("categories");
		var bingos = categories.Where(bingo).ToDictionary(c => c["category_id"].ToString(), c => (object)With(new Dictionary<string, object>((Dictionary<string, object>)c["bingo"]), "is_clear", Bingo(p, c) ? 1 : 0));
		if (comp) bingos["comp"] = With(new Dictionary<string, object>(EventMissionComp), "is_clear", ExtraOpen(p) ? 1 : 0);
		return With(new Dictionary<string, object>(), "mission_kind", "2", "mission_title", EventMissionMaster["title"], "mission_is_extra", ExtraOpen(p) ? "1" : "0",
			"mission_start_date", Date(MonthStart()), "mission_end_date", Date(MonthStart().AddMonths(1).AddSeconds(-1)),
			"mission_category_count", categories.Count, "mission_bingo_count", categories.Count(c => Bingo(p, c)), "mission_extra_open", ExtraOpen(p) ? 1 : 0,
			"mission_extra_category", ExtraOpen(p) ? Extra(extra)["category_id"] : 0, "mission_extra_data", !ExtraOpen(p) ? new Dictionary<string, object>()
				: With(MissionRow(p, Extra(extra)), "is_clear", extra <= p.missionExtra ? 1 : 0, "category_id", Extra(extra)["category_id"], "extra_count", extra),
			"event_mission_help_assetbundle_name", EventMissionMaster["help_assetbundle_name"], "mission_data", With(new Dictionary<string, object>(),
				"category", categories.ToDictionary(c => c["category_id"].ToString(), c => (object)With(new Dictionary<string, object>(), "category_id", c["category_id"],
					"category_name", c["category_name"], "sort_order", c["sort_order"], "setting_count", EventMissionList("missions").Count(m => ToInt(m["category_id"]) == ToInt(c["category_id"])),
					"cleared_count", EventMissionList("missions").Count(m => ToInt(m["category_id"]) == ToInt(c["category_id"]) && Cleared(p, m)))),
				"cleared", MissionsBy(p, cleared), "noclear", MissionsBy(p, m => !Cleared(p, m)), "bingo", bingos));
	}

	static Dictionary<string, object> EventMissionLogin(Player p)
	{
		return EventOn("event_mission") ? EventMissions(p, m => Cleared(p, m), c => true, true, p.missionExtra + 1) : new Dictionary<string, object>();
	}

	// run/start: the run counts for the event (its id is the month), and for the extra challenge once open.
	static Dictionary<string, object> EventMissionRunStart(Player p)
	{
		if (!EventOn("event_mission")) return new Dictionary<string, object>();
		var reply = With(new Dictionary<string, object>(), "mission_kind", "2", "mission_id", MonthStart().ToString("yyyyMM"));
		var next = Extra(p.missionExtra + 1);
		return !ExtraOpen(p) ? reply : With(reply, "is_extra_mission_counter", 1, "extra_mission_type_id", next["type_id"],
			"extra_mission_rank", p.missionExtra + 1, "extra_mission_threshold", next["goal"]);
	}

	// run_finish: the run's counts added; the missions, bingos, comp and extra challenge they clear (their
	// rewards to the present box) and the event's counts by mission type.
	static Dictionary<string, object> EventMissionRunFinish(Player p, Dictionary<string, object> req)
	{
		if (!EventOn("event_mission") || Field(req, "mission_id") != MonthStart().ToString("yyyyMM")) return new Dictionary<string, object>();
		var missions = EventMissionList("missions");
		var before = missions.Where(m => Cleared(p, m)).ToList();
		var bingoBefore = EventMissionList("categories").Where(c => Bingo(p, c)).Select(c => c["category_id"]).ToList();
		var open = ExtraOpen(p);
		var next = Extra(p.missionExtra + 1);
		var extra = open && ToInt(req[next["field"].ToString()]) >= ToInt(next["goal"]);
		if (extra) p.missionExtra++;
		foreach (var field in missions.Select(m => m["field"].ToString()).Distinct())
			p.missionCounts[field] = MissionCount(p, missions.First(m => m["field"].ToString() == field)) + ToInt(req[field]);
		var cleared = missions.Where(m => Cleared(p, m) && !before.Contains(m)).ToList();
		Func<Dictionary<string, object>, bool> newBingo = c => Bingo(p, c) && !bingoBefore.Contains(c["category_id"]);
		foreach (var m in cleared) AddPresent(p, m["item_id"], m["item_num"], "Event mission: " + m["condition"]);
		foreach (var c in EventMissionList("categories").Where(newBingo)) AddPresent(p, ((Dictionary<string, object>)c["bingo"])["item_id"], ((Dictionary<string, object>)c["bingo"])["item_num"], "Event mission bingo: " + c["category_name"]);
		var opened = !open && ExtraOpen(p);
		if (opened) AddPresent(p, EventMissionComp["item_id"], EventMissionComp["item_num"], "Event mission comp: " + EventMissionMaster["title"]);
		if (extra) AddPresent(p, next["item_id"], next["item_num"], "Event mission extra " + p.missionExtra + ": " + next["condition"]);
		Console.WriteLine("event missions player {0}: {1}; {2} cleared{3}", p.id, string.Join(", ", p.missionCounts.Select(kv => kv.Key + " " + kv.Value)), cleared.Count,
			ExtraOpen(p) ? "; extra challenges " + p.missionExtra + " cleared" : "");
		var any = cleared.Count > 0 || extra;
		var reply = any ? EventMissions(p, cleared.Contains, newBingo, opened, extra ? p.missionExtra : p.missionExtra + 1) : With(new Dictionary<string, object>(), "mission_kind", "2");
		return With(reply, "mission_clear", any ? 1 : 0, "mission_score_current",
			missions.GroupBy(m => m["type_id"].ToString()).ToDictionary(g => g.Key, g => (object)MissionCount(p, g.First())));
	}
}
