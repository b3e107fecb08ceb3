/*
 * Holds one invite campaign setting: a title and message, a reward given as item id, kind and
 * count, and a start and end date. Every column is required. Ints go through int.Parse and dates
 * through DateTime.Parse, so a missing key or unreadable value throws during construction; no
 * period check is made here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class InviteSetting : RecordBase<InviteSetting>
{
    // コンストラクタ
    public InviteSetting(Dictionary<string, string> record) : base(record)
	{
		id 					=	int.Parse( record ["id"]);
		title				=	record ["title"];
		item_id				=	int.Parse( record ["item_id"]);
		kind				=	int.Parse( record ["kind"]);
		item_num			=	int.Parse( record ["item_num"]);
		mes					=	record ["mes"];
		start_at		    =	DateTime.Parse( record ["start_at"]);
		end_at			    =	DateTime.Parse( record ["end_at"]);
	}

	public int id					{ get; private set; }
	public string title				{ get; private set; }
	public int item_id				{ get; private set; }
	public int kind 				{ get; private set; }
	public int item_num				{ get; private set; }
	public string mes				{ get; private set; }
	public DateTime start_at		{ get; private set; }
	public DateTime end_at			{ get; private set; }

	public static implicit operator InviteSetting(Dictionary<string, string> record) {
		return new InviteSetting(record);
	}
}
