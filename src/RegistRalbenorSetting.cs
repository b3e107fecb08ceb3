/*
 * Turns one string-keyed row into a typed setting. Title and mes are kept as text, the ids and
 * counts are parsed as integers and the period bounds as DateTimes. The implicit conversion builds
 * it straight from a raw row.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class RegistRalbenorSetting : RecordBase<RegistRalbenorSetting>
{
	public RegistRalbenorSetting(Dictionary<string, string> record)
	{
		// Every column is required: a missing key throws KeyNotFoundException and non-numeric text
		// throws FormatException before the object exists.
		this.id			= int.Parse( record["id"] );
		this.title		= record["title"];
		this.item_id	= int.Parse( record["item_id"] );
		this.kind		= int.Parse( record["kind"] );
		this.item_num	= int.Parse( record["item_num"] );
		this.mes		= record["mes"];
		this.start_at	= DateTime.Parse( record["start_at"] );
		this.end_at		= DateTime.Parse( record["end_at"] );
	}

	public int id { get; private set; }
	public string title { get; private set; }
	public int item_id { get; private set; }
	public int kind { get; private set; }
	public int item_num { get; private set; }
	public string mes { get; private set; }
	public DateTime start_at { get; private set; }
	public DateTime end_at { get; private set; }

	public static implicit operator RegistRalbenorSetting( Dictionary<string, string> record )
	{
		return new RegistRalbenorSetting( record );
	}
}
