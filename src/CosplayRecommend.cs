/*
 * Holds one recommended-cosplay entry: which card, its display window, sort order and three
 * explanation texts, parsed from a string dictionary.
 */
using System.Collections.Generic;
using System;

public class CosplayRecommend : RecordBase<CosplayRecommend>
{
	public int cardId
	{
		get;
		private set;
	}

	public DateTime startAt
	{
		get;
		private set;
	}

	public DateTime endAt
	{
		get;
		private set;
	}

	public int sort
	{
		get;
		private set;
	}

	public string explainTop
	{
		get;
		private set;
	}

	public string explainBoeforeGet
	{
		get;
		private set;
	}

	public string explainAfterGet
	{
		get;
		private set;
	}

	/// <summary>
	/// Keys are the snake_case column names, such as explain_before_get feeding explainBoeforeGet.
	/// </summary>
	public CosplayRecommend(Dictionary<string, string> record)
	{
		cardId = int.Parse(record["card_id"]);
		startAt = DateTime.Parse(record["start_at"]);
		endAt = DateTime.Parse(record["end_at"]);
		sort = int.Parse(record["sort"]);
		explainTop = record["explain_top"];
		explainBoeforeGet = record["explain_before_get"];
		explainAfterGet = record["explain_after_get"];
	}

	public static implicit operator CosplayRecommend(Dictionary<string, string> record)
	{
		return new CosplayRecommend(record);
	}

	public bool IsEnable()
	{
		DateTime dateTime = Util.DateTimeNow();
		// The start is inclusive and the end exclusive, unlike BargainSetting.isEnable, where both
		// bounds are strict.
		return dateTime >= startAt && endAt > dateTime;
	}
}
