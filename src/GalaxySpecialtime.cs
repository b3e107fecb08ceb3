/*
 * Turns a galaxy's daily time-of-day window into concrete Unix timestamps and answers whether a
 * given moment falls inside it. The constructor stores the raw start and end strings and then
 * calls SetUnixTime, so the timestamps are fixed relative to the moment the record is built.
 * IsEnable and NextTimeStamp only compare against those stored values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GalaxySpecialtime : RecordBase<GalaxySpecialtime>
{

	public GalaxySpecialtime(Dictionary<string, string> record) : base(record)
	{

		this.galaxyId	=	int.Parse	( record	[ "galaxy_id"		]);
		this.no			=	int.Parse	( record	[ "no"		]);
		this.startTime	=				( record	[ "start_time"	]);
		this.endTime	=				( record	[ "end_time"	]);

		this.SetUnixTime();
	}

	public int galaxyId 			{ get; private set; }
	public int no 					{ get; private set; }
	public string startTime			{ get; private set; }
	public string endTime 			{ get; private set; }

	public long startAtUnixTime 	{ get; private set; }
	public long endAtUnixTime 		{ get; private set; }

	public static implicit operator GalaxySpecialtime(Dictionary<string, string> record) {
		return new GalaxySpecialtime(record);
	}

	/// <summary>
	/// Each time string is appended to a "yyyy/MM/dd" date and parsed. If today's end has already
	/// passed, both bounds move to tomorrow: at 23:30, a 12:00–13:00 window becomes tomorrow's
	/// 12:00–13:00.
	/// </summary>
	void SetUnixTime() {

		var now = Util.DateTimeNow();

		var dateTimeEnd = DateTime.Parse( string.Format( "{0} {1}", now.ToString("yyyy/MM/dd"), this.endTime ) );
		if (now > dateTimeEnd) {
			now = now.AddDays (1);
		}

		var dateTimeStart = DateTime.Parse( string.Format( "{0} {1}", now.ToString("yyyy/MM/dd"), this.startTime ) );
		var dateTimePickEnd = DateTime.Parse( string.Format( "{0} {1}", now.ToString("yyyy/MM/dd"), this.endTime ) );
	
		this.startAtUnixTime = Util.DateTimeToUnixTime( dateTimeStart ) ;
		this.endAtUnixTime   = Util.DateTimeToUnixTime( dateTimePickEnd );
	}

	public bool IsEnable(){
		return IsEnable( (long)Util.CurrentTime () ) ;
	}

	/// <summary>
	/// The start is inclusive and the end exclusive.
	/// </summary>
	public bool IsEnable(long unixtime){
		return ( unixtime >= this.startAtUnixTime && this.endAtUnixTime > unixtime );				
	}

	public long NextTimeStamp(){
		return NextTimeStamp( (long)Util.CurrentTime () ) ;
	}

	/// <summary>
	/// Returns the window's end while inside the window, and its start otherwise.
	/// </summary>
	public long NextTimeStamp(long unixtime){
		if (IsEnable (unixtime)) {
			return this.endAtUnixTime;
		} else {
			return this.startAtUnixTime;
		}
	}
}
