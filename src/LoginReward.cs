/*
 * Turns one string-keyed login reward row into typed values, parsing every column in the
 * constructor; the implicit conversion lets a raw row be cast or assigned directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginReward : RecordBase<LoginReward>
{
	public LoginReward(Dictionary<string, string> record)
	{
		// DateTime.Parse reads the text with the current culture's date rules, so the stored
		// format must suit the device culture.
		this.start_at      = System.DateTime.Parse( record["start_at"] );
		this.end_at      = System.DateTime.Parse( record["end_at"] );
		this.number    = int.Parse( record["number"] );
		this.item_id  = int.Parse( record["item_id"] );
		this.kind     = int.Parse( record["kind"] );
		this.item_num = int.Parse( record["item_num"] );
	}

	public System.DateTime start_at { get; private set; }
	public System.DateTime end_at { get; private set; }
	public int number { get; private set; }
	public int item_id { get; private set; }
	public int kind { get; private set; }
	public int item_num { get; private set; }

	public static implicit operator LoginReward( Dictionary<string, string> record )
	{
		return new LoginReward( record );
	}
}
