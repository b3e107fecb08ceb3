// Stand-in for the game's server (the real one is not part of the project): a console program on
// 127.0.0.1 that answers the game's requests in its own envelope (data0/data1/data2, Rijndael-256
// CBC, zero padding, gzip for data0 = 2), keeps players in memory and serves master data from
// master.json and blank placeholder asset bundles on the CDN path. Usage: mono Server.exe PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Conversion;

public static partial class Program
{
	class Player
	{
		public int id;
		public string uuid, authCode, nickname;
		public int level = 1, exp, hp = MaxHp, medal, coinPurchase, coinGive, termsVersion;
		public int equipCard, equipCharacter, mutateCard, hiPoint, hiDistance, hiMedal, totalPlay, loginDays;
		public long lastHealTime;
		public DateTime lastLogin, lastBonus;
		public Dictionary<int, int> cards = new Dictionary<int, int>();       // card id -> level
		public Dictionary<int, int> supporters = new Dictionary<int, int>();  // character id -> level
		public Dictionary<int, int> items = new Dictionary<int, int>();       // item id -> count
		public List<Dictionary<string, object>> presents = new List<Dictionary<string, object>>();
		public List<int> friends = new List<int>();
		public List<int> requests = new List<int>();   // players this one asked to be friends
		public Dictionary<int, DateTime> bagOpen = new Dictionary<int, DateTime>();  // friend id -> next bag allowed
		public int pushOk = 1;                          // push notices wanted
		public long runKey;                             // onetime_key of the run under way
		public DateTime registered = DateTime.Now;      // the newcomer bonus's days and the starter sets' periods count from here
		public int battleCount;                         // battles played; the battle bonus reads it
		public int garaponCoupons;                      // garapon draws won in battles, not yet drawn
		public int battleBonusAt;                       // battle_count of the last battle bonus granted
		public List<int> packageDeals = new List<int>(); // starter sets bought
		public DateTime videoDay;                       // the day of the video views counted
		public int videoViews, runVideoViews;           // the day's views of the Menu's and the run's video
		public Bargain bargain = new Bargain();         // bargain points, counts and boxes
		public long authCodeEnd;                        // when the migration code in authCode runs out
		public List<Run> runs = new List<Run>();        // the runs registered (league weeks, the marathon)
		public DateTime leagueResultWeek;               // the league week whose result was sent
		public DateTime marathonResult;                 // the end of the marathon whose group reward was sent
		public Dictionary<string, int> missionCounts = new Dictionary<string, int>();  // event-mission counts by run_finish field
		public int missionEvent;                        // the event (yyyyMM) of those counts
		public int missionExtra;                        // the extra challenges cleared in that event
		public long galaxyPoint;                        // UFO points in the galaxy event
		public bool ufoRun;                             // the run under way is a UFO run, not yet registered
		public int mutated;                             // 1 once the transform mode is open to the player
		public HashSet<int> yellSeats = new HashSet<int>();   // yell seats released with coins
		public Dictionary<int, int[]> seated = new Dictionary<int, int[]>();   // yell seat -> {adult_id, item_id} of its occupant
		public List<int> adults = new List<int>();      // adult characters, as item ids 300000 + adult_id + item_id
		public int dailyRank;                           // the daily-mission rank under way, those below it cleared
		public DateTime dailyDay;                       // the mission day of that rank
		public bool dailyNotice;                        // a run cleared a daily mission since the last login_check
	}

	const int MaxHp = 5, HealSeconds = 900, NameMax = 12, FriendMax = 30;
	static Dictionary<string, object> data;        // master.json
	static List<object> bundles;                   // asset_bundle_version rows
	static readonly Dictionary<string, Player> byUuid = new Dictionary<string, Player>();
	static readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();
	static int nextPresentId = 1;

