/*
 * Holds one bargain record parsed from a string dictionary and answers whether the bargain's time
 * window is open now and what end-time text to show.
 */
using System;
using System.Collections.Generic;

public class BargainSetting : RecordBase<BargainSetting>
{
	public int bargain_id
	{
		get;
		private set;
	}

	public DateTime start_at
	{
		get;
		private set;
	}

	public DateTime end_at
	{
		get;
		private set;
	}

	public int point_to_medal_rate
	{
		get;
		private set;
	}

	public int daily_max_total_point
	{
		get;
		private set;
	}

	public int priority
	{
		get;
		private set;
	}

	/// <summary>
	/// Every key must exist and parse, or the constructor throws.
	/// </summary>
	public BargainSetting(Dictionary<string, string> record)
	{
		bargain_id = int.Parse(record["bargain_id"]);
		start_at = DateTime.Parse(record["start_at"]);
		end_at = DateTime.Parse(record["end_at"]);
		point_to_medal_rate = int.Parse(record["point_to_medal_rate"]);
		daily_max_total_point = int.Parse(record["daily_max_total_point"]);
		priority = int.Parse(record["priority"]);
	}

	public static implicit operator BargainSetting(Dictionary<string, string> record)
	{
		return new BargainSetting(record);
	}

	public bool isEnable()
	{
		DateTime dateTime = Util.DateTimeNow();
		// Both bounds are strict: exactly at start_at or at end_at the bargain is off.
		return dateTime > start_at && end_at > dateTime;
	}

	public string LastDatetime()
	{
		// end_at is turned into Unix time and cast to int before being formatted.
		return Util.LastTimestampText((int)Util.DateTimeToUnixTime(end_at));
	}
}
