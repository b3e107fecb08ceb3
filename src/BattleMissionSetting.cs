/*
 * Builds one mission record from a string-keyed dictionary. The implicit operator lets a
 * dictionary be assigned directly, and null converts to null.
 */
using UnityEngine;
using System.Collections.Generic;


public class BattleMissionSetting : RecordBase<BattleMissionSetting>
{
	public int id {get; private set;}
	public int mission_type_id {get; private set;}
	public int threshold {get; private set;}
	public Util.MissionUnitType unit_type { get; private set; }

	public BattleMissionSetting (Dictionary<string,object> setting) 
	{
		// int.Parse throws when the value is not numeric. The indexer throws when the key is
		// missing.
		this.id = int.Parse(setting["id"].ToString());
		this.mission_type_id = int.Parse(setting["mission_type_id"].ToString());
		this.threshold = int.Parse(setting["threshold"].ToString());
		// A missing "unit_type" key falls back to 1.
		this.unit_type = (Util.MissionUnitType)(setting.ContainsKey("unit_type")
			? setting["unit_type"].ToInt() : 1);
	}

	public static implicit operator BattleMissionSetting(Dictionary<string, object> setting)
	{
		return setting != null ?
			new BattleMissionSetting(setting) : null;
	}
}
