/*
 * Holds one galaxy recommendation row (a kind with a main id and a sub id); all four columns are
 * required and int-parsed, so missing or non-numeric values throw during construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyRecommend : RecordBase<GalaxyRecommend>
{

	public GalaxyRecommend(Dictionary<string, string> record) : base(record)
	{

		this.galaxyId	=	int.Parse( record	[ "galaxy_id"		]);
		this.kind	=	int.Parse( record	[ "kind"			]);
		this.mainId		=	int.Parse( record	[ "main_id"	]);
		this.subId		=	int.Parse( record	[ "sub_id"	]);


	}

	public int galaxyId	{ get; private set; }
	public int kind			{ get; private set; }
	public int mainId	{ get; private set; }
	public int subId	{ get; private set; }

	public static implicit operator GalaxyRecommend(Dictionary<string, string> record) {
		return new GalaxyRecommend(record);
	}
}
