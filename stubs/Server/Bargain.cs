// Stand-in for the game's server, the bargain: the tension gauge's points, earned as the
// bargain_point rows of master.json say and reset at the daily switch, and the silver and gold draws
// from each player's own box of gacha_box_prize rows, paid with those points.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	// A player's bargain: points held and earned today, the points the Menu last showed, the day's
	// count of each bargain_point type and the box rows drawn from each bargain gacha.
	class Bargain
	{
		public int point, total, shown;
		public DateTime until;   // the daily switch that ends this day's points
		public Dictionary<int, int> counts = new Dictionary<int, int>();
		public Dictionary<int, List<int>> drawn = new Dictionary<int, List<int>>();
	}

	// bargain_point types the stand-in gives points for (1 and 13 are BargainPoint.PointType's).
	const int BargainPremium = 1, BargainRun = 2, BargainShare = 3, BargainNormal = 13;
	// The tension resets every day at 6:00 (BargainHowTo's text).
	const int BargainSwitchHour = 6;

	static DateTime BargainSwitch()
	{
		var at = DateTime.Today.AddHours(BargainSwitchHour);
		return at > DateTime.Now ? at : at.AddDays(1);
	}

	// master.json's bargain_setting row, open from the last daily switch for a week.
	static Dictionary<string, object> BargainSetting()
	{
		var at = BargainSwitch();
		return With(new Dictionary<string, object>((Dictionary<string, object>)data["bargain_setting"]),
			"start_at", at.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), "end_at", at.AddDays(6).ToString("yyyy-MM-dd HH:mm:ss"));
	}

	// The silver or gold gacha_master row on sale now.
	static Dictionary<string, object> BargainGacha(string type)
	{
		return Table("gacha_master").Cast<Dictionary<string, object>>().FirstOrDefault(r => r["gacha_type"].ToString() == type
			&& DateTime.Parse(r["start_at"].ToString()) < DateTime.Now && DateTime.Now < DateTime.Parse(r["end_at"].ToString()));
	}

	// The fields of BargainStatus.UpdateBargainStatusFromApiResult, after the daily reset.
	static Dictionary<string, object> BargainFields(Player p)
	{
		var b = p.bargain;
		var until = BargainSwitch();
		if (b.until != until)
		{
			b.point = b.total = b.shown = 0;
			b.counts.Clear();
			b.until = until;
		}
		return With(new Dictionary<string, object>(), "bargain_enable", "1", "bargain_point", b.point, "bargain_total_point", b.total,
			"bargain_daily_switch_unix_time", new DateTimeOffset(until).ToUnixTimeSeconds(),
			"bargain_limit_over", b.total >= ToInt(BargainSetting()["daily_max_total_point"]) ? 1 : 0,
			"bargain_point_count", b.counts.ToDictionary(kv => kv.Key.ToString(), kv => (object)kv.Value),
			"bargain_master_data", new Dictionary<string, object> { { "bargain_setting", new List<object> { BargainSetting() } } });
	}

	// user/login_check: the fields, with the points the Menu showed last (its gauge counts up from there).
	static Dictionary<string, object> BargainLogin(Player p)
	{
		var reply = With(BargainFields(p), "bargain_point_before", p.bargain.shown);
		p.bargain.shown = p.bargain.point;
		return reply;
	}

	// The points of a bargain_point row (min to max) for each of `times` deeds, within its daily limit
	// and the day's total cap (points past the cap are lost); bargain_open_dialog once they fill the
	// gauge (the dearer draw's price).
	static Dictionary<string, object> BargainEarn(Player p, int type, int times = 1)
	{
		BargainFields(p);
		var b = p.bargain;
		var row = Table("bargain_point").Cast<Dictionary<string, object>>().First(r => ToInt(r["type"]) == type);
		int count, before = b.point, max = ToInt(BargainSetting()["daily_max_total_point"]);
		int full = new[] { "silver", "gold" }.Select(BargainGacha).Where(r => r != null).Max(r => ToInt(r["price"]));
		b.counts.TryGetValue(type, out count);
		for (int n = 0; n < times && (ToInt(row["daily_limit"]) == 0 || count < ToInt(row["daily_limit"])) && b.total < max; n++)
		{
			int gain = Math.Min(random.Next(ToInt(row["min_point"]), ToInt(row["max_point"]) + 1), max - b.total);
			b.point += gain;
			b.total += gain;
			b.counts[type] = ++count;
			Console.WriteLine("player {0} earned {1} bargain points ({2}): {3} held, {4} today", p.id, gain, row["title"], b.point, b.total);
		}
		var reply = BargainFields(p);
		if (before < full && b.point >= full) reply["bargain_open_dialog"] = 1;
		return reply;
	}

	// bargain/gacha (BargainConfirm): num prizes from the player's box of the silver or gold draw, each
	// box row once, by rate, for the price in points; 31601 short of points, 31602 the box is empty.
	static Dictionary<string, object> BargainDraw(Player p, string type, int num)
	{
		BargainFields(p);
		var row = BargainGacha(type);
		if (row == null || num < 1) return Fail(31603, "no bargain draw " + type + " x" + num);
		int id = ToInt(row["id"]), price = ToInt(row["price"]) * num;
		if (p.bargain.point < price) return Fail(31601, "not enough bargain points");
		List<int> drawn;
		if (!p.bargain.drawn.TryGetValue(id, out drawn)) p.bargain.drawn[id] = drawn = new List<int>();
		var box = Table("gacha_box_prize").Cast<Dictionary<string, object>>().Where(r => ToInt(r["box_gacha_id"]) == id).ToList();
		var left = Enumerable.Range(0, box.Count).Except(drawn).ToList();
		if (left.Count < num) return Fail(31602, "the box is empty");
		p.bargain.point -= price;
		var prizes = new List<object>();
		for (int n = 0; n < num; n++)
		{
			int roll = random.Next(left.Sum(i => ToInt(box[i]["rate"]))), pick = left.Last(), level;
			foreach (var i in left) if ((roll -= ToInt(box[i]["rate"])) < 0) { pick = i; break; }
			left.Remove(pick);
			drawn.Add(pick);
			int card = ToInt(box[pick]["card_id"]);
			p.cards.TryGetValue(card, out level);
			p.cards[card] = level + 1;
			prizes.Add(With(new Dictionary<string, object>(box[pick]), "before", level, "after", level + 1));
			Console.WriteLine("player {0} drew card {1} (lv {2} -> {3}) from bargain {4} for {5} points; {6} left", p.id, card, level, level + 1, id, price, p.bargain.point);
		}
		return With(With(Ok(), BargainFields(p)), "prize", prizes);
	}
}
