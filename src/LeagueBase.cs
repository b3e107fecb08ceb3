/*
 * Holds one league row: an id, a name, a long hi_point, a release date and a ranking start date.
 * IcoName builds a sprite name from the id, so id 3 gives "league_icon3". IsEnable reports whether
 * the league is released by comparing Util.DateTimeNow with release_at.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LeagueBase : RecordBase<LeagueBase>
{

    // コンストラクタ
    public LeagueBase(Dictionary<string, string> record) : base(record)
    {

		this.id			=	int.Parse( record	[	"id"		]);
		this.name		=				record	[	"name"		];
		this.hi_point	=	long.Parse( record	[	"hi_point"	]);
		this.release_at	=	DateTime.Parse( record  ["release_at"]);
		this.ranking_start_at	=	DateTime.Parse( record  ["ranking_start_at"]);

	}

	public int id	{ get; private set; }
	public string name	{ get; private set; }
	public long hi_point	{ get; private set; }
	public string IcoName	{ get{ return string.Format( "league_icon{0}", this.id ); } }
	public DateTime release_at { get; private set; }
	public DateTime ranking_start_at { get; private set; }

	public static implicit operator LeagueBase(Dictionary<string, string> record) {
		return new LeagueBase(record);
	}

	/// <summary>
	/// The check is inclusive, so the league counts as enabled at the exact release_at moment;
	/// ranking_start_at is not checked here.
	/// </summary>
	public bool IsEnable(){
		var dateTimeNow = Util.DateTimeNow();
		return dateTimeNow >= release_at;
	}

}
