// Stand-in for the game's server: yell seats for the adult characters. The seats (master.json
// "yell_seats") open to a player who owns an adult character (Api.Key.AdultEnable, "the special pack
// unlocked"): one comes in the starter set (history/package_deal). A seat with a coin price stays
// locked until history/consume_coin_yell_seat pays it for the seat's condition. The player's adult
// characters come with user/info_get; who sits on the seats, with run/start and user/equip_update.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	static List<Dictionary<string, object>> YellSeatRows() { return ((List<object>)data["yell_seats"]).Cast<Dictionary<string, object>>().ToList(); }

	static bool YellSeatReleased(Player p, Dictionary<string, object> seat) { return ToInt(seat["coin"]) == 0 || p.yellSeats.Contains(ToInt(seat["seat"])); }

	// The release conditions of the seats with a price (ViewYell, YellReleaseDetail), condition_status 1 once released.
	static Dictionary<string, object> YellReleaseInfo(Player p)
	{
		return YellSeatRows().Where(s => ToInt(s["coin"]) > 0).ToDictionary(s => s["seat"].ToString(),
			s => (object)With(new Dictionary<string, object>(s), "condition_status", YellSeatReleased(p, s) ? 1 : 0));
	}

	// login_check: the seats (UserData.SetYellSeatInfo) of an owner of an adult.
	static Dictionary<string, object> YellSeats(Player p)
	{
		if (p.adults.Count == 0) return new Dictionary<string, object>();
		return With(new Dictionary<string, object>(), "yell_seat_release_info", YellReleaseInfo(p), "yell_seat", YellSeatRows().ToDictionary(s => s["seat"].ToString(), s => (object)YellSeat(p, s)));
	}

	// A seat with the occupant that run/start or user/equip_update sent last (Equip), at its level
	// (adults are kept at level 1).
	static Dictionary<string, object> YellSeat(Player p, Dictionary<string, object> seat)
	{
		int[] sitting;
		if (!p.seated.TryGetValue(ToInt(seat["seat"]), out sitting)) sitting = new[] { 0, 0 };
		return new Dictionary<string, object> { { "released", YellSeatReleased(p, seat) ? 1 : 0 }, { "adult_id", sitting[0] }, { "item_id", sitting[1] }, { "level", sitting[0] == 0 ? 0 : 1 } };
	}

	// history/consume_coin_yell_seat (YellReleaseDetail.UnlockExe): releases the locked seat of the
	// condition for its coins; the Menu then shows the release result.
	static Dictionary<string, object> YellSeatRelease(Player p, string condition)
	{
		var seat = YellSeatRows().FirstOrDefault(s => Field(s, "condition") == condition && !YellSeatReleased(p, s));
		if (seat == null) return Fail(1, "no locked yell seat with condition " + condition);
		if (!Spend(p, ToInt(seat["coin"]))) return Fail(31401, "not enough coins");
		p.yellSeats.Add(ToInt(seat["seat"]));
		Console.WriteLine("player {0} released yell seat {1} for {2} coins", p.id, seat["seat"], seat["coin"]);
		return With(With(Ok(), Coins(p)), "yell_seat_release_list", new List<object> { seat["seat"].ToString() },
			"yell_seat_release_info", YellReleaseInfo(p), "yell_seat_open_dialog", "1");
	}

	// history/package_deal's reply (SetBuyConfirm): the adult characters and, for an owner of one, the
	// seats, those without a price released.
	static Dictionary<string, object> YellSeatsBought(Player p)
	{
		var reply = With(YellSeats(p), "adult_character", Adults(p));
		if (p.adults.Count == 0) return reply;
		return With(reply, "yell_seat_release_list", YellSeatRows().Where(s => ToInt(s["coin"]) == 0).Select(s => (object)s["seat"].ToString()).ToList());
	}

	// user/info_get's adult_character: each adult character owned, at level 1, the first of each adult equipped.
	static List<object> Adults(Player p)
	{
		return p.adults.Select(a => (object)new Dictionary<string, object> { { "adult_id", (a - 300000) / 1000 * 1000 }, { "item_id", (a - 300000) % 1000 },
			{ "lv", 1 }, { "num", 1 }, { "equip", p.adults.First(b => b / 1000 == a / 1000) == a ? 1 : 0 } }).ToList();
	}
}
