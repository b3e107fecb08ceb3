// Stand-in for the game server's online battle and garapon: the lobby's coupon table,
// the missions of a battle, its start, rounds and end as the host device reports them, and the
// garapon draws that the coupons of a battle buy.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	class Battle
	{
		public int id, host;
		public List<int> players = new List<int>();
		public bool finished;
	}

	static readonly List<Battle> battles = new List<Battle>();

	// user/login_check: the battle is on and open for every player.
	static Dictionary<string, object> BattleLoginCheck(Player p)
	{
		return With(new Dictionary<string, object>(), "battle_enable", true, "battle_open", true, "total_battle", p.battleCount.ToString());
	}

	// battle/start (the host): the host and its guests (user ids) are registered as one battle.
	static Dictionary<string, object> BattleStart(Player p, Dictionary<string, object> req)
	{
		var guests = Field(req, "guests").Split(',').Select(ToInt).ToList();
		if (ToInt(req["host"]) != p.id || guests.Count == 0 || guests.Any(g => g == p.id || !byId.ContainsKey(g)))
			return Fail(1, "host or guests unknown");
		var b = new Battle { id = battles.Count + 1, host = p.id };
		b.players.Add(p.id);
		b.players.AddRange(guests);
		battles.Add(b);
		Console.WriteLine("battle {0} started: host {1}, guests {2}", b.id, p.id, string.Join(",", guests));
		return With(Ok(), "battle_id", b.id);
	}

	static Battle BattleOf(Player p, Dictionary<string, object> req)
	{
		return battles.FirstOrDefault(b => b.id == ToInt(req["battle_id"]) && b.host == p.id);
	}

	// battle/history (the host, after each round): the round's mission, user ids and counts.
	static Dictionary<string, object> BattleRound(Player p, Dictionary<string, object> req)
	{
		var b = BattleOf(p, req);
		if (b == null || b.finished) return Fail(1, "no battle under way with this battle_id");
		Console.WriteLine("battle {0} round {1} mission {2}: players {3} counts {4}", b.id, req["round"], req["mission_id"], req["rank_data"], req["point_data"]);
		return Ok();
	}

	// battle/finish (the host, once a battle): rank_data holds the user ids by stamps, most first,
	// point_data their stamps. Each player gets the battle_coupon of its place as the devices count
	// it (BattleTotalResult.GetGaraponNo: equal stamps share a place; the last of n players gets
	// rank4, the one before rank3, ...) and one more battle played.
	static Dictionary<string, object> BattleFinish(Player p, Dictionary<string, object> req)
	{
		var b = BattleOf(p, req);
		if (b == null || b.finished) return Fail(1, "no battle under way with this battle_id");
		var ids = Field(req, "rank_data").Split(',').Select(ToInt).ToList();
		var points = Field(req, "point_data").Split(',').Select(ToInt).ToList();
		if (ids.Count != points.Count || ids.Any(id => !b.players.Contains(id))) return Fail(1, "rank_data or point_data do not match the battle");
		b.finished = true;
		var coupons = (Dictionary<string, object>)data["battle_coupon"];
		for (int i = 0, rank = 0; i < ids.Count; i++)
		{
			if (i > 0 && points[i] != points[i - 1]) rank++;
			var player = byId[ids[i]];
			int place = 4 - (ids.Count - rank) + 1;
			player.garaponCoupons += place >= 1 && place <= 4 ? ToInt(coupons["rank" + place]) : 0;
			player.battleCount++;
			Console.WriteLine("battle {0} finished: player {1} place {2} of {3}, {4} stamps, garapon coupons {5}", b.id, player.id, rank + 1, ids.Count, points[i], player.garaponCoupons);
		}
		return Ok();
	}

	// garapon/start: one draw a coupon, each a garapon_prizes row drawn by weight; the stand-in's
	// prizes are medals (prize_kind 9), given to the player at once.
	static Dictionary<string, object> GaraponStart(Player p)
	{
		if (p.garaponCoupons <= 0) return Fail(31701, "no garapon coupons");
		var pool = ((List<object>)data["garapon_prizes"]).Cast<Dictionary<string, object>>().ToList();
		var drawn = new List<object>();
		int num = p.garaponCoupons;
		p.garaponCoupons = 0;
		for (int i = 0; i < num; i++)
		{
			int roll = random.Next(pool.Sum(r => ToInt(r["weight"])));
			var prize = pool.First(r => (roll -= ToInt(r["weight"])) < 0);
			p.medal += ToInt(prize["quantity"]);
			Console.WriteLine("player {0} garapon draw {1}: rank {2}, {3} medals", p.id, i + 1, prize["prize_rank"], prize["quantity"]);
			drawn.Add(new Dictionary<string, object> { { "rank", prize["prize_rank"] }, { "prize_set", new List<object> { With(new Dictionary<string, object>(prize), "after", p.medal) } } });
		}
		return With(With(Ok(), Status(p)), "is_level_up", 0, "num", num, "prize", drawn, "battle_ads_list", new List<object>());
	}
}
