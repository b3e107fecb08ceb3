/*
 * Wraps one seat entry, a dictionary keyed "released", "adult_id", "item_id" and "level". It
 * answers whether the seat is unlocked and filled, finds the seat's master rows, and writes the
 * same four keys back, so GetSeatData output can be fed to the constructor again.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdultSeat {
	public AdultSeat(Dictionary<string, object> adultSeat) {
		// Each value goes through ToInt, and the adult id is then cast to the AdultChara enum.
		released = adultSeat["released"].ToInt();
		adult_id = (AdultBase.AdultChara)adultSeat["adult_id"].ToInt();
		item_id = adultSeat["item_id"].ToInt();
		level = adultSeat["level"].ToInt();
	}
	
	public int released { get; private set; }
	public AdultBase.AdultChara adult_id { get; private set; }
	public int item_id { get; private set; }
	public int level { get; private set; } /* additional property */
	
	public bool IsLocked() {
		return !IsReleased();
	}
	
	public bool IsReleased() {
		return released == 1;
	}
	
	public bool IsActived() { /* おともエンハンスがセットされているかどうか */
		if(IsLocked()) {
			return false;
		}
		// A seat counts as set only when it is unlocked and both ids are above zero.
		return adult_id > 0 && item_id > 0;
	}
	
	public AdultBase GetAdultBase() {
		var masters = GameData.masterData.GetList("adult_base");
		// Takes the first adult_base row whose adult_id matches this seat.
		return (AdultBase)masters.Find(master => master["adult_id"].ToInt() == (int)adult_id);
	}
	
	public AdultEffect GetAdultEffect() {
		var masters = GameData.masterData.GetList("adult_effect");
		// Both adult_id and item_id must match this seat.
		return (AdultEffect)masters.Find(master => master["adult_id"].ToInt() == (int)adult_id && master["item_id"].ToInt() == item_id);
	}
	
	public string GetSeatSpriteName() {
		switch(adult_id) {
			case AdultBase.AdultChara.Hiroshi: return "mod_19";
			case AdultBase.AdultChara.Misae: return "mod_20";
			case AdultBase.AdultChara.ActionK: return "mod_21";
			default: return "mod_22";
		}
	}
	
	public Dictionary<string, object> GetSeatData() { /* お供エンハンス */
		return new Dictionary<string, object> {
			{ "released", released },
			{ "adult_id", (int)adult_id },
			{ "item_id", item_id },
			{ "level", level }
		};
	}
}
