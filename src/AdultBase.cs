/*
 * Wraps one row describing an adult character, parsed from string fields, and maps the character's
 * id to sprite names for the character and its background.
 */
using System.Collections.Generic;

public class AdultBase : RecordBase<AdultBase>{
	/// <summary>Value of a user adult's "equip" field.</summary>
	public enum Equip { Off = 0, On = 1 }

	public AdultBase (Dictionary<string, string> record){
		// adult_id is cast without a range check, so an id outside AdultChara is stored as is and
		// falls to the default branches below. Non-numeric fields make int.Parse throw.
		this.adult_id	= (AdultChara)int.Parse(record["adult_id"]);
		this.name		= record ["name"];
		this.sort		= int.Parse (record ["sort"]);
		this.new_flg	= int.Parse (record ["new_flg"]);
	}

	public AdultChara adult_id				{ get; private set; }
	public string name						{ get; private set; }
	public int sort							{ get; private set; }
	public int new_flg						{ get; private set; }

	public enum AdultChara
	{
		Hiroshi		= 1000,	// ひろし
		Misae		= 2000,	// みさえ
		ActionK		= 3000,	// アクション仮面
	}

	public static implicit operator AdultBase (Dictionary<string,string> record) {
		return new AdultBase (record);
	}

	public AdultChara getAdultId()
	{
		return adult_id;
	}

	public string SpriteNameChara()
	{ 
		switch (adult_id) {
		case AdultChara.Hiroshi:
			return "otona_chr1";
		case AdultChara.Misae:
			return "otona_chr2";
		case AdultChara.ActionK:
			return "otona_chr3";
		default:
			return "None";
		}
	}

	/// <summary>
	/// With the default isBgOn of false, every character gets the same sprite as the unknown-id
	/// case.
	/// </summary>
	public string GetBgSpriteName (bool isBgOn = false)
	{
		if (!isBgOn) {
			return "mod_18";
		}

		switch (adult_id) {
		case AdultChara.Hiroshi:
			return "mod_15";
		case AdultChara.Misae:
			return "mod_16";
		case AdultChara.ActionK:
			return "mod_17";
		default:
			return "mod_18";
		}
	}
		
}
