/*
 * Holds one galaxy achievement reward row: the item id, kind and count granted for a given galaxy,
 * achievement number and entry number. All six columns are required and int-parsed, so a missing
 * key or non-numeric text throws during construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyAchieveRewardsAll : RecordBase<GalaxyAchieveRewardsAll>
{

	public GalaxyAchieveRewardsAll(Dictionary<string, string> record) : base(record)
	{
		this.galaxyId			=	int.Parse( record	[ "galaxy_id"		]);
		this.achieveNo			=	int.Parse( record	[ "achieve_no"		]);
		this.no					=	int.Parse( record	[ "no"		]);
		this.itemId				=	int.Parse( record	[ "item_id"	]);
		this.kind				=	int.Parse( record	[ "kind"			]);
		this.itemNum			=	int.Parse( record	[ "item_num"		]);
	}

	public int galaxyId	{ get; private set; }
	public int achieveNo		{ get; private set; }
	public int no		{ get; private set; }
	public int itemId	{ get; private set; }
	public int kind			{ get; private set; }
	public int itemNum		{ get; private set; }

	public static implicit operator GalaxyAchieveRewardsAll(Dictionary<string, string> record) {
		return new GalaxyAchieveRewardsAll(record);
	}

	/// <summary>
	/// Static, so a single value is shared by every instance and by any code reading it; it starts
	/// at 1.
	/// </summary>
	public static int bestRewardNo = 1;

}
