// Stand-in for the game's server, continued (see Program.cs): the Menu's opening pop-ups and offers.
// Notices, comeback, newcomer, battle and weekday bonuses, the starter set (package deal) and
// the coin campaign, all from master.json and the player's state; and the plain pages their web views load.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;

public static partial class Program
{
	// user/login_check: the notices of master.json newer than the last one the device has shown
	// (the request's notice_id and notice_extra_id), keyed by id as the Menu reads them.
	static Dictionary<string, object> Notices(Dictionary<string, object> req)
	{
		var reply = new Dictionary<string, object>();
		foreach (var kind in new[] { "notice_id", "notice_extra_id" })
		{
			var fresh = Rows(((Dictionary<string, object>)data["notices"])[kind]).Where(n => ToInt(n["id"]) > ToInt(req[kind]))
				.ToDictionary(n => n["id"].ToString(), n => (object)With(new Dictionary<string, object>(), "id", n["id"]));
			if (fresh.Count > 0) reply[kind] = fresh;
		}
		return reply;
	}

	// user/login_check, before the day's login bonus. The first check of a day brings the
	// comeback reward (the last check was comeback_reward.days or more ago) and the newcomer reward of the
	// nth day since registration (while newcomer_reward has rows); each battle_bonus row is granted once
	// the battles played reach it; the weekday bonus is today's weekday_bonus row; the starter set on
	// offer and the coin campaign come along. What is granted shows in the reply's balances.
	static Dictionary<string, object> OpeningBonuses(Player p)
	{
		var reply = new Dictionary<string, object>();
		var now = DateTime.Now;
		if (p.lastBonus.Date != now.Date)
		{
			var comeback = (Dictionary<string, object>)data["comeback_reward"];
			if (p.lastBonus != default(DateTime) && (now - p.lastBonus).TotalDays >= ToInt(comeback["days"]))
			{
				Reward(p, ToInt(comeback["item_id"]), ToInt(comeback["item_num"]), "Comeback reward");
				reply["comeback_reward"] = With(new Dictionary<string, object>(), "id", comeback["id"]);
			}
			var newcomer = (List<object>)data["newcomer_reward"];
			int nth = (now.Date - p.registered.Date).Days + 1;
			if (nth <= newcomer.Count)
			{
				var r = (Dictionary<string, object>)newcomer[nth - 1];
				Reward(p, ToInt(r["item_id"]), ToInt(r["item_num"]), "Newcomer bonus day " + nth);
				reply["newcomer_reward"] = With(new Dictionary<string, object>(), "nth_time", nth, "item", newcomer,
					"limit", p.registered.Date.AddDays(newcomer.Count).ToString("yyyy-MM-dd HH:mm:ss"));
			}
		}
		var bonuses = Rows(data["battle_bonus"]).OrderBy(b => ToInt(b["battle_count"])).ToList();
		foreach (var b in bonuses.Where(b => ToInt(b["battle_count"]) > p.battleBonusAt && ToInt(b["battle_count"]) <= p.battleCount))
		{
			p.battleBonusAt = ToInt(b["battle_count"]);
			Reward(p, 2001, ToInt(b["gold_num"]), "Battle bonus");
			Reward(p, 3001, ToInt(b["medal_num"]), "Battle bonus");
			Reward(p, ToInt(b["item_id"]), ToInt(b["item_num"]), "Battle bonus");
			var next = bonuses.FirstOrDefault(n => ToInt(n["battle_count"]) > p.battleBonusAt);
			reply["battle_bonus"] = With(new Dictionary<string, object>(b), "battle_next", next == null ? 0 : next["battle_count"]);
		}
		var day = Rows(data["weekday_bonus"]).FirstOrDefault(w => w["weekday"].ToString() == now.DayOfWeek.ToString());
		if (day != null)
		{
			string today = now.Date.ToString("yyyy-MM-dd HH:mm:ss"), tomorrow = now.Date.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
			reply["weekday_bonus"] = With(new Dictionary<string, object>(), "weekday_id", day["weekday_id"], "bonus_id", day["bonus_id"], "rate", day["rate"],
				"start_at", today, "end_at", tomorrow, "bonus_start_at", today, "bonus_end_at", tomorrow, "is_next_ranking", "0",
				"next_ranking_start_at", now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7).ToString("yyyy-MM-dd HH:mm:ss"));
		}
		return With(With(With(With(reply, PackageDeal(p)), CoinAddition()), Status(p)), "item", Owned(p.items, false));
	}

	// A reward announced at login_check: what the reply carries (bags, medals, run items) at once, the rest
	// (coins, cards) into the present box, where present/get_present hands it over with the balances.
	static void Reward(Player p, int item, int num, string mes)
	{
		if (num <= 0) return;
		if (item == 1001 || item == 3001 || item == 4001 || item == 4002) Grant(p, item, num);
		else AddPresent(p, item, num, mes);
		Console.WriteLine("player {0} {1}: {2} x{3}", p.id, mes, item, num);
	}

	// user/package_deal, login_check: the first package_deal row the player has not bought, while
	// its days since registration last (limit_time, Unix seconds); nothing once none is left.
	static Dictionary<string, object> PackageDeal(Player p)
	{
		var row = Rows(data["package_deal"]).FirstOrDefault(r => !p.packageDeals.Contains(ToInt(r["id"])) && DateTime.Now < p.registered.Date.AddDays(ToInt(r["days"])));
		return row == null ? new Dictionary<string, object>() : With(new Dictionary<string, object>(), "package_deal",
			With(new Dictionary<string, object>(row), "limit_time", new DateTimeOffset(p.registered.Date.AddDays(ToInt(row["days"]))).ToUnixTimeSeconds()));
	}

	// history/package_deal: the set on offer, paid with coins (free ones first; 31401 when they are
	// short, as for the other coin purchases), its contents granted.
	static Dictionary<string, object> BuyPackageDeal(Player p, int id)
	{
		object offer;
		if (!PackageDeal(p).TryGetValue("package_deal", out offer) || ToInt(((Dictionary<string, object>)offer)["id"]) != id) return Fail(1, "package deal " + id + " is not on offer");
		var set = (Dictionary<string, object>)offer;
		if (!Spend(p, ToInt(set["price"]))) return Fail(31401, "not enough coins");
		foreach (var c in Rows(set["contents"])) Grant(p, ToInt(c["item_id"]), ToInt(c["item_num"]));
		p.packageDeals.Add(id);
		Console.WriteLine("player {0} bought package deal {1} for {2} coins", p.id, id, set["price"]);
		return With(With(With(With(Ok(), Status(p)), Coins(p)), "card", Owned(p.cards, true), "character", Owned(p.supporters, true), "item", Owned(p.items, false)),
			YellSeatsBought(p));   // an adult character in the set opens the yell seats
	}

	// user/coin_addition, login_check: the coin campaign of master.json, open until the end of today.
	static Dictionary<string, object> CoinAddition()
	{
		return With(new Dictionary<string, object>(), "coin_addition",
			With(new Dictionary<string, object>((Dictionary<string, object>)data["coin_addition"]), "limit_time", new DateTimeOffset(DateTime.Today.AddDays(1)).ToUnixTimeSeconds()));
	}

	// GET of a page a web view loads (the web-view stand-in only prints the URL): a notice (?id=, ?extraId=)
	// or all of them (Options > Info), the comeback reward, a starter set, the coin store's legal pages,
	// a gacha's rates; plain pages, null for another path.
	static byte[] Page(string path, NameValueCollection q)
	{
		var notices = (Dictionary<string, object>)data["notices"];
		IEnumerable<Dictionary<string, object>> rows;
		if (path == "webview/notice")
			rows = Rows(notices[q["extraId"] != null ? "notice_extra_id" : "notice_id"]).Where(n => (q["id"] ?? q["extraId"] ?? n["id"].ToString()) == n["id"].ToString());
		else if (path == "webview/comeback") rows = new[] { (Dictionary<string, object>)data["comeback_reward"] };
		else if (path == "package_deal.php") rows = Rows(data["package_deal"]).Where(r => r["id"].ToString() == q["img_id"]);
		else if (path.StartsWith("legal_")) rows = Rows(data["legal"]).Where(r => r["page"].ToString() == path);
		else if (path == "webview/gacha/rate") rows = GachaRates(ToInt(q["gacha_id"]));   // the gacha's rates
		else return null;
		Console.WriteLine("GET {0}", path);
		return Encoding.UTF8.GetBytes("<html><body>" + string.Concat(rows.Select(r => "<h1>" + WebUtility.HtmlEncode(Field(r, "title") + Field(r, "name")) + "</h1><p>" + WebUtility.HtmlEncode(Field(r, "text")) + "</p>")) + "</body></html>");
	}

	static IEnumerable<Dictionary<string, object>> Rows(object list) { return ((List<object>)list).Cast<Dictionary<string, object>>(); }
}
