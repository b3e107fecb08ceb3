/*
 * Holds on/off flags for ad placements, read from a dictionary record whose values must already be
 * booleans. The dictionary constructor, or the implicit conversion that calls it, fills every flag
 * at once, and the private setters keep the flags fixed afterward.
 */
using System.Collections.Generic;

public class AdData : RecordBase<AdData> {
	public AdData (){
	}

	public AdData (Dictionary<string, object> record){
		// レコードが空だった場合は終了する
		if (record == null || record == null || record.Count == 0) { return; }


		// Each of these seven keys must be present and boxed as a bool. A missing key throws
		// KeyNotFoundException, and any other value type throws InvalidCastException.
		resalt_banner = (bool)record ["resalt_banner"];
		pause_banner = (bool)record ["pause_banner"];
		result_inters = (bool)record ["result_inters"];
		menu_inters = (bool)record["menu_inters"];
		free_item_metaps = (bool)record["free_item_metaps"];
		push_back_inters = (bool)record["push_back_inters"];
		pause_inters = (bool)record["pause_inters"];
		// tapjoy is the only optional key, and when it is absent it defaults to true rather than
		// false.
		tapjoy = (bool)(record.ContainsKey("tapjoy") ? record["tapjoy"] : true);
	}

	private bool _resalt_banner;
	public bool resalt_banner {
		get { return this._resalt_banner; }
		private set { this._resalt_banner = value; }
	}

	private bool _pause_banner;
	public bool pause_banner {
		get { return this._pause_banner; }
		private set { this._pause_banner = value; }
	}

	private bool _result_inters;
	public bool result_inters {
		get { return this._result_inters; }
		private set { this._result_inters = value; }
	}

	private bool _menu_inters;
	public bool menu_inters {
		get { return this._menu_inters; }
		private set { this._menu_inters = value; }
	}

	private bool _free_item_metaps;
	public bool free_item_metaps
	{
		get { return this._free_item_metaps; }
		private set { this._free_item_metaps = value; }
	}

	private bool _push_back_inters;
	public bool push_back_inters
	{
		get { return this._push_back_inters; }
		private set { this._push_back_inters = value; }
	}

	private bool _pause_inters;
	public bool pause_inters
	{
		get { return this._pause_inters; }
		private set { this._pause_inters = value; }
	}

	private bool _tapjoy;
	public bool tapjoy
	{
		get { return this._tapjoy; }
		private set { this._tapjoy = value; }
	}

	/// <summary>
	/// Lets a decoded record be assigned straight to an AdData variable. A null or empty dictionary
	/// yields an instance with every flag false.
	/// </summary>
	public static implicit operator AdData (Dictionary<string,object> record) {
		return new AdData (record);
	}

}
