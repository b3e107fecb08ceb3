/*
 * Holds one garapon campaign: its price, four rank description strings and an active period. All
 * columns are required. start_at and end_at go through DateTime.Parse, which follows the current
 * culture's date format and throws on text it cannot read. isEnable checks the time from
 * Util.DateTimeNow against that period.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GaraponMaster : RecordBase<GaraponMaster>
{
    // コンストラクタ
    public GaraponMaster(Dictionary<string, string> record) : base(record)
    {
		id					=	int.Parse( record ["id"]);
		price				=	int.Parse( record ["price"]);
		rank1_desc			=				record ["rank1_desc"];
		rank2_desc			=				record ["rank2_desc"];
		rank3_desc			=				record ["rank3_desc"];
		rank4_desc			=				record ["rank4_desc"];
		start_at		    =	DateTime.Parse( record ["start_at"]);
		end_at			    =	DateTime.Parse( record ["end_at"]);
	}


    public int id				{ get; private set; }
    public int price			{ get; private set; }
    public string rank1_desc	{ get; private set; }
    public string rank2_desc	{ get; private set; }
    public string rank3_desc	{ get; private set; }
    public string rank4_desc	{ get; private set; }
    public DateTime start_at	{ get; private set; }
    public DateTime end_at		{ get; private set; }

	public static implicit operator GaraponMaster(Dictionary<string, string> record) {
		return new GaraponMaster(record);
	}

	/// <summary>
	/// Both bounds are exclusive, so the exact start_at or end_at instant counts as inactive.
	/// </summary>
	public bool isEnable(){
		System.DateTime dateTimeNow = Util.DateTimeNow();
		return (dateTimeNow > start_at && end_at > dateTimeNow);
	}
}
