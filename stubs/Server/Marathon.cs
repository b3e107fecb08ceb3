// Stand-in for the game server's marathon event (J31): one marathon for each month of the server's
// clock, open while the month lasts, in which every run's distance counts; the players' best
// distances ranked into the groups of master.json "marathon", and the daily challenges, whose
// rewards go to the present box. On only when GAME_SERVER_EVENTS names "marathon" (README).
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

	// The best distance of a player's runs since a time.
	static int Best(Player f, DateTime since) { return f.runs.Where(r => r.at >= since).Select(r => r.distance).DefaultIfEmpty().Max(); }

	// This month's runners, longest best distance first.
	static List<Player> MarathonRanking()
	{
		return byId.Values.Where(f => Best(f, MonthStart()) > 0).OrderByDescending(f => Best(f, MonthStart())).ThenBy(f => f.id).ToList();
	}

	// A player's row in the marathon ranking (MarathonData.RankingRanker): no 0 and group 0 before a first run.
	static Dictionary<string, object> Ranker(Player f, List<Player> ranking)
	{
		int no = ranking.IndexOf(f) + 1;
		var group = MarathonList("ranking_groups").FirstOrDefault(g => no > 0 && ToInt(g["rank_top"]) <= no && (ToInt(g["is_last"]) == 1 || no <= ToInt(g["rank_last"])));
		return new Dictionary<string, object> { { "player_id", f.id }, { "nickname", f.nickname }, { "card_id", f.equipCard }, { "level", f.level },
			{ "ranking_group_no", group == null ? 0 : group["ranking_group_no"] }, { "no", no }, { "distance", Best(f, MonthStart()) } };
	}

	// login_check's marathon_data: this month's event (alive: the month is under way) and the player's records.
	static Dictionary<string, object> MarathonLogin(Player p)
	{
		if (!EventOn("marathon")) return new Dictionary<string, object>();
		var start = MonthStart();
		var m = MarathonMaster;
		var challenges = MarathonList("daily_challenge");
		int today = Best(p, DateTime.Today);
		var next = challenges.FirstOrDefault(c => ToInt(c["distance"]) > today);
		var owner = With(new Dictionary<string, object>(), "user_data", Ranker(p, MarathonRanking()), "max_distance", Best(p, start), "max_distance_today", today,
			"challenge_cleared_no", challenges.Count(c => ToInt(c["distance"]) <= today), "challenge_all_cleared", next == null ? 1 : 0);
		if (next != null)
			owner = With(owner, "challenge_reward_distance", next["distance"], "challenge_reward_name", ItemName(next["item_id"]), "challenge_reward_kind", next["kind"], "challenge_reward_num", next["item_num"]);
		return With(new Dictionary<string, object>(), "marathon_data", With(new Dictionary<string, object>(), "marathon_owner_data", owner, "marathon_event_data", new Dictionary<string, object> {
			{ "marathon_id", start.ToString("yyyyMM") }, { "title", m["title"] }, { "end_at", Date(start.AddMonths(1)) }, { "aggregate_end_at", Date(start.AddMonths(1).AddHours(3)) },
			{ "result_end_at", Date(start.AddMonths(1).AddHours(6)) }, { "stage_no", m["stage_no"] }, { "help_assetbundle_name", m["help_assetbundle_name"] },
			{ "event_status", 1 }, { "ranking_status", 1 }, { "recommend", m["recommend"] } }));
	}

	// scene/marathon/start: the event, the player's records, the top runners, the player's friends
	// (and the player) by distance, the group rewards and today's challenges.
	static Dictionary<string, object> MarathonStart(Player p)
	{
		var login = MarathonLogin(p);
		if (login.Count == 0) return Fail(1, "no marathon is open");
		var ranking = MarathonRanking();
		var reply = With(Ok(), (Dictionary<string, object>)login["marathon_data"]);
		var friends = ranking.Where(f => f == p || p.friends.Contains(f.id)).Select(f => (object)Ranker(f, ranking)).ToList();
		return With(reply, "marathon_ranking_data", With(new Dictionary<string, object>(), "ranking_update_minute", 0, "rankers", ranking.Take(MarathonRankers).Select(f => (object)Ranker(f, ranking)).ToList()),
			"marathon_ranking_data_friend", With(new Dictionary<string, object>(), "friends", friends),
			"marathon_ranking_group_rewards", MarathonMaster["ranking_groups"], "marathon_daily_challenge_rewareds", MarathonMaster["daily_challenge"]);
	}

	const int MarathonRankers = 10, MarathonRivals = 3;

	// run/start: the player's best distance and, as rivals, the runners just ahead of it.
	static Dictionary<string, object> MarathonRunStart(Player p)
	{
		if (!EventOn("marathon")) return new Dictionary<string, object>();
		int best = Best(p, MonthStart());
		var rivals = MarathonRanking().Where(f => f != p && Best(f, MonthStart()) > best).Reverse().Take(MarathonRivals)
			.Select(f => (object)new Dictionary<string, object> { { "player_id", f.id }, { "name", f.nickname }, { "cosplay_id", f.equipCard }, { "x", Best(f, MonthStart()) } }).ToList();
		return With(new Dictionary<string, object>(), "marathon_enable", 1, "marathon_max_distance", best, "marathon_rival_list", rivals);
	}

	// run_finish: a new best distance, and today's challenges the run cleared (their rewards go to the present box).
	static Dictionary<string, object> MarathonRunFinish(Player p, Run run)
	{
		if (!EventOn("marathon")) return new Dictionary<string, object>();
		var reply = With(new Dictionary<string, object>(), "marathon_enable", 1);
		int old = p.runs.Where(r => r != run && r.at >= MonthStart()).Select(r => r.distance).DefaultIfEmpty().Max();
		int today = p.runs.Where(r => r != run && r.at >= DateTime.Today).Select(r => r.distance).DefaultIfEmpty().Max();
		if (run.distance > old) reply = With(reply, "marathon_max_distance_old", old, "marathon_max_distance_new", run.distance);
		var cleared = MarathonList("daily_challenge").Where(c => ToInt(c["distance"]) > today && ToInt(c["distance"]) <= run.distance).ToList();
		foreach (var c in cleared) AddPresent(p, c["item_id"], c["item_num"], "Marathon daily challenge " + c["distance"] + " m");
		if (cleared.Count > 0)
			reply = With(reply, "marathon_max_distance_today", Math.Max(today, run.distance), "marathon_daily_challenge_rewards",
				cleared.Select(c => (object)With(new Dictionary<string, object>(), "distance", c["distance"], "item_id", c["item_id"], "item_kind", c["kind"], "item_num", c["item_num"])).ToList());
		Console.WriteLine("marathon player {0}: distance {1}, best {2}, rank {3}, {4} daily challenges cleared", p.id, run.distance, Math.Max(old, run.distance), MarathonRanking().IndexOf(p) + 1, cleared.Count);
		return reply;
	}

	static string ItemName(object itemId) { return Table("item_type").Cast<Dictionary<string, object>>().First(i => ToInt(i["item_id"]) == ToInt(itemId))["name"].ToString(); }
}
