/*
 * Turns one string-keyed league reward row into typed values. Id, rank, item id, kind and count
 * become integers and the two period bounds become DateTimes, all parsed up front. The implicit
 * conversion lets a raw row be cast or assigned straight to this type.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeagueReward : RecordBase<LeagueReward>
{
	public LeagueReward(Dictionary<string, string> record)
	{
		this.id       = int.Parse( record["id"] );
		this.rank     = int.Parse( record["rank"] );
		this.start_at = System.DateTime.Parse( record["start_at"] );
		this.end_at   = System.DateTime.Parse( record["end_at"] );
		this.item_id  = int.Parse( record["item_id"] );
		this.kind     = int.Parse( record["kind"] );
		this.item_num = int.Parse( record["item_num"] );
	}

	public int id { get; private set; }
	public int rank { get; private set; }
	public System.DateTime start_at { get; private set; }
	public System.DateTime end_at { get; private set; }
	public int item_id { get; private set; }
	public int kind { get; private set; }
	public int item_num { get; private set; }

	public static implicit operator LeagueReward( Dictionary<string, string> record )
	{
		return new LeagueReward( record );
	}
}
