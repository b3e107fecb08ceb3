/*
 * Keeps the player's seat table, stored in additionalStore under YellSeat as a dictionary keyed by
 * slot strings such as "1", in step with the flat per-slot userData keys. Each method that changes
 * the table ends with SetApiData, which copies slots "1" to "3" into those keys. ResetYellSeat
 * reorders the slots, RefreshYellSeat updates their levels, and SetYellSeatData marks slots as
 * released.
 */
using System.Collections.Generic;

public class UserAdultData {
	public static void ResetYellSeat() { /* おともエンハンス専用 */
		// 解除済み(配置不可的な制限受けない場合の"仮配置") / 配置済み / 未解除
		// 配置済みのものを一番前へ、次に解除済みをその後へ次に未解除をその後へ
		// 配置に失敗したものがあっても配置されるように
		var espared = GameData.userData.additionalStore[Api.Key.YellSeat] as Dictionary<string, object>;
		var actives = new List<Dictionary<string, object>>();
		var locked = new List<Dictionary<string, object>>();
		int slotCount = 0;
		// Entries are split in their current order: activated seats first, then every other seat,
		// whether locked or just empty.
		foreach(var espare in espared) {
			var seat = new AdultSeat(espare.Value as Dictionary<string, object>);
			if(seat.IsActived()) {
				actives.Add(seat.GetSeatData());
			}else{
				locked.Add(seat.GetSeatData());
			}
			++slotCount;
		}
		
		// Slots are renumbered from "1". With three seats where only slot "2" is activated, slot
		// "1" gets the old slot 2, slot "2" the old slot 1, and slot "3" the old slot 3.
		int slotNumber = 1; // Origin 1
		if(actives.Count > 0) {
			foreach(var active in actives) {
				if(slotNumber > slotCount){ continue; }
				// Overwriting the dictionary while reordering it works because both lists hold new
				// dictionaries built by GetSeatData.
				espared[slotNumber.ToString()] = active;
				++slotNumber;
			}
		}
		if(locked.Count > 0) {
			foreach(var esp in locked) {
				if(slotNumber > slotCount){ continue; }
				espared[slotNumber.ToString()] = esp;
				++slotNumber;
			}
		}
		
		GameData.userData.additionalStore[Api.Key.YellSeat] = espared;
		
		SetApiData();
	}
	
	public static void SetApiData() {
		var espares = GameData.userData.additionalStore[Api.Key.YellSeat] as Dictionary<string, object>;
		foreach(var espare in espares) {
			var seat = new AdultSeat(espare.Value as Dictionary<string, object>);
			// Keys other than "1", "2" and "3" are not copied to the flat keys.
			switch(espare.Key) {
				case "1": GameData.userData.Set(Api.Key.YellSeat1AdultId, (int)seat.adult_id);
						  GameData.userData.Set(Api.Key.YellSeat1ItemId, seat.item_id);
						  GameData.userData.Set(Api.Key.YellSeat1Level, seat.level); break;
				case "2": GameData.userData.Set(Api.Key.YellSeat2AdultId, (int)seat.adult_id);
						  GameData.userData.Set(Api.Key.YellSeat2ItemId, seat.item_id);
						  GameData.userData.Set(Api.Key.YellSeat2Level, seat.level); break;
				case "3": GameData.userData.Set(Api.Key.YellSeat3AdultId, (int)seat.adult_id);
						  GameData.userData.Set(Api.Key.YellSeat3ItemId, seat.item_id);
						  GameData.userData.Set(Api.Key.YellSeat3Level, seat.level); break;
			}
		}
	}
	
	public static void RefreshYellSeat() { /* おともエンハンスの配置変えた時に、お供本体のレベルを反映させる */
		var espares = GameData.userData.additionalStore[Api.Key.YellSeat] as Dictionary<string, object>;
		var seatDatas = new Dictionary<string, object>();
		var charas = GameData.userData.GetList(Api.Key.AdultCharacter);
		foreach(var espare in espares) { /* GetSeatData で辞書を返して、ここで弄る */
			var seat = new AdultSeat(espare.Value as Dictionary<string, object>);
			var seatdata = seat.GetSeatData();
			// Only activated seats take their level from the matching AdultCharacter record's
			// "lv". Other seats, and seats with no matching record, keep their stored level.
			if(seat.IsActived()) {
				var chara = charas.Find(d => d["adult_id"].ToInt() == (int)seat.adult_id && d["item_id"].ToInt() == seat.item_id);
				if(chara != null) {
					seatdata["level"] = chara["lv"];
				}
			} 
			seatDatas[espare.Key.ToString()] = seatdata;
		}
		GameData.userData.additionalStore[Api.Key.YellSeat] = seatDatas;
		
		SetApiData();
	}
	
	public static void SetYellSeatData(List<object> yellSeatReleaseList) {
		// An empty list returns before SetApiData runs.
		if(yellSeatReleaseList.Count == 0){
			return;
		}
		
		var espare = GameData.userData.additionalStore[Api.Key.YellSeat] as Dictionary<string, object>;
		
		foreach(var ySrelease in yellSeatReleaseList) {
			// Slot ids that are not in the table are skipped.
			if(espare.ContainsKey(ySrelease.ToString())){
				var d = espare[ySrelease.ToString()] as Dictionary<string, object>;
				d["released"] = 1;
				espare[ySrelease.ToString()] = d;
			}
		}
		
		GameData.userData.additionalStore[Api.Key.YellSeat] = espare;
		
		SetApiData();
	}

	public static Dictionary<string, object> GetDefaultAdultCharacterData(){
		// Every numeric field starts at 0, and both timestamp fields hold zero strings.
		var chara = new Dictionary<string, object>();
		chara.Add ("pid",0);
		chara.Add ("user_id",0);
		chara.Add ("adult_id",0);
		chara.Add ("item_id",0);
		chara.Add ("lv",0);
		chara.Add ("num",0);
		chara.Add ("equip",0);
		chara.Add ("created_at","0000-00-00 00:00:00");
		chara.Add ("updated_at","0000-00-00 00:00:00");
		return chara;
	}
}
