// Stand-in for the game server's marathon event: one marathon for each month of the server's
// clock (or of GAME_SERVER_MARATHON seconds, README), open until the month's end, in which every
// run's distance counts, then aggregated and its result shown (3 hours each) before the next one
// opens; the players' best distances ranked into the groups of master.json "marathon", whose
// rewards go to the present box at the result, and the daily challenges, whose rewards go there too.
// On only when GAME_SERVER_EVENTS names "marathon" (README).
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	// GAME_SERVER_EVENTS: the events that are on, e.g. "marathon,event_mission". The Menu shows one
	// event tab at a time, and event missions take the place of the daily missions.
	static readonly string[] events = (Environment.GetEnvironmentVariable("GAME_SERVER_EVENTS") ?? "").Split(',');
	static bool EventOn(string name) { return events.Contains(name); }

	static Dictionary<string, object> MarathonMaster { get { return (Dictionary<string, object>)data["marathon"]; } }
	static List<Dictionary<string, object>> MarathonList(string key) { return ((List<object>)MarathonMaster[key]).Cast<Dictionary<string, object>>().ToList(); }
	static DateTime MonthStart() { return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1); }
	static string Date(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }

	// GAME_SERVER_MARATHON: a marathon's length in seconds, its aggregate and result phases as long each
	// and the first one opening when the server starts; by default the month, its phases 3 hours each.
	static readonly double marathonSeconds = double.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_MARATHON") ?? "0");
	static readonly DateTime serverStart = DateTime.Now;
	static TimeSpan MarathonPhase { get { return marathonSeconds > 0 ? TimeSpan.FromSeconds(marathonSeconds) : TimeSpan.FromHours(3); } }

	// The marathon of time t, as the times it opens and ends: it opens when the result of the one before
	// ends (6 hours into the month) and ends with the month, or GAME_SERVER_MARATHON seconds after it opens.
	static DateTime[] Marathon(DateTime t)
	{
		var phases = MarathonPhase + MarathonPhase;
		var start = marathonSeconds > 0 ? PeriodStart(t - phases, serverStart - phases, 3 * marathonSeconds) : new DateTime((t - phases).Year, (t - phases).Month, 1);
		return new[] { start + phases, marathonSeconds > 0 ? start.AddSeconds(3 * marathonSeconds) : start.AddMonths(1) };
	}

	// MarathonData.EventStatus: 1 open, 2 aggregated (after its end), 3 its result shown.
	static int MarathonStatus(DateTime[] e) { return DateTime.Now < e[1] ? 1 : DateTime.Now < e[1] + MarathonPhase ? 2 : 3; }

	// The best distance of a player's runs from a time until another.
	static int Best(Player f, DateTime since, DateTime until) { return f.runs.Where(r => r.at >= since && r.at < until).Select(r => r.distance).DefaultIfEmpty().Max(); }

	// A marathon's runners, longest best distance first.
	static List<Player> MarathonRanking(DateTime[] e)
	{
		return byId.Values.Where(f => Best(f, e[0], e[1]) > 0).OrderByDescending(f => Best(f, e[0], e[1])).ThenBy(f => f.id).ToList();
	}

	// The ranking group of a rank (null for no rank).
	static Dictionary<string, object> MarathonGroup(int no)
	{
		return MarathonList("ranking_groups").FirstOrDefault(g => no > 0 && ToInt(g["rank_top"]) <= no && (ToInt(g["is_last"]) == 1 || no <= ToInt(g["rank_last"])));
	}

	// A player's row in the marathon ranking (MarathonData.RankingRanker): no 0 and group 0 before a first run.
	static Dictionary<string, object> Ranker(Player f, List<Player> ranking, DateTime[] e)
	{
		int no = ranking.IndexOf(f) + 1;
		var group = MarathonGroup(no);
		return new Dictionary<string, object> { { "player_id", f.id }, { "nickname", f.nickname }, { "card_id", f.equipCard }, { "level", f.level },
			{ "ranking_group_no", group == null ? 0 : group["ranking_group_no"] }, { "no", no }, { "distance", Best(f, e[0], e[1]) } };
	}

	// The result: once the last marathon's result is shown, each player it ranked gets its group's
	// rewards in its present box, once.
	static void MarathonResult()
	{
		var e = Marathon(DateTime.Now);
		if (MarathonStatus(e) < 3) e = Marathon(e[0].AddTicks(-1));
		var ranking = MarathonRanking(e);
		foreach (var f in ranking.Where(f => f.marathonResult < e[1]))
		{
			int no = ranking.IndexOf(f) + 1;
			var rewards = (List<object>)MarathonGroup(no)["rewards"];
			f.marathonResult = e[1];
			foreach (Dictionary<string, object> r in rewards) AddPresent(f, r["item_id"], r["item_num"], "Marathon rank " + no);
			Console.WriteLine("marathon result player {0}: rank {1} of {2}, group {3}, {4} rewards", f.id, no, ranking.Count, MarathonGroup(no)["ranking_group_no"], rewards.Count);
		}
	}

	// login_check's marathon_data: the marathon of now (open, aggregated or its result shown), whose
	// ranking is being aggregated while it is, and the player's records.
	static Dictionary<string, object> MarathonLogin(Player p)
	{
		if (!EventOn("marathon")) return new Dictionary<string, object>();
		MarathonResult();
		var e = Marathon(DateTime.Now);
		var m = MarathonMaster;
		var challenges = MarathonList("daily_challenge");
		int today = Best(p, DateTime.Today, e[1]);
		var next = challenges.FirstOrDefault(c => ToInt(c["distance"]) > today);
		var owner = With(new Dictionary<string, object>(), "user_data", Ranker(p, MarathonRanking(e), e), "max_distance", Best(p, e[0], e[1]), "max_distance_today", today,
			"challenge_cleared_no", challenges.Count(c => ToInt(c["distance"]) <= today), "challenge_all_cleared", next == null ? 1 : 0);
		if (next != null)
			owner = With(owner, "challenge_reward_distance", next["distance"], "challenge_reward_name", ItemName(next["item_id"]), "challenge_reward_kind", next["kind"], "challenge_reward_num", next["item_num"]);
		return With(new Dictionary<string, object>(), "marathon_data", With(new Dictionary<string, object>(), "marathon_owner_data", owner, "marathon_event_data", new Dictionary<string, object> {
			{ "marathon_id", e[0].ToString("yyyyMM") }, { "title", m["title"] }, { "end_at", Date(e[1]) }, { "aggregate_end_at", Date(e[1] + MarathonPhase) },
			{ "result_end_at", Date(e[1] + MarathonPhase + MarathonPhase) }, { "stage_no", m["stage_no"] }, { "help_assetbundle_name", m["help_assetbundle_name"] },
			{ "event_status", MarathonStatus(e) }, { "ranking_status", MarathonStatus(e) == 2 ? 2 : 1 }, { "recommend", m["recommend"] } }));
	}

	// scene/marathon/start: the event, the player's records, the top runners and the group above the
	// player's, the player's friends (and the player) by distance, the group rewards and today's challenges.
	static Dictionary<string, object> MarathonStart(Player p)
	{
		var login = MarathonLogin(p);
		if (login.Count == 0) return Fail(1, "no marathon is open");
		var e = Marathon(DateTime.Now);
		var ranking = MarathonRanking(e);
		var reply = With(Ok(), (Dictionary<string, object>)login["marathon_data"]);
		var friends = ranking.Where(f => f == p || p.friends.Contains(f.id)).Select(f => (object)Ranker(f, ranking, e)).ToList();
		var rankers = With(new Dictionary<string, object>(), "ranking_update_minute", 0, "rankers", ranking.Take(MarathonRankers).Select(f => (object)Ranker(f, ranking, e)).ToList());
		// The group above the player's, reached by going past the best distance of its last rank.
		var group = MarathonGroup(ranking.IndexOf(p) + 1);
		var up = group == null ? null : MarathonList("ranking_groups").FirstOrDefault(g => ToInt(g["ranking_group_no"]) == ToInt(group["ranking_group_no"]) - 1);
		if (up != null)
			rankers = With(rankers, "next_ranking_group_no", up["ranking_group_no"], "next_ranking_group_top", up["rank_top"], "next_ranking_group_last", up["rank_last"],
				"next_ranking_border", Best(ranking[ToInt(up["rank_last"]) - 1], e[0], e[1]));
		return With(reply, "marathon_ranking_data", rankers,
			"marathon_ranking_data_friend", With(new Dictionary<string, object>(), "friends", friends),
			"marathon_ranking_group_rewards", MarathonMaster["ranking_groups"], "marathon_daily_challenge_rewareds", MarathonMaster["daily_challenge"]);
	}

	const int MarathonRankers = 10, MarathonRivals = 3;

	// run/start while a marathon is open: the player's best distance and, as rivals, the runners just ahead of it.
	static Dictionary<string, object> MarathonRunStart(Player p)
	{
		var e = Marathon(DateTime.Now);
		if (!EventOn("marathon") || MarathonStatus(e) != 1) return new Dictionary<string, object>();
		int best = Best(p, e[0], e[1]);
		var rivals = MarathonRanking(e).Where(f => f != p && Best(f, e[0], e[1]) > best).Reverse().Take(MarathonRivals)
			.Select(f => (object)new Dictionary<string, object> { { "player_id", f.id }, { "name", f.nickname }, { "cosplay_id", f.equipCard }, { "x", Best(f, e[0], e[1]) } }).ToList();
		return With(new Dictionary<string, object>(), "marathon_enable", 1, "marathon_max_distance", best, "marathon_rival_list", rivals);
	}

	// run_finish while a marathon is open: a new best distance, and today's challenges the run cleared (their rewards go to the present box).
	static Dictionary<string, object> MarathonRunFinish(Player p, Run run)
	{
		var e = Marathon(DateTime.Now);
		if (!EventOn("marathon") || MarathonStatus(e) != 1) return new Dictionary<string, object>();
		var reply = With(new Dictionary<string, object>(), "marathon_enable", 1);
		int old = p.runs.Where(r => r != run && r.at >= e[0]).Select(r => r.distance).DefaultIfEmpty().Max();
		int today = p.runs.Where(r => r != run && r.at >= DateTime.Today).Select(r => r.distance).DefaultIfEmpty().Max();
		if (run.distance > old) reply = With(reply, "marathon_max_distance_old", old, "marathon_max_distance_new", run.distance);
		var cleared = MarathonList("daily_challenge").Where(c => ToInt(c["distance"]) > today && ToInt(c["distance"]) <= run.distance).ToList();
		foreach (var c in cleared) AddPresent(p, c["item_id"], c["item_num"], "Marathon daily challenge " + c["distance"] + " m");
		if (cleared.Count > 0)
			reply = With(reply, "marathon_max_distance_today", Math.Max(today, run.distance), "marathon_daily_challenge_rewards",
				cleared.Select(c => (object)With(new Dictionary<string, object>(), "distance", c["distance"], "item_id", c["item_id"], "item_kind", c["kind"], "item_num", c["item_num"])).ToList());
		Console.WriteLine("marathon player {0}: distance {1}, best {2}, rank {3}, {4} daily challenges cleared", p.id, run.distance, Math.Max(old, run.distance), MarathonRanking(e).IndexOf(p) + 1, cleared.Count);
		return reply;
	}

	static string ItemName(object itemId) { return Table("item_type").Cast<Dictionary<string, object>>().First(i => ToInt(i["item_id"]) == ToInt(itemId))["name"].ToString(); }
}
