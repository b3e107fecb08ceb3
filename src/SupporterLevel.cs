/*
 * Holds one supporter level row, parsing character id, level and price as integers and six effect
 * params as floats, with an implicit conversion from the raw string row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class SupporterLevel : RecordBase<SupporterLevel>
{
	/// <summary>
	/// Row per character and level; effect params 1 to 6 line up with the effect slots in
	/// SupporterEffect, and all are required floats parsed with the invariant culture.
	/// </summary>
	public SupporterLevel(Dictionary<string, string> record)
	{
		this.character_id = int.Parse( record["character_id"] );
		// lv and price use int.Parse under the current culture; a missing key throws
		// KeyNotFoundException and text such as "1.5" throws FormatException.
		this.lv           = int.Parse( record["lv"] );
		this.price        = int.Parse( record["price"] );
		// float.Parse also accepts exponent forms such as "1e2", giving 100f.
		this.effect1_param= float.Parse( record["effect1_param"], CultureInfo.InvariantCulture );
		this.effect2_param= float.Parse( record["effect2_param"], CultureInfo.InvariantCulture );
		this.effect3_param= float.Parse( record["effect3_param"], CultureInfo.InvariantCulture );
		this.effect4_param= float.Parse( record["effect4_param"], CultureInfo.InvariantCulture );
		this.effect5_param= float.Parse( record["effect5_param"], CultureInfo.InvariantCulture );
		this.effect6_param= float.Parse( record["effect6_param"], CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// Values are set once in the constructor, and the private setters keep them fixed for callers
	/// outside the class.
	/// </summary>
	public int character_id { get; private set; }
	public int lv { get; private set; }
	public int price { get; private set; }
	public float effect1_param { get; private set; }
	public float effect2_param { get; private set; }
	public float effect3_param { get; private set; }
	public float effect4_param { get; private set; }
	public float effect5_param { get; private set; }
	public float effect6_param { get; private set; }

	public static implicit operator SupporterLevel( Dictionary<string, string> record )
	{
		return new SupporterLevel( record );
	}
}
