// Stand-in for the game server's weekly leagues: the league room of a player (the players of
// its league, best score first), the result of the last closed week in which the player ran,
// computed from the runs registered in that week, with its prize (master.json league_reward) sent to
// the present box, and the room again when a run moves the player up. A week lasts
// GAME_SERVER_LEAGUE_WEEK seconds (README; default 7 days, from Monday 0:00).
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	// A run registered by run_finish.
	class Run
	{
		public DateTime at;
		public int point, distance;
	}

	static readonly double weekSeconds = double.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_LEAGUE_WEEK") ?? "604800");

	// The start of the league week holding t: weeks counted from Monday 2001-01-01 0:00.
	static DateTime WeekStart(DateTime t) { return PeriodStart(t, new DateTime(2001, 1, 1), weekSeconds); }

	// The start of the period of the given seconds holding t, periods counted from a time.
	static DateTime PeriodStart(DateTime t, DateTime from, double seconds)
	{
		return from.AddSeconds(Math.Floor((t - from).TotalSeconds / seconds) * seconds);
	}

	static List<Player> Room(Player p)
	{
		return byId.Values.Where(f => League(f) == League(p)).OrderByDescending(f => f.hiPoint).ThenBy(f => f.id).ToList();
	}

	// A row of a league ranking (FriendDetail, RankingList), keyed by player id.
	static Dictionary<string, object> RankingRows(List<Player> room, DateTime week, Func<Player, int> league)
	{
		return room.ToDictionary(f => f.id.ToString(), f => (object)With(Status(f), "player_id", f.id, "nickname", f.nickname, "last_login_date", Date(f.lastLogin),
			"league", league(f), "rank", room.IndexOf(f) + 1, "start_at", Date(week), "end_at", Date(week.AddSeconds(weekSeconds))));
	}

	// login_check's and run_finish's ranking: the player's room this week.
	static Dictionary<string, object> Ranking(Player p)
	{
		return RankingRows(Room(p), WeekStart(DateTime.Now), League);
	}

	// login_check: the result of the last closed week in which the player ran, once. The room is the
	// players who ran that week in the league the player was in when it began, ranked by their best
	// score of the week.
	static Dictionary<string, object> LeagueResult(Player p)
	{
		var week = p.runs.Select(r => WeekStart(r.at)).Where(w => w < WeekStart(DateTime.Now)).DefaultIfEmpty().Max();
		if (week <= p.leagueResultWeek) return new Dictionary<string, object>();
		p.leagueResultWeek = week;
		var end = week.AddSeconds(weekSeconds);
		Func<Player, int> league = f => League(f.runs.Where(r => r.at < week).Select(r => r.point).DefaultIfEmpty().Max());
		Func<Player, int> best = f => f.runs.Where(r => r.at >= week && r.at < end).Select(r => r.point).DefaultIfEmpty(-1).Max();
		var room = byId.Values.Where(f => best(f) >= 0 && league(f) == league(p)).OrderByDescending(best).ThenBy(f => f.id).ToList();
		var rows = RankingRows(room, week, league);
		foreach (var f in room) ((Dictionary<string, object>)rows[f.id.ToString()])["hi_point"] = best(f).ToString();
		var prize = Table("league_reward").Cast<Dictionary<string, object>>().Where(r => ToInt(r["id"]) == league(p) && ToInt(r["rank"]) == room.IndexOf(p) + 1)
			.Select(r => (object)With(new Dictionary<string, object>(), "item_id", r["item_id"], "kind", r["kind"], "item_num", r["item_num"])).ToList();
		foreach (Dictionary<string, object> r in prize) AddPresent(p, r["item_id"], r["item_num"], "League prize, rank " + (room.IndexOf(p) + 1));
		Console.WriteLine("league result player {0}: week of {1}, league {2}, rank {3} of {4}, {5} prizes", p.id, Date(week), league(p), room.IndexOf(p) + 1, room.Count, prize.Count);
		return With(new Dictionary<string, object>(), "ranking_result", With(new Dictionary<string, object>(), "ranking", rows, "prize", prize), "ranking_status", 1);
	}

	// run_finish: the room when the run (whose high score was prevHi before) moved the player up in it.
	static Dictionary<string, object> LeagueRunFinish(Player p, int prevHi)
	{
		int hi = p.hiPoint;
		p.hiPoint = prevHi;
		int before = Room(p).IndexOf(p), league = League(p);
		p.hiPoint = hi;
		if (league != League(p) || Room(p).IndexOf(p) >= before) return new Dictionary<string, object>();
		Console.WriteLine("league room player {0}: rank {1} -> {2}", p.id, before + 1, Room(p).IndexOf(p) + 1);
		return With(new Dictionary<string, object>(), "ranking", Ranking(p));
	}
}
