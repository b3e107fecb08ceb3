/*
 * Holds one weekday effect row, parsing its id and its medal and exp values from string columns;
 * the floats use the invariant culture, so "1.5" reads the same on every device.
 */
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
// 曜日演出取得
public class WeekdayEffect : RecordBase<WeekdayEffect> {
	// 曜日演出マスターのID
	public int weekday_id {
		get;
		private set;
	}
	
	// 男メダル演出費
	public float medal {
		get;
		private set;
	}

	// 経験値演出費
	public float exp {
		get;
		private set;
	}

	public WeekdayEffect(Dictionary<string, string> record) {
		weekday_id				= int.Parse(record["weekday_id"]);
		medal					= float.Parse(record["medal"], CultureInfo.InvariantCulture);
		exp						= float.Parse(record["exp"], CultureInfo.InvariantCulture);
	}
	
	public static implicit operator WeekdayEffect(Dictionary<string, string> record) {
		return new WeekdayEffect(record);
	}
}
