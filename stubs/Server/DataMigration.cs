// Stand-in for the game server's data migration: a device asks for a migration code
// (option/get_authorization_code), which the game keeps as its check_auth_code; another device enters
// the code (option/enter_authorization_code) and is shown the code's player, then takes the data over
// (option/transfer_user). The player is then bound to the new device and its check code, so the old
// device, still sending the migration code, is refused (failed 10, see Answer) and then forgotten.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	const int AuthCodeSeconds = 86400;

	// option/get_authorization_code: a new 8-digit code, good for a day; the reply's life_time is the
	// unix time it runs out (Util.LastTimestampText).
	static Dictionary<string, object> GetAuthCode(Player p)
	{
		string code;
		do code = random.Next(10000000, 100000000).ToString(); while (byId.Values.Any(x => x.authCode == code));
		p.authCode = code;
		p.authCodeEnd = Now() + AuthCodeSeconds;
		Console.WriteLine("player {0} migration code {1}", p.id, code);
		return With(Ok(), "auth_code", code, "life_time", p.authCodeEnd);
	}

	// option/enter_authorization_code (the code's player, as friend details show it) and
	// option/transfer_user (the player moves to this device); 32211 for a code that is unknown, used or
	// run out, 32212 for the device's own code. The device may be a new one (p null).
	static Dictionary<string, object> EnterAuthCode(Player p, string uuid, Dictionary<string, object> req, bool transfer)
	{
		var code = Field(req, "auth_code");
		var target = byId.Values.FirstOrDefault(x => x.authCode == code && Now() <= x.authCodeEnd);
		if (target == null) return Fail(32211, "no such migration code");
		if (target == p) return Fail(32212, "the code is this device's own");
		if (!transfer) return With(With(Ok(), User(target)), "auth_code", code);
		var auth = Field(req, "check_auth_code");
		target.authCode = auth != "" ? auth : Guid.NewGuid().ToString("N").Substring(0, 16);
		target.authCodeEnd = 0;
		byUuid[target.uuid = uuid] = target;
		Console.WriteLine("player {0} moved to another device", target.id);
		return Ok();
	}
}
