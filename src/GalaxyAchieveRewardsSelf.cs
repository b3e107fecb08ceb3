/*
 * Holds one galaxy achievement reward row: the item id, kind and count granted for a given galaxy,
 * achievement number and entry number. GalaxyAchieveSelf.Rewards filters raw rows of the
 * "galaxy_achieve_rewards_self" table by the same columns. Every column is required and
 * int-parsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyAchieveRewardsSelf : RecordBase<GalaxyAchieveRewardsSelf>
{

	public GalaxyAchieveRewardsSelf(Dictionary<string, string> record) : base(record)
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

	public static implicit operator GalaxyAchieveRewardsSelf(Dictionary<string, string> record) {
		return new GalaxyAchieveRewardsSelf(record);
	}

	/// <summary>
	/// Static, so a single value is shared by every instance; it starts at 1.
	/// </summary>
	public static int bestRewardNo = 1;

}
