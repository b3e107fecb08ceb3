/*
 * Represents one point milestone of a galaxy's self achievement and looks up the rewards attached
 * to it. LastPoint reports the points still missing. Rewards pulls the raw rows of the master
 * table "galaxy_achieve_rewards_self" whose galaxy_id and achieve_no match this record's galaxyId
 * and no.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyAchieveSelf : RecordBase<GalaxyAchieveSelf>
{

	public GalaxyAchieveSelf(Dictionary<string, string> record) : base(record)
	{
		this.galaxyId	=	int.Parse( record	[ "galaxy_id"		]);
		this.no			=	int.Parse( record	[ "no"		]);
		this.thresholdPoint	=	long.Parse( record	[ "threshold_point"	]);
	}

	public int galaxyId	{ get; private set; }
	public int no		{ get; private set; }
	public long thresholdPoint	{ get; private set; }

	public static implicit operator GalaxyAchieveSelf(Dictionary<string, string> record) {
		return new GalaxyAchieveSelf(record);
	}

	/// <summary>
	/// Clamped at 0: with threshold 500, 320 points leaves 180 and 600 points leaves 0.
	/// </summary>
	public long LastPoint(long currentPoint){
		var lastPoint = this.thresholdPoint - currentPoint;
		return 0 < lastPoint ? lastPoint : 0;
	}

	public List<Dictionary<string,string>> Rewards() {
	
		var galaxyAchieveRewardsSelfList = GameData.masterData.GetList("galaxy_achieve_rewards_self");
		// Matching compares the row's text with the ToString form of the ints, so a column stored
		// as "01" would not match 1.
		var galaxyAchieveRewardsSelfNew = galaxyAchieveRewardsSelfList.FindAll( m=>{ 
			return m["galaxy_id"] == this.galaxyId.ToString() && m["achieve_no"] == this.no.ToString() ;
		} );
		return (galaxyAchieveRewardsSelfNew != null) ? galaxyAchieveRewardsSelfNew : null;
	}
}
