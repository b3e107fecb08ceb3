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

public static class Program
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
	}

	const int MaxHp = 5, HealSeconds = 900, NameMax = 12;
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
		var json = Json.Encode(reply);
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
			return Fail(10, "this device's data was moved to another device");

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
		case "galaxy/data":
			return With(Ok(), (Dictionary<string, object>)data["galaxy_data"]);
		case "master/loading_announce":
			var tips = (List<object>)data["tips"];
			return With(Ok(), (Dictionary<string, object>)tips[new Random().Next(tips.Count)]);
		case "master/loading_announce_list":
			return With(Ok(), "tips_list", data["tips"]);
		case "research/log":
		case "research/elapsed_time":
		case "receipt/item_buy_failed":
		case "option/push_status":
			return Ok();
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
			return With(Ok(), "push_ok", 1, "app_start_date", p.lastLogin.ToString("yyyy-MM-dd HH:mm:ss"),
				"is_terms_update", p.termsVersion < ToInt(data["terms_version"]), "is_galaxy_enable", "0",
				"is_scene_gacha", false, "review_version", "0", "mutated_enable", "0", "inquiry_permit", "0");
		case "user/info_get":
			return With(With(Ok(), Status(p)), "user_id", p.id.ToString(), "player_id", p.id.ToString(), "nickname", p.nickname,
				"coin_purchase", p.coinPurchase.ToString(), "coin_give", p.coinGive.ToString(), "coin_sum", (p.coinPurchase + p.coinGive).ToString(),
				"ralbenor_id", null, "card", Owned(p.cards, true), "character", Owned(p.supporters, true), "item", Owned(p.items, false));
		case "user/login_check":
			if (ToInt(req["master_version"]) != ToInt(data["master_version"])) return Fail(7, "master data updated");
			return LoginCheck(p);
		case "master/server":
			return ToInt(req["master_version"]) != ToInt(data["master_version"]) ? Fail(7, "master data updated") : Ok();
		case "present/inquiry":
			int offset = ToInt(req["offset"]), limit = ToInt(req["limit"]);
			return With(Ok(), "records", p.presents.Skip(offset).Take(limit).Cast<object>().ToList());
		case "friend/Inquiry":
			return With(Ok(), "friend", p.friends.Select(id => Friend(p, byId[id])).ToList(), "send", new List<object>(), "receive", new List<object>(), "friend_max", 30);
		case "user/package_deal":
			return Ok();   // no offer on sale
		case "user/check_over_date":
			return p.lastLogin.Date != DateTime.Now.Date ? Fail(11, "the date has changed") : Ok();
		case "user/equip_update":
			int card = ToInt(req["equip_card_id"]), chara = ToInt(req["equip_character_id"]), mutate = ToInt(req["mutate_card_id"]);
			if (!p.cards.ContainsKey(card) || (chara != 0 && !p.supporters.ContainsKey(chara)) || (mutate != 0 && !p.cards.ContainsKey(mutate)))
				return Fail(1, "equipment not owned");
			p.equipCard = card; p.equipCharacter = chara; p.mutateCard = mutate;
			return Ok();
		}
		return Fail(9, "not served by the stand-in server: " + endpoint);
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
		p.supporters[p.equipCharacter] = 1;
		foreach (Dictionary<string, object> i in (List<object>)s["items"]) p.items[ToInt(i["id"])] = ToInt(i["num"]);
		byUuid[uuid] = byId[p.id] = p;
		Console.WriteLine("registered player {0} \"{1}\"", p.id, name);
		return With(Ok(), "app_player_id", p.id);
	}

	static Dictionary<string, object> LoginCheck(Player p)
	{
		var reply = With(With(Ok(), Status(p)), "battle_enable", false, "gacha_pack_enable", false, "item", Owned(p.items, false));
		// The first check of a day hands out the next login_reward row into the present box.
		if (p.lastBonus.Date != DateTime.Now.Date)
		{
			p.lastBonus = DateTime.Now;
			var rewards = Table("login_reward").Cast<Dictionary<string, object>>().ToList();
			if (rewards.Count > 0)
			{
				var r = rewards[p.loginDays++ % rewards.Count];
				p.presents.Add(new Dictionary<string, object> {
					{ "id", nextPresentId++ }, { "item_id", r["item_id"] }, { "item_num", r["item_num"] },
					{ "mes", "Login bonus day " + r["number"] }, { "created_at", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } });
				reply["login_bonus"] = new List<object> { new Dictionary<string, object> { { "number", r["number"] } } };
			}
		}
		return reply;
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
			{ "mutate_card_id", p.mutateCard }, { "mutate_card_lv", p.mutateCard == 0 ? 0 : p.cards[p.mutateCard] }, { "mutated", 0 },
			{ "hi_point", p.hiPoint }, { "hi_distance", p.hiDistance }, { "hi_medal", p.hiMedal }, { "total_play", p.totalPlay } })
			s[kv.Key] = kv.Value.ToString();
		return s;
	}

	static Dictionary<string, object> Friend(Player owner, Player f)
	{
		var at = f.lastLogin.ToString("yyyy-MM-dd HH:mm:ss");
		return With(Status(f), "id", f.id, "owner_user_id", owner.id, "friend_user_id", f.id, "status", 1, "user_id", f.id,
			"player_id", f.id, "nickname", f.nickname, "last_login_date", at, "send_open_at", at, "created_at", at, "updated_at", at);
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
