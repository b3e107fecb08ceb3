using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One galaxy-wide milestone (reached by all players together), keyed by galaxy_id and no; the
/// twin of GalaxyAchieveSelf.
/// </summary>
public class GalaxyAchieveAll : RecordBase<GalaxyAchieveAll>
{

	public GalaxyAchieveAll(Dictionary<string, string> record) : base(record)
	{
		this.galaxyId	=	int.Parse( record	[ "galaxy_id"		]);
		this.no			=	int.Parse( record	[ "no"		]);
		this.thresholdPoint	=	long.Parse( record	[ "threshold_point"	]);
	}

	public int galaxyId	{ get; private set; }
	public int no		{ get; private set; }
	public long thresholdPoint	{ get; private set; }

	public static implicit operator GalaxyAchieveAll(Dictionary<string, string> record) {
		return new GalaxyAchieveAll(record);
	}

	/// <summary>
	/// Remaining points to this threshold; 0 once reached or passed.
	/// </summary>
	public long LastPoint(long currentPoint){
		var lastPoint = this.thresholdPoint - currentPoint;
		return 0 < lastPoint ? lastPoint : 0;
	}

	/// <summary>
	/// The galaxy_achieve_rewards_all rows of this milestone (empty when none).
	/// </summary>
	public List<Dictionary<string,string>> Rewards() {
		var galaxyAchieveRewardsAllList = GameData.masterData.GetList("galaxy_achieve_rewards_all");
		return galaxyAchieveRewardsAllList.FindAll( m=>{
			return m["galaxy_id"] == this.galaxyId.ToString() && m["achieve_no"] == this.no.ToString() ;
		} );
	}
}
