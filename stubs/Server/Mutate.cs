// Stand-in for the game's server: the transform mode and the mutate revive. The transform mode
// opens to a player whose league reaches the cheetah class (MutateDetail; master.json "mutate" league),
// announced once by the login check (InfoMutate) with a prize drawn from the "mutate" gacha's pool;
// the prize is the player's first mutate card; then the player can choose another (CosplayDetail's
// transform button), which run/start and user/equip_update send. run/start offers the revive to a
// player with a mutate card, for a run whose score ends within a range of the player's high score;
// history/mutate pays for it in coins, history/mutate_kind in another kind (mutate_kinds: 1 bags).
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	// The mutate fields of run/start (RunSceneController.ApiUserRunStart) for the mutate card it sends
	// (kept by Equip); the score range in percent of the high score.
	static Dictionary<string, object> MutateRunStart(Player p)
	{
		var m = (Dictionary<string, object>)data["mutate"];
		if (p.mutateCard == 0) return With(new Dictionary<string, object>(), "mutate_enable", 0);
		Console.WriteLine("player {0} may mutate into card {1}", p.id, p.mutateCard);
		return With(new Dictionary<string, object>(), "mutate_enable", 1, "mutate_price", m["price"], "score_max", p.hiPoint,
			"score_range_min", (long)p.hiPoint * ToInt(m["score_min_percent"]) / 100, "score_range_max", (long)p.hiPoint * ToInt(m["score_max_percent"]) / 100,
			"stage_ratio_list", m["stage_ratio_list"], "mutate_kinds", m["kinds"], "mutate_type", m["type"]);
	}

	// history/mutate (kind 0, MutateConfirm.MutateExe) and history/mutate_kind (MutateExeKind): the
	// price of going on in the run under way, refused when short.
	static Dictionary<string, object> Mutate(Player p, int kind)
	{
		var m = (Dictionary<string, object>)data["mutate"];
		object price;
		if (p.runKey == 0) return Fail(1, "no run under way");
		if (kind == 0)
		{
			if (!Spend(p, ToInt(m["price"]))) return Fail(31401, "not enough coins");
		}
		else
		{
			if (kind != 1 || !((Dictionary<string, object>)m["kinds"]).TryGetValue("1", out price)) return Fail(1, "no mutate paid in kind " + kind);
			Status(p);
			if (p.hp < ToInt(price)) return Fail(31401, "not enough bags");
			if (p.hp >= MaxHp) p.lastHealTime = Now();
			p.hp -= ToInt(price);
		}
		Console.WriteLine("player {0} mutated in kind {1}; {2} coins, {3} bags left", p.id, kind, p.coinGive + p.coinPurchase, p.hp);
		return With(With(Ok(), Status(p)), Coins(p));
	}

	// login_check once the player's league reaches the cheetah class: mutated, mutated_open and the prize
	// (a card of the "mutate" gacha_master row's pool, given now, and the player's mutate card, which
	// CosplayDetail presumes once the mode is open), as GachaResult reads a gacha_box_prize row.
	static Dictionary<string, object> MutateLogin(Player p)
	{
		var reply = new Dictionary<string, object>();
		if (p.mutated != 0 || League(p) < ToInt(((Dictionary<string, object>)data["mutate"])["league"])) return reply;
		p.mutated = 1;
		reply = With(reply, "mutated", "1");
		var row = Table("gacha_master").Cast<Dictionary<string, object>>().FirstOrDefault(r => r["gacha_type"].ToString() == "mutate");
		var pool = GachaPool(row);
		if (pool.Count == 0) return With(reply, "mutated_open", 1, "mutated_prize", null);
		int roll = random.Next(pool.Sum(r => ToInt(r["weight"]))), card = 0, level;
		foreach (var r in pool) if ((roll -= ToInt(r["weight"])) < 0) { card = ToInt(r["card_id"]); break; }
		p.cards.TryGetValue(card, out level);
		p.cards[card] = level + 1;
		p.mutateCard = card;
		var cosplay = Table("cosplay_base").Cast<Dictionary<string, object>>().First(c => ToInt(c["card_id"]) == card);
		Console.WriteLine("player {0} got card {1} for opening the transform mode", p.id, card);
		return With(reply, "mutate_card_id", card.ToString(), "mutate_card_lv", (level + 1).ToString(), "mutated_open", 1, "mutated_prize", new List<object> { new Dictionary<string, object> {
			{ "box_gacha_id", row["id"] }, { "card_id", card }, { "rare", cosplay["rare"] }, { "rate", 0 }, { "kind", 5 },
			{ "item_id", 100000 + card }, { "item_num", 1 }, { "before", level }, { "after", level + 1 } } });
	}
}
