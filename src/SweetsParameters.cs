/*
 * Caches the "sweets_base" master-data rows in a dictionary keyed by id and serves score, fire
 * point and medal lookups by sweet type. Initialize must run before any getter. A type without a
 * row yields 0, and a later row with a duplicate id overwrites the earlier one.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>SweetsParameters</summary>
public static class SweetsParameters
{
	private static Dictionary<int, SweetsBase> parameters;

	public static void Initialize()
	{
		parameters = new Dictionary<int, SweetsBase>();

		foreach (SweetsBase it in GameData.masterData.GetList("sweets_base"))
		{
			parameters[(int)it.id] = it;
		}
	}

	public static int GetScore(SweetsBase.SweetsType sweets)
	{
		var id = (int)sweets;
		// The enum value is used directly as the row id.
		return !parameters.ContainsKey(id) ? 0 : parameters[id].add_score;
	}

	public static int GetFirePoint(SweetsBase.SweetsType sweets)
	{
		var id = (int)sweets;
		return !parameters.ContainsKey(id) ? 0 : parameters[id].add_fire_point;
	}

	public static int GetMedal(SweetsBase.SweetsType sweets)
	{
		var id = (int)sweets;
		return !parameters.ContainsKey(id) ? 0 : parameters[id].add_medal;
	}
}
