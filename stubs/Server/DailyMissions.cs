// Stand-in for the game server's daily missions: master.json "daily_mission" holds the day's
// rivals, one a rank, each naming the run_finish field of its mission type and the threshold one run
// must reach. Each player is on one rank a day (the day turns at reset_time); a run that reaches its
// rank's threshold clears it, sends the reward to the present box and makes the next rank current,
// which the next login_check notices (mission_notice).
// Event missions, when on, take their place (EventMissionLogin, EventMissionRunStart).
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	static Dictionary<string, object> DailyMaster { get { return (Dictionary<string, object>)data["daily_mission"]; } }
	static List<Dictionary<string, object>> DailyRows { get { return ((List<object>)DailyMaster["missions"]).Cast<Dictionary<string, object>>().ToList(); } }
	static TimeSpan DailyReset { get { return TimeSpan.Parse(DailyMaster["reset_time"].ToString()); } }

	// The player's rank today (ranks 1 to the last; those below it are cleared, all once it is past the last).
	static int DailyRank(Player p)
	{
		var day = (DateTime.Now - DailyReset).Date;
		if (p.dailyDay != day) { p.dailyDay = day; p.dailyRank = 1; }
		return p.dailyRank;
	}

	static Dictionary<string, object> DailyRow(Player p, Dictionary<string, object> m)
	{
		return With(new Dictionary<string, object>(m), "is_cleared", ToInt(m["mission_rank"]) < DailyRank(p) ? 1 : 0);
	}

	// login_check: today's missions by rank, the current rank (the last once all are cleared) and the next reset;
	// the first one after a run has cleared a mission notices the next mission (DailyNextMission), if any.
	static Dictionary<string, object> DailyMissionLogin(Player p)
	{
		bool notice = p.dailyNotice && DailyRank(p) <= DailyRows.Count;
		p.dailyNotice = false;
		if (notice) Console.WriteLine("daily mission player {0}: next mission noticed, rank {1}", p.id, DailyRank(p));
		return With(new Dictionary<string, object>(), "mission_kind", "3", "mission_notice", notice ? 1 : 0, "current_mission_rank", Math.Min(DailyRank(p), DailyRows.Count),
			"mission_reset_time", DailyMaster["reset_time"], "mission_reset_datetime", Date(p.dailyDay.AddDays(1).Add(DailyReset)),
			"mission_list", DailyRows.ToDictionary(m => m["mission_rank"].ToString(), m => (object)DailyRow(p, m)));
	}

	// The current rank's mission as run/start gives it, with the series and the day's weekday (1 Monday
	// to 7 Sunday, as weekday_bonus); null once all are cleared.
	static Dictionary<string, object> DailyCurrent(Player p)
	{
		var m = DailyRows.FirstOrDefault(r => ToInt(r["mission_rank"]) == DailyRank(p));
		return m == null ? null : With(DailyRow(p, m), "series_id", DailyMaster["series_id"], "weekday_id", ((int)p.dailyDay.DayOfWeek + 6) % 7 + 1);
	}

	// run/start: the run counts for the current mission.
	static Dictionary<string, object> DailyMissionRunStart(Player p)
	{
		var m = DailyCurrent(p);
		return m == null ? new Dictionary<string, object>() : With(new Dictionary<string, object>(), "mission_kind", "3", "current_mission", m);
	}

	// run_finish of a daily-mission run: the run's count of the field of the mission it ran for, which
	// clears it when that is still the current one and the count reaches the threshold.
	static Dictionary<string, object> DailyMissionRunFinish(Player p, Dictionary<string, object> req)
	{
		if (Field(req, "mission_kind") != "3") return new Dictionary<string, object>();
		var m = DailyCurrent(p);
		bool current = m != null && Field(req, "mission_rank") == m["mission_rank"].ToString()
			&& Field(req, "mission_series_id") == m["series_id"].ToString() && Field(req, "mission_weekday_id") == m["weekday_id"].ToString();
		int result = current ? ToInt(req[m["field"].ToString()]) : 0;
		bool clear = current && result >= ToInt(m["threshold"]);
		if (clear)
		{
			p.dailyRank++;
			p.dailyNotice = true;
			AddPresent(p, m["item_id"], m["item_num"], "Daily mission: " + m["mission_message"]);
		}
		Console.WriteLine("daily mission player {0}: rank {1}{2}", p.id, Field(req, "mission_rank"), !current ? " no longer current" : string.Format(" {0} {1} of {2}{3}", m["field"], result, m["threshold"], clear ? ", cleared" : ""));
		var reply = With(new Dictionary<string, object>(), "mission_kind", "3", "mission_clear", clear ? 1 : 0);
		return clear ? With(reply, "current_mission", With(m, "is_cleared", 1), "mission_result", result) : reply;
	}
}
