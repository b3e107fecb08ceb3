// Stand-in for the game server's galaxy / UFO event: the event's period (this week, from the
// server's clock), each player's UFO points kept across runs, the community total of all players,
// and the achievement steps both reach (master.json "galaxy_masters", settings in "galaxy_data").
// On only when GAME_SERVER_EVENTS names "galaxy" (README).
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	static Dictionary<string, object> Galaxy { get { return (Dictionary<string, object>)data["galaxy_data"]; } }

	static List<Dictionary<string, object>> GalaxyTable(string name)
	{
		return ((List<object>)((Dictionary<string, object>)data["galaxy_masters"])[name]).Cast<Dictionary<string, object>>().ToList();
	}

	// The highest step ("no") of a galaxy_achieve_* table whose threshold the points reach; 0 for none.
	static int GalaxyStep(string table, long points)
	{
		return GalaxyTable(table).Where(r => ToInt(r["threshold_point"]) <= points).Select(r => ToInt(r["no"])).DefaultIfEmpty(0).Max();
	}

	// Extra laps cleared past the last personal step (GalaxyAchieveExtraSelf.GetThresholdPoint); 0 without an extra row.
	static int GalaxyExtraCleared(long points)
	{
		var extra = GalaxyTable("galaxy_achieve_extra_self").FirstOrDefault();
		if (extra == null || points < ToInt(extra["threshold_point"])) return 0;
		return (int)((points - ToInt(extra["threshold_point"])) / Math.Max(1, ToInt(extra["additional_threshold_point"]))) + 1;
	}

	static long GalaxyPointAll() { return byId.Values.Sum(f => f.galaxyPoint); }

	// The event's period is this week, Monday to Monday, then a day of aggregation and a day of results.
	static string GalaxyAt(int days)
	{
		return DateTime.Today.AddDays(days - ((int)DateTime.Today.DayOfWeek + 6) % 7).ToString("yyyy-MM-dd HH:mm:ss");
	}

	// galaxy/data (GalaxyData)
	static Dictionary<string, object> GalaxyData(Player p)
	{
		if (!EventOn("galaxy")) return Fail(1, "no galaxy event is open");
		long all = GalaxyPointAll();
		int best = GalaxyTable("galaxy_achieve_self").Select(r => ToInt(r["no"])).DefaultIfEmpty(0).Max(), step = GalaxyStep("galaxy_achieve_self", p.galaxyPoint);
		return With(Ok(), "galaxy_event_no", Galaxy["galaxy_event_no"], "galaxy_start_at", GalaxyAt(0), "galaxy_end_at", GalaxyAt(7),
			"galaxy_aggregate_end_at", GalaxyAt(8), "galaxy_result_end_at", GalaxyAt(9), "galaxy_logs", new List<object>(),
			"galaxy_join_event_min_point", Galaxy["galaxy_join_event_min_point"], "galaxy_friend_plus_point", Galaxy["galaxy_friend_plus_point"],
			"galaxy_point_all", all, "galaxy_point_self", p.galaxyPoint, "galaxy_achieve_no_all", GalaxyStep("galaxy_achieve_all", all),
			"galaxy_achieve_no_self", step, "galaxy_extra_status", step == best && GalaxyTable("galaxy_achieve_extra_self").Count > 0 ? 1 : 0,
			"galaxy_extra_clear_count_self", GalaxyExtraCleared(p.galaxyPoint), "help_assetbundle_name", Galaxy["help_assetbundle_name"]);
	}

	// run/start while the event is open: every run is a UFO run (the Menu and EventUfo start it from
	// ButtonUfoStart), a normal mission of type 520 (RunSceneController.UserUpdate) with the point rules.
	static Dictionary<string, object> GalaxyRunStart(Player p)
	{
		if (!EventOn("galaxy")) return new Dictionary<string, object>();
		p.ufoRun = true;
		return With(new Dictionary<string, object>(), "mission_kind", "1",
			"user_mission", new Dictionary<string, object> { { "start_at", GalaxyAt(0) }, { "end_at", GalaxyAt(7) } },
			"current_mission", new Dictionary<string, object> { { "mission_type_id", 520 }, { "mission_rank", 1 }, { "threshold", 0 } },
			"ufo_point_cap", Galaxy["ufo_point_cap"], "ufo_point_plus_run", Galaxy["ufo_point_plus_run"], "ufo_point_plus_mutate", Galaxy["ufo_point_plus_mutate"]);
	}

	// galaxy/ufo_points (GalaxyHowToUfoPoint): the points of a UFO of each level, the run_setting
	// AddEventPoint rows (1700: param1 level, param2 points) that the run counts with.
	static Dictionary<string, object> UfoPoints()
	{
		return Table("run_setting").Cast<Dictionary<string, object>>().Where(r => ToInt(r["setting_id"]) == 1700)
			.ToDictionary(r => r["param1"].ToString(), r => (object)ToInt(r["param2"]));
	}

	// galaxy/run_result (RunSceneController.RegistGalaxyScore), once per UFO run: the UFOs the run
	// defeated at their points (plus the run or mutate bonus, up to the cap) and the friend bonus
	// (galaxy_friend_plus_point a friend, FriendInfo) are added to the player's points (special
	// points stay 0: master.json has no special times, galaxy_specialtime).
	static Dictionary<string, object> GalaxyRunResult(Player p, Dictionary<string, object> req)
	{
		if (!p.ufoRun) return Fail(1, "no UFO run to register");
		p.ufoRun = false;
		var points = UfoPoints();
		Func<string, int> count = key => Field(req, key) == "" ? 0 : ToInt(req[key]);
		Func<string, int, long> defeated = (kind, plus) => points.Sum(kv => (long)count(kind + "_lv" + kv.Key) * (ToInt(kv.Value) + plus));
		long ufo = Math.Min(ToInt(Galaxy["ufo_point_cap"]), defeated("run", ToInt(Galaxy["ufo_point_plus_run"])) + defeated("mutate", ToInt(Galaxy["ufo_point_plus_mutate"])));
		long friend = (long)ToInt(Galaxy["galaxy_friend_plus_point"]) * p.friends.Count, before = p.galaxyPoint;
		p.galaxyPoint += ufo + friend;
		int stepBefore = GalaxyStep("galaxy_achieve_self", before), step = GalaxyStep("galaxy_achieve_self", p.galaxyPoint);
		// Each personal step reached goes to the present box with its rewards.
		foreach (var r in GalaxyTable("galaxy_achieve_rewards_self").Where(r => ToInt(r["achieve_no"]) > stepBefore && ToInt(r["achieve_no"]) <= step))
			AddPresent(p, r["item_id"], r["item_num"], "UFO event reward " + r["achieve_no"]);
		Console.WriteLine("galaxy run player {0}: ufo {1} friend {2}, points {3} -> {4}, step {5} -> {6}", p.id, ufo, friend, before, p.galaxyPoint, stepBefore, step);
		var reply = With(Ok(), "cleared_achieve_no", step, "cleared_achieve_no_first", stepBefore, "galaxy_extra_cleared", GalaxyExtraCleared(p.galaxyPoint) > 0 ? 1 : 0,
			"galaxy_extra_cleared_count", GalaxyExtraCleared(p.galaxyPoint), "galaxy_extra_cleared_count_first", GalaxyExtraCleared(before),
			"total_point", ufo + friend, "ufo_point", ufo, "friend_point", friend, "special_point", 0, "friend_point_plus", friend, "special_point_plus", 0,
			"ufo_point_cap", Galaxy["ufo_point_cap"]);
		for (int lv = 1; lv <= 4; lv++) reply["lv" + lv + "_count"] = count("run_lv" + lv) + count("mutate_lv" + lv);
		return reply;
	}
}
