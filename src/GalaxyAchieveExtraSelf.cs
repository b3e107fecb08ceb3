/*
 * Holds one galaxy's repeating self-achievement rule and computes point thresholds and rewards
 * that grow with how many times it has been cleared. Every column is required. Callers pass the
 * same clearCount to GetThresholdPoint, LastPoint and GetReward to get the target and base reward
 * for that clear. They use IsSteppedClear to decide whether the GetSteppedReward bonus also
 * applies at that count.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyAchieveExtraSelf : RecordBase<GalaxyAchieveExtraSelf>
{
	public GalaxyAchieveExtraSelf(Dictionary<string, string> record) : base(record)
	{
		this.galaxyId						=	record  ["galaxy_id"].ToInt();
		// Point columns are parsed as long because the threshold grows with each clear.
		this.thresholdPoint					=	long.Parse( record  ["threshold_point"].ToString() );
		this.additionalThresholdPoint		=	long.Parse( record  ["additional_threshold_point"].ToString() );
		this.itemId							=	record  ["item_id"].ToInt();
		this.kind 							=	record  ["kind"].ToInt();
		this.itemNum						=	record  ["item_num"].ToInt();
		this.additionalItemNum				=	record  ["additional_item_num"].ToInt();

		this.steppedLoopCount				=	record  ["stepped_loop_count"].ToInt();
		this.steppedLimit					=	record  ["stepped_limit"].ToInt();
		this.steppedItemId					=	record  ["stepped_item_id"].ToInt();
		this.steppedKind					=	record  ["stepped_kind"].ToInt();
		this.steppedItemNum					=	record  ["stepped_item_num"].ToInt();
		this.steppedAdditionalItemNum		=	record  ["stepped_additional_item_num"].ToInt();
	}

	public int galaxyId	{ get; private set; }
	public long thresholdPoint	{ get; private set; }
	public long additionalThresholdPoint	{ get; private set; }
	public int itemId		{ get; private set; }
	public int kind			{ get; private set; }
	public int itemNum		{ get; private set; }
	public int additionalItemNum		{ get; private set; }

	public int steppedLoopCount	{ get; private set; }
	public int steppedLimit		{ get; private set; }
	public int steppedItemId	{ get; private set; }
	public int steppedKind		{ get; private set; }
	public int steppedItemNum	{ get; private set; }
	public int steppedAdditionalItemNum		{ get; private set; }

	public static implicit operator GalaxyAchieveExtraSelf(Dictionary<string, string> record) {
		return new GalaxyAchieveExtraSelf(record);
	}

	/// <summary>
	/// The threshold grows linearly: threshold 1000, additional 500 and clearCount 2 give 2000.
	/// </summary>
	public long GetThresholdPoint(int clearCount){
		return thresholdPoint + (additionalThresholdPoint * clearCount);
	}

	/// <summary>
	/// Returns a map with the keys "itemId", "kind" and "itemNum". itemNum grows like the
	/// threshold, so itemNum 10, additionalItemNum 5 and clearCount 3 give 25.
	/// </summary>
	public System.Collections.Generic.Dictionary<string,int> GetReward(int clearCount){
		var reward = new System.Collections.Generic.Dictionary<string,int>()
		{
			{"itemId",        this.itemId},
			{"kind",          this.kind},
			{"itemNum",       this.itemNum + (this.additionalItemNum * clearCount)}
		};

		return reward;
	}

	/// <summary>
	/// True only for counts from 1 to steppedLimit that are multiples of steppedLoopCount. With
	/// loop 3 and limit 10, counts 3, 6 and 9 pass and 12 does not.
	/// </summary>
	public bool IsSteppedClear(int clearCount){
		if( clearCount == 0 ){ return false;}
		if( clearCount > this.steppedLimit){ return false;}
		if( (clearCount % this.steppedLoopCount) != 0 ){ return false; }

		return true;
	}

	/// <summary>
	/// The itemNum bonus rises once per completed loop. (clearCount-1)/steppedLoopCount is integer
	/// division, so with loop 3, clear 3 gives steppedItemNum and clear 6 gives steppedItemNum plus
	/// one steppedAdditionalItemNum.
	/// </summary>
	public System.Collections.Generic.Dictionary<string,int> GetSteppedReward(int clearCount){
		var steppedReward = new System.Collections.Generic.Dictionary<string,int>()
		{
			{"itemId",        this.steppedItemId},
			{"kind",          this.steppedKind},
			{"itemNum",       this.steppedItemNum + (this.steppedAdditionalItemNum * Mathf.FloorToInt( (float)((clearCount-1)/this.steppedLoopCount) ) ) }
		};

		return steppedReward;
	}

	/// <summary>
	/// Points still needed to reach the threshold at clearCurrent, clamped at 0 once currentPoint
	/// reaches or passes it.
	/// </summary>
	public long LastPoint(int clearCurrent ,long currentPoint){
		var lastPoint = GetThresholdPoint (clearCurrent) - currentPoint;
		return 0 < lastPoint ? lastPoint : 0;
	}
}