	public static int Main(string[] args)
	{
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: mono Server.exe PORT   (the game: GAME_SERVER_URL=http://127.0.0.1:PORT/)");
			return 2;
		}
		data = (Dictionary<string, object>)Json.Decode(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "master.json")));
		var seen = new HashSet<string>();
		foreach (var part in ((Dictionary<string, object>)data["parts"]).Values)
			foreach (var table in ((Dictionary<string, object>)part).Keys)
				if (!seen.Add(table)) throw new InvalidDataException("master.json: table in two parts: " + table);
		bundles = Table("asset_bundle_version");

		var listener = new HttpListener();
		listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
		listener.Start();
		Console.WriteLine("stand-in server on http://127.0.0.1:{0}/ (CDN at /cdn/)", port);
		while (true)
		{
			var ctx = listener.GetContext();
			try { Serve(ctx); }
			catch (Exception e) { Console.WriteLine("error {0}: {1}", ctx.Request.Url.AbsolutePath, e); ctx.Response.StatusCode = 500; }
			ctx.Response.Close();
		}
	}

	static void Serve(HttpListenerContext ctx)
	{
		var path = ctx.Request.Url.AbsolutePath.TrimStart('/');
		byte[] body;
		if (path.StartsWith("cdn/"))
		{
			// <CDN>unity55x/assetbundle/<name>.android.unity3d?v=<version>
			var name = Path.GetFileName(path).Replace(".android.unity3d", "");
			var row = bundles.Cast<Dictionary<string, object>>().FirstOrDefault(r => string.Equals(r["bundle_name"].ToString(), name, StringComparison.OrdinalIgnoreCase));
			Console.WriteLine("GET {0} {1}", path, row == null ? 404 : 200);
			if (row == null) { ctx.Response.StatusCode = 404; return; }
			body = Placeholder(ToInt(row["checksum_android"]));
		}
		else if (ctx.Request.HttpMethod == "GET")
		{
			// The pages of the notices, the comeback reward, the starter sets and the legal notices.
			if ((body = Page(path, ctx.Request.QueryString)) == null) { ctx.Response.StatusCode = 404; return; }
			ctx.Response.ContentType = "text/html";
		}
		else
		{
			var form = ParseForm(new StreamReader(ctx.Request.InputStream).ReadToEnd());
			var req = Decode(form);
			var reply = Answer(path, req);
			Console.WriteLine("POST {0} player={1} failed={2}", path, ctx.Request.QueryString["player_id"], reply["failed"]);
			body = Encoding.UTF8.GetBytes(Encode(reply));
			ctx.Response.ContentType = "application/json";
		}
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
	}

	// A file of at most two bytes whose checksum (the game's AssetBundleWriter rule: a += byte,
	// b += a, mod 256, checksum = a << 8 | b) equals the row's.
	static byte[] Placeholder(int checksum)
	{
		if (checksum == 0) return new byte[0];
		int a = (checksum >> 8) & 255, b = checksum & 255, x = (b - a) & 255;
		return new[] { (byte)x, (byte)((a - x) & 255) };
	}

	//--------------------------------------------------------------------------
	// Envelope
	//--------------------------------------------------------------------------
	static Dictionary<string, string> ParseForm(string text)
	{
		var form = new Dictionary<string, string>();
		foreach (var pair in text.Split('&'))
		{
			var kv = pair.Split(new[] { '=' }, 2);
			if (kv.Length == 2) form[Unescape(kv[0])] = Unescape(kv[1]);
		}
		return form;
	}

	static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

	static Dictionary<string, object> Decode(Dictionary<string, string> form)
	{
		var bytes = CryptAES.DecryptRJ256(Config.Get("AES", "Key"), form["data1"], Convert.FromBase64String(form["data2"]));
		if (form["data0"] == "2") bytes = CompressionGZ.Decode(bytes);
		return (Dictionary<string, object>)Json.Decode(Encoding.UTF8.GetString(bytes).TrimEnd('\0'));
	}

	static string Encode(Dictionary<string, object> reply)
	{
		// Newtonsoft keeps the reply's key order (a ranking map is in rank order), which Json.Encode sorts.
		var json = Newtonsoft.Json.JsonConvert.SerializeObject(reply);
		// Spaces up to the 32-byte block keep the zero padding away from the client's JSON parser.
		json += new string(' ', (32 - Encoding.UTF8.GetByteCount(json) % 32) % 32);
		var iv = Config.Get("AES", "Iv");
		var enc = CryptAES.EncryptRJ256(Config.Get("AES", "Key"), iv, Encoding.UTF8.GetBytes(json));
		return Json.Encode(new Dictionary<string, object> { { "data0", "1" }, { "data1", iv }, { "data2", Convert.ToBase64String(enc) } });
	}

	static Dictionary<string, object> Ok() { return new Dictionary<string, object> { { "failed", 0 } }; }
	static Dictionary<string, object> Fail(int code, string message) { return new Dictionary<string, object> { { "failed", code }, { "failed_mes", message } }; }

	//--------------------------------------------------------------------------
	// Endpoints
	//--------------------------------------------------------------------------
	static Dictionary<string, object> Answer(string endpoint, Dictionary<string, object> req)
	{
		var uuid = Field(req, "uuid");
		Player p;
		byUuid.TryGetValue(uuid, out p);
		var auth = Field(req, "check_auth_code");
		// get_login_strat_data is the call that hands the code out, so it is not checked.
		if (p != null && auth != "" && auth != p.authCode && endpoint != "user/get_login_strat_data")
		{
			if (p.uuid != uuid) byUuid.Remove(uuid);   // the device the data left is told once, then is a new device
			return Fail(10, "this device's data was moved to another device");
		}

		switch (endpoint)
		{
		case "language/get_language_data":
			return With(Ok(), "language", data["language"], "asset_bundle_version", bundles, "cosplay_base", Table("cosplay_base"), "dictionary", Dictionary(req));
		case "localize/dictionary":
			return With(Ok(), "dictionary", Dictionary(req), "asset_bundle_version", bundles);
		case "terms/info":
			return With(Ok(), "terms_version", data["terms_version"], "terms", data["terms"]);
		case "terms/result":
			if (p != null) p.termsVersion = ToInt(req["terms_version"]);
			return Ok();
		case "user/ngword":
			return NgWord(Field(req, "word")) ? Fail(33101, "This name can't be used.") : Ok();
		case "user/register":
			return Register(uuid, req, p);
		case "master/apart":
			var part = Field(req, "part_id");
			var parts = (Dictionary<string, object>)data["parts"];
			if (!parts.ContainsKey(part)) return Fail(1, "unknown part_id " + part);
			return With(Ok(), "master_version", data["master_version"], "master_data", parts[part]);
		case "galaxy/masters":
			return With(Ok(), (Dictionary<string, object>)data["galaxy_masters"]);
		case "master/loading_announce":
			var tips = (List<object>)data["tips"];
			return With(Ok(), (Dictionary<string, object>)tips[new Random().Next(tips.Count)]);
		case "master/loading_announce_list":
			return With(Ok(), "tips_list", data["tips"]);
		case "research/log":
		case "research/elapsed_time":
		case "receipt/item_buy_failed":
			return Ok();
		}

		// data migration (the entering device may be a new one)
		switch (endpoint)
		{
		case "option/get_authorization_code":
			return p == null ? Fail(4, "unknown device") : GetAuthCode(p);
		case "option/enter_authorization_code":
		case "option/transfer_user":
			return EnterAuthCode(p, uuid, req, endpoint == "option/transfer_user");
		}

		// Everything below belongs to a registered device.
		if (p == null) return Fail(4, "unknown device");
		switch (endpoint)
		{
		case "user/get_login_strat_data":
			return With(Ok(), "app_player_id", p.id, "check_auth_code", p.authCode);
		case "user/login":
			var newUuid = Field(req, "new_uuid");
			if (newUuid != "") { byUuid.Remove(p.uuid); byUuid[p.uuid = newUuid] = p; }
			p.lastLogin = DateTime.Now;
			return With(Ok(), "push_ok", p.pushOk, "app_start_date", p.lastLogin.ToString("yyyy-MM-dd HH:mm:ss"),
				"is_terms_update", p.termsVersion < ToInt(data["terms_version"]), "is_galaxy_enable", EventOn("galaxy") ? "1" : "0",
				"is_scene_gacha", false, "review_version", "0", "mutated_enable", "1", "inquiry_permit", "0");
		case "user/info_get":
			return With(With(Ok(), Status(p)), "user_id", p.id.ToString(), "player_id", p.id.ToString(), "nickname", p.nickname,
				"coin_purchase", p.coinPurchase.ToString(), "coin_give", p.coinGive.ToString(), "coin_sum", (p.coinPurchase + p.coinGive).ToString(),
				"ralbenor_id", null, "card", Owned(p.cards, true), "character", Owned(p.supporters, true), "item", Owned(p.items, false), "adult_character", Adults(p));
		case "user/login_check":
			if (ToInt(req["master_version"]) != ToInt(data["master_version"])) return Fail(7, "master data updated");
			return With(LoginCheck(p), Notices(req));   // notices
		case "master/server":
			return ToInt(req["master_version"]) != ToInt(data["master_version"]) ? Fail(7, "master data updated") : Ok();
		case "present/inquiry":
			int offset = ToInt(req["offset"]), limit = ToInt(req["limit"]);
			return With(Ok(), "records", p.presents.Skip(offset).Take(limit).Cast<object>().ToList());
		case "friend/Inquiry":
			return With(Ok(), FriendLists(p));
		case "present/send":
			return SendBag(p, ToInt(req["send_user_id"]), ToInt(req["id"]), ToInt(req["num"]));
		case "present/send_friend_all":
			foreach (var id in p.friends.ToList()) SendBag(p, id, ToInt(req["id"]), ToInt(req["num"]));   // those not yet open are skipped
			return With(Ok(), "friend", FriendLists(p));
		case "friend/search":
			return With(Ok(), "users", byId.Values.Where(f => f != p && f.nickname == Field(req, "param")).Take(ToInt(req["limit"])).Select(User).ToList());
		case "friend/detail":
			Player other;
			byId.TryGetValue(ToInt(req["player_id"]), out other);
			return With(Ok(), "user", other == null ? null : User(other), "friend_count", other == null ? 0 : other.friends.Count);
		case "friend/request":
		case "friend/update":
			return FriendUpdate(p, endpoint == "friend/request" ? "request" : Field(req, "type"), (List<object>)req["user_ids"]);
		case "present/get_present":
			return GetPresent(p, ToInt(req["present_id"]));
		case "user/rename":
			var newName = Field(req, "nickname").Trim();
			if (newName.Length == 0 || newName.Length > NameMax) return Fail(30102, "name must be 1 to " + NameMax + " characters");
			if (NgWord(newName)) return Fail(30401, "This name can't be used.");
			Console.WriteLine("renamed player {0} \"{1}\" to \"{2}\"", p.id, p.nickname, newName);
			p.nickname = newName;
			return Ok();
		case "option/push_status":
			p.pushOk = ToInt(req["push_ok"]);
			Console.WriteLine("player {0} push {1}", p.id, p.pushOk);
			return Ok();
		case "user/package_deal":
			return With(Ok(), PackageDeal(p));
		case "user/check_over_date":
			return p.lastLogin.Date != DateTime.Now.Date ? Fail(11, "the date has changed") : Ok();
		case "user/equip_update":
			return Equip(p, req) ? Ok() : Fail(1, "equipment not owned");
		case "run/start":
			return RunStart(p, req);
		case "run/run_finish":
			return RunFinish(p, req);
		case "user/get_effects":
			// The equipped outfit's effects (cosplay_effect rows), param = base + per level above 1.
			return With(Ok(), "cosplay", Table("cosplay_effect").Cast<Dictionary<string, object>>().Where(e => ToInt(e["card_id"]) == p.equipCard)
				.ToDictionary(e => e["effect_id"].ToString(), e => (object)new Dictionary<string, object> { { "param", ToInt(e["effect_param_base"]) + ToInt(e["effect_param_lv"]) * (p.cards[p.equipCard] - 1) } }));
		}
		// gacha, coin store, medal shop, bag shop
		switch (endpoint)
		{
		case "maintenance/status":
			return With(Ok(), "message", "");   // the store is open
		case "user/coin_addition":
			return With(Ok(), CoinAddition());
		case "history/consume_coin":
			return ConsumeCoin(p, ToInt(req["id"]));
		case "scene/gacha/start":
			return With(Ok(), GachaDatas(p));
		case "scene/gacha/type_exec":
			return GachaExec(p, req);
		case "scene/gacha/prize":
		case "scene/gacha/rate":
			return GachaPrizes(p, ToInt(req["gachaId"]), endpoint.EndsWith("prize"));
		}
		// marathon
		switch (endpoint)
		{
		case "scene/marathon/start":
			return MarathonStart(p);
		case "scene/marathon/end":
			return Ok();
		}
		// supporters
		switch (endpoint)
		{
		case "user/supporter_condition":   // whether the unlock condition (medal route) is met, for each supporter not owned
			return With(Ok(), "supporter_condition", Table("supporter_base").Cast<Dictionary<string, object>>().Where(b => !p.supporters.ContainsKey(ToInt(b["character_id"])))
				.ToDictionary(b => b["character_id"].ToString(), b => (object)SupporterCondition(p, b)));
		case "master/otomo":
			return SupporterLevel(ToInt(req["id"]), ToInt(req["level"]));
		case "history/consume_medal":   // Otomo.OtomoUnlockExe unlocks with it, Otomolevel.SupporterLevelUp levels an owned one up
			return p.supporters.ContainsKey(ToInt(req["id"])) ? SupporterLevelUp(p, ToInt(req["id"])) : UnlockSupporter(p, ToInt(req["id"]), true);
		case "history/consume_coin_supporter":
			return UnlockSupporter(p, ToInt(req["id"]), false);
		}
		// mutate revive, yell seats
		switch (endpoint)
		{
		case "history/mutate":
			return Mutate(p, 0);
		case "history/mutate_kind":
			return Mutate(p, ToInt(req["kind"]));
		case "history/consume_coin_yell_seat":
			return YellSeatRelease(p, Field(req, "condition"));
		}
		// starter set
		switch (endpoint)
		{
		case "history/package_deal":
			return BuyPackageDeal(p, ToInt(req["id"]));
		}
		// video rewards
		switch (endpoint)
		{
		case "video/start":
		case "video/info":
		case "video/result":
		case "video/run_watch_info":
		case "video/run_watch_complete":
			return VideoAnswer(p, endpoint, req);
		}
		// bargain
		switch (endpoint)
		{
		case "bargain/condition2":
			return With(Ok(), BargainFields(p));
		case "bargain/gacha":
			return BargainDraw(p, Field(req, "type"), ToInt(req["num"]));
		case "bargain/score_message":
			return With(Ok(), BargainEarn(p, BargainShare));
		case "gacha/gacha_data":
			return Ok();
		}
		// debug menus
		switch (endpoint)
		{
		case "debug/update":
			return DebugUpdate(p, Field(req, "ptn"), req["params"] as Dictionary<string, object> ?? new Dictionary<string, object>());
		}
		// galaxy / UFO event
		switch (endpoint)
		{
		case "galaxy/data":
			return GalaxyData(p);
		case "galaxy/run_result":
			return GalaxyRunResult(p, req);
		case "galaxy/ufo_points":
			return With(Ok(), "ufo_points", UfoPoints());
		case "galaxy/extra_clear":
			return With(Ok(), "galaxy_extra_cleared_count", GalaxyExtraCleared(p.galaxyPoint), "galaxy_extra_cleared_count_first", GalaxyExtraCleared(p.galaxyPoint));
		}
		// online battle, garapon
		switch (endpoint)
		{
		case "master/battle_coupon":
			return With(Ok(), "battle_coupon", data["battle_coupon"]);
		case "battle/mission_get":   // num missions drawn from battle_mission_setting
			return With(Ok(), "mission_setting", Table("battle_mission_setting").OrderBy(m => random.Next()).Take(ToInt(req["num"])).ToList());
		case "battle/start":
			return BattleStart(p, req);
		case "battle/history":
			return BattleRound(p, req);
		case "battle/finish":
			return BattleFinish(p, req);
		case "garapon/start":
			return GaraponStart(p);
		case "garapon/prize":
			return With(Ok(), "prize", data["garapon_prizes"]);
		}
		return Fail(9, "not served by the stand-in server: " + endpoint);
	}

	// master/otomo (Otomolevel.GetSupporterLevel): effect params at a level (supporter_effect
	// param_base + param_lv per level above 1), the level-up price, the top level and the next level.
	static Dictionary<string, object> SupporterLevel(int id, int level)
	{
		var e = Table("supporter_effect").Cast<Dictionary<string, object>>().FirstOrDefault(r => ToInt(r["character_id"]) == id);
		if (e == null) return Fail(1, "unknown supporter " + id);
		int max = ToInt(e["max_lv"]);
		Func<int, Dictionary<string, object>> at = lv => Enumerable.Range(1, 6).Where(i => ToInt(e["effect" + i]) > 0)
			.Aggregate(With(new Dictionary<string, object>(), "lv", lv, "price", ToInt(e["price"]) * lv), (d, i) => With(d, "effect" + i + "_param", ToInt(e["param_base"]) + ToInt(e["param_lv"]) * (lv - 1)));
		var reply = With(Ok(), "current", at(level), "max", at(max));
		return level < max ? With(reply, "next", at(level + 1)) : reply;
	}

	// history/consume_medal, history/consume_coin_supporter (Otomo.OtomoUnlockExe): pays the
	// supporter_base price and adds the supporter at level 1; medals only once its condition is met.
	static Dictionary<string, object> UnlockSupporter(Player p, int id, bool medal)
	{
		var b = Table("supporter_base").Cast<Dictionary<string, object>>().FirstOrDefault(r => ToInt(r["character_id"]) == id);
		if (b == null || p.supporters.ContainsKey(id)) return Fail(1, "supporter unknown or owned");
		if (medal && !SupporterCondition(p, b)) return Fail(1, "unlock condition not met");
		int price = ToInt(b[medal ? "medal_price" : "coin_price"]);
		if (medal ? p.medal < price : !Spend(p, price)) return Fail(2, "not enough " + (medal ? "medals" : "coins"));
		if (medal) p.medal -= price;
		p.supporters[id] = 1;
		Console.WriteLine("player {0} unlocked supporter {1} for {2} {3}", p.id, id, price, medal ? "medals" : "coins");
		return With(With(Ok(), Coins(p)), "id", id, "lv", 1);
	}

	// The unlock condition of a supporter_base row: each supporter_N it names owned at supporter_lv_N or above.
	static bool SupporterCondition(Player p, Dictionary<string, object> b)
	{
		int lv;
		return Enumerable.Range(1, 3).All(i => ToInt(b["supporter_" + i]) == 0 || p.supporters.TryGetValue(ToInt(b["supporter_" + i]), out lv) && lv >= ToInt(b["supporter_lv_" + i]));
	}

	// history/consume_medal for an owned supporter (Otomolevel.SupporterLevelUp): the level-up price
	// master/otomo shows (supporter_effect price per level), refused at max_lv or when medals are short.
	static Dictionary<string, object> SupporterLevelUp(Player p, int id)
	{
		var e = Table("supporter_effect").Cast<Dictionary<string, object>>().FirstOrDefault(r => ToInt(r["character_id"]) == id);
		int lv = p.supporters[id], price = e == null ? 0 : ToInt(e["price"]) * lv;
		if (e == null || lv >= ToInt(e["max_lv"])) return Fail(32701, "no level above " + lv);
		if (p.medal < price) return Fail(2, "not enough medals");
		p.medal -= price;
		p.supporters[id] = ++lv;
		Console.WriteLine("player {0} levelled supporter {1} up to {2} for {3} medals", p.id, id, lv, price);
		return With(With(Ok(), Coins(p)), "id", id, "lv", lv);
	}

	static Dictionary<string, object> Register(string uuid, Dictionary<string, object> req, Player p)
	{
		var name = Field(req, "nickname").Trim();
		if (p != null) return Fail(30103, "this device is already registered");
		if (name.Length == 0 || name.Length > NameMax) return Fail(30102, "name must be 1 to " + NameMax + " characters");
		if (NgWord(name)) return Fail(30104, "This name can't be used.");
		var s = (Dictionary<string, object>)data["starter"];
		p = new Player
		{
			id = byId.Count + 1, uuid = uuid, nickname = name, authCode = Guid.NewGuid().ToString("N").Substring(0, 16),
			termsVersion = ToInt(req["terms_version"]), medal = ToInt(s["medal"]), coinGive = ToInt(s["coin_give"]),
			equipCard = ToInt(s["card_id"]), equipCharacter = ToInt(s["character_id"]),
			lastHealTime = Now(), lastLogin = DateTime.Now,
		};
		p.cards[p.equipCard] = 1;
		foreach (var c in (List<object>)s["cards"]) p.cards[ToInt(c)] = 1;
		p.supporters[p.equipCharacter] = 1;
		if (s.ContainsKey("characters")) foreach (var c in (List<object>)s["characters"]) p.supporters[ToInt(c)] = 1;
		foreach (Dictionary<string, object> i in (List<object>)s["items"]) p.items[ToInt(i["id"])] = ToInt(i["num"]);
		byUuid[uuid] = byId[p.id] = p;
		Console.WriteLine("registered player {0} \"{1}\"", p.id, name);
		return With(Ok(), "app_player_id", p.id);
	}

	static Dictionary<string, object> LoginCheck(Player p)
	{
		var reply = With(With(Ok(), Status(p)), "gacha_pack_enable", false, "item", Owned(p.items, false));
		reply = With(reply, BattleLoginCheck(p));
		reply = With(reply, VideoStatus(p));
		reply = With(reply, "is_galaxy_enable", EventOn("galaxy") ? "1" : "0");   // the galaxy event (its period is open now, GalaxyData)
		// The weekly league room and today's daily missions.
		reply = With(reply, "user_league", League(p), "ranking", Ranking(p));
		reply = With(reply, LeagueResult(p));
		reply = With(reply, DailyMissionLogin(p));
		reply = With(reply, OpeningBonuses(p));   // comeback, newcomer, battle and weekday bonuses; starter set, coin campaign
		reply = With(reply, EventMissionLogin(p));
		reply = With(reply, MarathonLogin(p));
		// The first check of a day hands out the next login_reward row into the present box.
		if (p.lastBonus.Date != DateTime.Now.Date)
		{
			p.lastBonus = DateTime.Now;
			var rewards = Table("login_reward").Cast<Dictionary<string, object>>().ToList();
			if (rewards.Count > 0)
			{
				var r = rewards[p.loginDays++ % rewards.Count];
				AddPresent(p, r["item_id"], r["item_num"], "Login bonus day " + r["number"]);
				reply["login_bonus"] = new List<object> { new Dictionary<string, object> { { "number", r["number"] } } };
			}
		}
		reply = With(reply, BargainLogin(p));
		reply = With(reply, MutateLogin(p));
		reply = With(reply, YellSeats(p));
		return reply;
	}

	// user/equip_update and run/start: the outfit, supporter, mutate card and the yell seats'
	// occupants the player chose, kept when owned; false when not.
	static bool Equip(Player p, Dictionary<string, object> req)
	{
		int card = ToInt(req["equip_card_id"]), chara = ToInt(req["equip_character_id"]), mutate = ToInt(req["mutate_card_id"]);
		if (!p.cards.ContainsKey(card) || (chara != 0 && !p.supporters.ContainsKey(chara)) || (mutate != 0 && !p.cards.ContainsKey(mutate)))
			return false;
		p.equipCard = card; p.equipCharacter = chara; p.mutateCard = mutate;
		foreach (var seat in YellSeatRows().Select(s => ToInt(s["seat"])))
			p.seated[seat] = new[] { ToInt(req["yell_seat" + seat + "_adult_id"]), ToInt(req["yell_seat" + seat + "_item_id"]) };
		return true;
	}

	// run/start: a run costs one HP (34101 when none is left) and the rocket or barrier item the
	// player takes along; the onetime_key it hands out must come back with the result.
	static Dictionary<string, object> RunStart(Player p, Dictionary<string, object> req)
	{
		Status(p);
		if (p.hp <= 0) return With(Fail(34101, "no HP left"), "hp", p.hp.ToString(), "last_heal_time", p.lastHealTime.ToString());
		if (!Equip(p, req)) return Fail(1, "equipment not owned");
		foreach (var use in new[] { new { key = "use_rocket", item = 4001 }, new { key = "use_barrier", item = 4002 } })
		{
			int have;
			if (Field(req, use.key) != "1") continue;
			if (!p.items.TryGetValue(use.item, out have) || have <= 0) return Fail(1, "item " + use.item + " not owned");
			p.items[use.item] = have - 1;
		}
		if (p.hp >= MaxHp) p.lastHealTime = Now();
		p.hp--;
		p.runKey = new Random().Next(1, int.MaxValue);
		Console.WriteLine("run started player {0}: hp {1}, card {2}", p.id, p.hp, p.equipCard);
		var reply = With(Ok(), "onetime_key", p.runKey.ToString(), "hp", p.hp.ToString(), "last_heal_time", p.lastHealTime.ToString(), "mission_kind", "0");
		reply = With(reply, DailyMissionRunStart(p));
		reply = With(reply, MutateRunStart(p));
		reply = With(reply, EventMissionRunStart(p));
		reply = With(reply, MarathonRunStart(p));
		return With(reply, GalaxyRunStart(p));
	}

	// run/run_finish: the run's score, distance, exp and medals are recorded once per onetime_key;
	// the high score, rank (user_rank by need_exp; a new one grants its rankup_bonus medals) and the previous high score come back.
	static Dictionary<string, object> RunFinish(Player p, Dictionary<string, object> req)
	{
		if (p.runKey == 0 || Field(req, "onetime_key") != p.runKey.ToString()) return Fail(1, "no run under way with this onetime_key");
		p.runKey = 0;
		int point = ToInt(req["point"]), distance = ToInt(req["distance"]), exp = ToInt(req["exp"]) + ToInt(req["run_exp"]);
		int medal = ToInt(req["medal"]) + ToInt(req["run_medal"]), prevHi = p.hiPoint, prevLevel = p.level;
		p.exp += exp;
		p.medal += medal;
		p.totalPlay++;
		p.hiPoint = Math.Max(p.hiPoint, point);
		p.hiDistance = Math.Max(p.hiDistance, distance);
		p.hiMedal = Math.Max(p.hiMedal, medal);
		var run = new Run { at = DateTime.Now, point = point, distance = distance };
		p.runs.Add(run);
		var rank = Table("user_rank").Cast<Dictionary<string, object>>().Where(r => ToInt(r["need_exp"]) <= p.exp).OrderBy(r => ToInt(r["no"])).LastOrDefault();
		if (rank != null && ToInt(rank["no"]) > p.level) { p.level = ToInt(rank["no"]); p.medal += ToInt(rank["rankup_bonus"]); }   // the rank-up's medals (RankUp)
		Console.WriteLine("run finished player {0}: point {1} distance {2} exp +{3} medal +{4}, level {5}", p.id, point, distance, exp, medal, p.level);
		var reply = With(With(Ok(), Status(p)), "prev_hi_point", prevHi.ToString(), "is_score_update", point > prevHi ? 1 : 0, "is_level_up", p.level > prevLevel ? 1 : 0);
		if (p.level > prevLevel) reply["user_rank_new_record"] = rank;
		reply = With(reply, RunVideo(p));
		reply = With(reply, BargainEarn(p, BargainRun));
		reply = With(reply, LeagueRunFinish(p, prevHi));
		reply = With(reply, MarathonRunFinish(p, run));
		reply = With(reply, DailyMissionRunFinish(p, req));
		return With(reply, EventMissionRunFinish(p, req));
	}

	static int League(Player p) { return League(p.hiPoint); }

	// The league_base row with the highest hi_point a high score reaches.
	static int League(int hiPoint)
	{
		return Table("league_base").Cast<Dictionary<string, object>>().Where(l => ToInt(l["hi_point"]) <= hiPoint).Select(l => ToInt(l["id"])).DefaultIfEmpty(1).Max();
	}

	// The scalars user/info_get and user/login_check share, as strings (UserData casts them to string).
	static Dictionary<string, object> Status(Player p)
	{
		long now = Now();
		if (p.hp >= MaxHp) p.lastHealTime = now;
		else if (now > p.lastHealTime)
		{
			int healed = (int)Math.Min(MaxHp - p.hp, (now - p.lastHealTime) / HealSeconds);
			p.hp += healed;
			p.lastHealTime = p.hp >= MaxHp ? now : p.lastHealTime + healed * HealSeconds;
		}
		var s = new Dictionary<string, object>();
		foreach (var kv in new Dictionary<string, object> {
			{ "level", p.level }, { "exp", p.exp }, { "hp", p.hp }, { "last_heal_time", p.lastHealTime }, { "medal", p.medal },
			{ "equip_card_id", p.equipCard }, { "equip_card_lv", p.cards[p.equipCard] },
			{ "equip_character_id", p.equipCharacter }, { "equip_character_lv", p.equipCharacter == 0 ? 0 : p.supporters[p.equipCharacter] },
			{ "mutate_card_id", p.mutateCard }, { "mutate_card_lv", p.mutateCard == 0 ? 0 : p.cards[p.mutateCard] }, { "mutated", p.mutated },
			{ "hi_point", p.hiPoint }, { "hi_distance", p.hiDistance }, { "hi_medal", p.hiMedal }, { "total_play", p.totalPlay } })
			s[kv.Key] = kv.Value.ToString();
		return s;
	}

	// A row of the friend lists: status 1 request sent, 2 request received, 3 friends (Friend.FriendStatus).
	static Dictionary<string, object> Friend(Player owner, Player f, int status = 3)
	{
		var at = f.lastLogin.ToString("yyyy-MM-dd HH:mm:ss");
		DateTime open;
		return With(User(f), "id", f.id, "owner_user_id", owner.id, "friend_user_id", f.id, "status", status,
			"send_open_at", owner.bagOpen.TryGetValue(f.id, out open) ? open.ToString("yyyy-MM-dd HH:mm:ss") : at, "created_at", at, "updated_at", at);
	}

	// The friend/Inquiry lists (UserData.SetFriendInfo): friends, requests sent and received.
	static Dictionary<string, object> FriendLists(Player p)
	{
		return With(new Dictionary<string, object>(), "friend", p.friends.Select(id => Friend(p, byId[id], 3)).ToList(), "send", p.requests.Select(id => Friend(p, byId[id], 1)).ToList(),
			"receive", byId.Values.Where(f => f.requests.Contains(p.id)).Select(f => Friend(p, f, 2)).ToList(), "friend_max", FriendMax);
	}

	// present/send: a bag to a friend's present box, once a day per friend (send_open_at);
	// 32301 when no longer friends, 32302 before the next send opens.
	static Dictionary<string, object> SendBag(Player p, int friendId, int item, int num)
	{
		DateTime open;
		if (!p.friends.Contains(friendId)) return Fail(32301, "not a friend");
		if (p.bagOpen.TryGetValue(friendId, out open) && DateTime.Now <= open) return Fail(32302, "already sent");
		p.bagOpen[friendId] = open = DateTime.Now.AddDays(1);
		AddPresent(byId[friendId], item, num, "A bag from " + p.nickname);
		Console.WriteLine("player {0} sent bag to {1}", p.id, friendId);
		return With(Ok(), "send_open_at", open.ToString("yyyy-MM-dd HH:mm:ss"));
	}

	// Another player's profile as search and detail show it (FriendDetail).
	static Dictionary<string, object> User(Player f)
	{
		return With(Status(f), "user_id", f.id, "player_id", f.id, "nickname", f.nickname, "last_login_date", f.lastLogin.ToString("yyyy-MM-dd HH:mm:ss"), "league", League(f));
	}

	// friend/request and friend/update (permission, reject, remove), one result a user: detail 0 done,
	// 30901 the player's own list is full, 30902 the other's is.
	static Dictionary<string, object> FriendUpdate(Player p, string type, List<object> ids)
	{
		var details = new List<object>();
		foreach (var o in ids)
		{
			Player f;
			if (!byId.TryGetValue(ToInt(o), out f) || f == p) return Fail(1, "unknown user " + o);
			int detail = 0;
			if (type == "request" || type == "permission")
			{
				if (p.friends.Contains(f.id)) detail = 0;
				else if (p.friends.Count >= FriendMax) detail = 30901;
				else if (f.friends.Count >= FriendMax) detail = 30902;
				else if (type == "request") { if (!p.requests.Contains(f.id)) p.requests.Add(f.id); }
				else if (f.requests.Remove(p.id)) { p.requests.Remove(f.id); p.friends.Add(f.id); f.friends.Add(p.id); }
				else return Fail(1, "no request from user " + f.id);
			}
			else if (type == "reject") f.requests.Remove(p.id);
			else if (type == "remove") { p.friends.Remove(f.id); f.friends.Remove(p.id); }
			else return Fail(1, "unknown type " + type);
			Console.WriteLine("friend {0} player {1} -> {2}: {3}", type, p.id, f.id, detail);
			details.Add(new Dictionary<string, object> { { "user_id", f.id }, { "detail", detail } });
		}
		return With(Ok(), "user_details", details);
	}

	// present/get_present: the present's item goes to the player, who gets the changed balances back.
	// A present into the player's box.
	static void AddPresent(Player p, object item, object num, string mes)
	{
		p.presents.Add(new Dictionary<string, object> { { "id", nextPresentId++ }, { "item_id", item }, { "item_num", num }, { "mes", mes }, { "created_at", Date(DateTime.Now) } });
	}

	static Dictionary<string, object> GetPresent(Player p, int presentId)
	{
		var present = p.presents.FirstOrDefault(x => ToInt(x["id"]) == presentId);
		if (present == null) return Fail(32303, "present not found");
		int item = ToInt(present["item_id"]), num = ToInt(present["item_num"]);
		if (!Grant(p, item, num)) return Fail(1, "the stand-in keeps no item " + item);
		p.presents.Remove(present);
		Console.WriteLine("player {0} received present {1}: {2} x{3}", p.id, presentId, item, num);
		return With(With(Ok(), Status(p)), "coin_give", p.coinGive.ToString(), "coin_purchase", p.coinPurchase.ToString(),
			"coin_sum", (p.coinPurchase + p.coinGive).ToString(), "card", Owned(p.cards, true), "item", Owned(p.items, false), "adult_character", new List<object>());
	}

	// An item to the player by its id (cards, bags, coins, medals, run items); false for one the stand-in keeps not.
	static bool Grant(Player p, int item, int num)
	{
		int have;
		if (item > 100000 && item <= 300000) { p.cards.TryGetValue(item - 100000, out have); p.cards[item - 100000] = have + num; }
		else if (item == 1001) p.hp += num;
		else if (item == 2001) p.coinGive += num;
		else if (item == 2002) p.coinPurchase += num;
		else if (item == 3001) p.medal += num;
		else if (item == 4001 || item == 4002) { p.items.TryGetValue(item, out have); p.items[item] = have + num; }
		else if (item > 300000) p.adults.Add(item);   // an adult character (300000 + adult_id + item_id)
		else return false;
		return true;
	}

	static Dictionary<string, object> Coins(Player p)
	{
		return With(new Dictionary<string, object>(), "coin_give", p.coinGive.ToString(), "coin_purchase", p.coinPurchase.ToString(),
			"coin_sum", (p.coinPurchase + p.coinGive).ToString(), "medal", p.medal.ToString());
	}

	// Spends coins, free ones first (paidOnly: bought ones only); false when there are not enough.
	static bool Spend(Player p, int coins, bool paidOnly = false)
	{
		if ((paidOnly ? 0 : p.coinGive) + p.coinPurchase < coins) return false;
		int free = paidOnly ? 0 : Math.Min(p.coinGive, coins);
		p.coinGive -= free;
		p.coinPurchase -= coins - free;
		return true;
	}

	// history/consume_coin: a coin_item row (shop 1000 medals, 2000 bags) bought with coins.
	static Dictionary<string, object> ConsumeCoin(Player p, int id)
	{
		var row = Table("coin_item").Cast<Dictionary<string, object>>().FirstOrDefault(r => ToInt(r["id"]) == id);
		if (row == null) return Fail(31401, "no such coin item " + id);
		int shop = ToInt(row["shop_id"]), num = ToInt(row["num"]);
		if (!Spend(p, ToInt(row["coin_price"]))) return Fail(31401, "not enough coins");
		if (shop == 1000) p.medal += num;
		else { Status(p); p.hp += num; }
		Console.WriteLine("player {0} bought coin item {1}: {2} {3} for {4} coins", p.id, id, num, shop == 1000 ? "medals" : "bags", row["coin_price"]);
		return With(With(Ok(), Status(p)), Coins(p));
	}

	// scene/gacha: the player's state of each gacha tab (GachaUserData), keyed by GachaMaster.GachaType.
	static Dictionary<string, object> GachaDatas(Player p)
	{
		var datas = new Dictionary<string, object>();
		foreach (var type in new[] { "coin", "medal", "event" })
		{
			var row = Table("gacha_master").Cast<Dictionary<string, object>>().FirstOrDefault(r => r["gacha_type"].ToString() == type);
			int price = row == null ? 0 : ToInt(row["price"]), have = type == "medal" ? p.medal : p.coinGive + p.coinPurchase;
			bool on = row != null && DateTime.Parse(row["start_at"].ToString()) <= DateTime.Now && DateTime.Now < DateTime.Parse(row["end_at"].ToString());
			datas[(datas.Count + 1).ToString()] = new Dictionary<string, object> {
				{ "gachaId", row == null ? 0 : row["id"] }, { "gachaType", datas.Count + 1 }, { "gachaTitle", row == null ? "" : row["name"] },
				{ "gachaTabName", row == null ? "" : row["name"] }, { "gachaPurchaseDescription", "" },
				{ "gachaPrice", price }, { "gachaManyPrice", price * GachaMany }, { "gachaPurchasePrice", price },
				{ "gachaManyLastCount", GachaMany }, { "gachaLastCount", 999 }, { "gachaPrizeCount", GachaPool(row).Count },
				{ "isGachaEnable", on }, { "isGachaExec", on }, { "isGachaManyExec", on },
				{ "isGachaPriceExec", on && have >= price }, { "isGachaManyPriceExec", on && have >= price * GachaMany },
				{ "isGachaPurchaseExec", on && type == "coin" }, { "isGachaPurchasePriceExec", on && type == "coin" && p.coinPurchase >= price },
				{ "assetBundleName", "cosplayimage1" }, { "textureName", "gacha_" + type }, { "spriteName", "gacha_" + type },
				{ "gachaStartAt", row == null ? "2000-01-01 00:00:00" : row["start_at"] }, { "gachaEndAt", row == null ? "2000-01-01 00:00:00" : row["end_at"] } };
		}
		return datas;
	}

	const int GachaMany = 10;

	// The prize rows {card_id, weight} of a gacha_master row (master.json "gacha_prizes", by gacha id).
	static List<Dictionary<string, object>> GachaPool(Dictionary<string, object> row)
	{
		var all = (Dictionary<string, object>)data["gacha_prizes"];
		object pool;
		return row != null && all.TryGetValue(row["id"].ToString(), out pool) ? ((List<object>)pool).Cast<Dictionary<string, object>>().ToList() : new List<Dictionary<string, object>>();
	}

	// scene/gacha/prize (ModalGachaDetail): the prizes of one of the player's gachas that is on, as
	// cosplay items (the game finds each card's rarity in cosplay_base); scene/gacha/rate (ModalGachaRate):
	// its rates are the page webview/gacha/rate. Another gacha: the game updates its gacha data.
	static Dictionary<string, object> GachaPrizes(Player p, int gachaId, bool prizes)
	{
		if (!GachaDatas(p).Values.Cast<Dictionary<string, object>>().Any(d => ToInt(d["gachaId"]) == gachaId && (bool)d["isGachaEnable"])) return With(Ok(), "gachaDataUpdate", 1);
		return prizes ? With(Ok(), "prize", GachaPool(GachaRow(gachaId)).Select(r => (object)new Dictionary<string, object> {
			{ "itemId", 100000 + ToInt(r["card_id"]) }, { "kind", 5 }, { "itemNum", 1 }, { "recommend", 0 } }).ToList()) : Ok();
	}

	// The page webview/gacha/rate?gacha_id=: each prize's card, its rarity and its chance of a draw.
	static IEnumerable<Dictionary<string, object>> GachaRates(int gachaId)
	{
		var pool = GachaPool(GachaRow(gachaId));
		int total = pool.Sum(r => ToInt(r["weight"]));
		return pool.Select(r => Table("cosplay_base").Cast<Dictionary<string, object>>().Where(c => ToInt(c["card_id"]) == ToInt(r["card_id"])).Select(c => new Dictionary<string, object> {
			{ "name", (c["name1"] + " " + c["name2"]).Trim() + " (rarity " + c["rare"] + ")" }, { "text", string.Format("{0:0.##}%", 100.0 * ToInt(r["weight"]) / total) } }).First());
	}

	static Dictionary<string, object> GachaRow(int gachaId) { return Table("gacha_master").Cast<Dictionary<string, object>>().FirstOrDefault(r => ToInt(r["id"]) == gachaId); }

	static readonly Random random = new Random();

	// scene/gacha/type_exec: draws gachaNum cards (GachaTypeExec 1 paid coins only, 2 once, 3 bundle) for the price.
	static Dictionary<string, object> GachaExec(Player p, Dictionary<string, object> req)
	{
		var row = Table("gacha_master").Cast<Dictionary<string, object>>().FirstOrDefault(r => ToInt(r["id"]) == ToInt(req["gachaId"]));
		var datas = GachaDatas(p);
		var mine = row == null ? null : datas.Values.Cast<Dictionary<string, object>>().FirstOrDefault(d => ToInt(d["gachaId"]) == ToInt(row["id"]));
		if (mine == null || !(bool)mine["isGachaEnable"]) return With(Ok(), "gachaDataUpdate", 1);
		int exec = ToInt(req["gachaTypeExec"]), num = exec == 3 ? GachaMany : 1, price = ToInt(row["price"]) * num;
		bool medal = row["gacha_type"].ToString() == "medal";
		if (medal ? p.medal < price : !Spend(p, price, exec == 1)) return Fail(medal ? 31301 : 31201, "not enough " + (medal ? "medals" : "coins"));
		if (medal) p.medal -= price;
		var pool = GachaPool(row);
		var prizes = new List<object>();
		for (int i = 0; i < num; i++)
		{
			int roll = random.Next(pool.Sum(r => ToInt(r["weight"]))), card = 0, level;
			foreach (var r in pool) if ((roll -= ToInt(r["weight"])) < 0) { card = ToInt(r["card_id"]); break; }
			p.cards.TryGetValue(card, out level);
			p.cards[card] = level + 1;
			var cosplay = Table("cosplay_base").Cast<Dictionary<string, object>>().First(c => ToInt(c["card_id"]) == card);
			prizes.Add(new Dictionary<string, object> { { "cosplayId", card }, { "level", level }, { "levelAfter", level + 1 }, { "isNew", level == 0 }, { "rare", cosplay["rare"] } });
			Console.WriteLine("player {0} drew card {1} (lv {2} -> {3}) from gacha {4}; {5} medals, {6} coins left", p.id, card, level, level + 1, row["id"], p.medal, p.coinGive + p.coinPurchase);
		}
		return With(With(With(Ok(), Coins(p)), BargainEarn(p, medal ? BargainNormal : BargainPremium, num)), "gachaUserDatas", GachaDatas(p), "gachaResultPrizes", prizes, "cardAll", Owned(p.cards, true),
			"gachaType", mine["gachaType"], "gachaTypeExec", exec);
	}

	static List<object> Owned(Dictionary<int, int> owned, bool levels)
	{
		return owned.Select(kv => (object)new Dictionary<string, object> {
			{ "id", kv.Key.ToString() }, { "lv", (levels ? kv.Value : 0).ToString() }, { "num", (levels ? 1 : kv.Value).ToString() } }).ToList();
	}

	static bool NgWord(string word)
	{
		return ((List<object>)data["ng_words"]).Any(w => word.IndexOf(w.ToString(), StringComparison.OrdinalIgnoreCase) >= 0);
	}

	// The dictionary for the request's app_language (2 English when missing or unknown).
	static object Dictionary(Dictionary<string, object> req)
	{
		var all = (Dictionary<string, object>)data["dictionary"];
		var lang = Field(req, "app_language");
		return all.ContainsKey(lang) ? all[lang] : all["2"];
	}

	static List<object> Table(string name)
	{
		foreach (Dictionary<string, object> part in ((Dictionary<string, object>)data["parts"]).Values)
			if (part.ContainsKey(name)) return (List<object>)part[name];
		return new List<object>();
	}

	static Dictionary<string, object> With(Dictionary<string, object> reply, params object[] kv)
	{
		if (kv.Length == 1)
			foreach (var e in (Dictionary<string, object>)kv[0]) reply[e.Key] = e.Value;
		else
			for (int i = 0; i < kv.Length; i += 2) reply[(string)kv[i]] = kv[i + 1];
		return reply;
	}

	static string Field(Dictionary<string, object> req, string key) { object v; return req.TryGetValue(key, out v) && v != null ? v.ToString() : ""; }
	static int ToInt(object v) { return v == null ? 0 : int.Parse(v.ToString()); }
	static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
}
