/*
 * Sends the player's current loadout to "user/equip_update". AppendParameter reads
 * GameData.userData and writes the equipped card, character and mutate card, the three yell seats
 * and up to three equipped adult characters into the request dictionary. Every value is sent as a
 * string. Every seat and slot key is first set to "0", so the request always carries the full set
 * of keys even when userData lacks the source data.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserEquipUpdate : Base
    {

        public UserEquipUpdate (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserEquipUpdate";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserEquipUpdate";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserEquipUpdate";
            }
        }

        protected override string endPoint
        {
            get {
                return "user/equip_update";
            }
        }

        protected override void AppendParameter(ref Dictionary<string, object> data) {
            // The three equip IDs are read with GetInt without a HasKey check and turned into
            // decimal strings; for example, card ID 42 is sent as "42".
            data["equip_card_id"] = GameData.userData.GetInt(Api.Key.EquipCardID).ToString();
            data["equip_character_id"] = GameData.userData.GetInt(Api.Key.EquipCharacterID).ToString();
            data["mutate_card_id"] = GameData.userData.GetInt(Api.Key.MutateCardID).ToString();
            // These are the defaults for all six yell seat keys and all six adult slot keys. The
            // blocks below overwrite only the keys whose source data exists, so an empty seat or
            // slot is sent as "0".
            data["yell_seat1_adult_id"] = "0";
            data["yell_seat1_item_id"] = "0";
            data["yell_seat2_adult_id"] = "0";
            data["yell_seat2_item_id"] = "0";
            data["yell_seat3_adult_id"] = "0";
            data["yell_seat3_item_id"] = "0";
            data["adult_id_1"] = "0";
            data["adult_item_id_1"] = "0";
            data["adult_id_2"] = "0";
            data["adult_item_id_2"] = "0";
            data["adult_id_3"] = "0";
            data["adult_item_id_3"] = "0";
            // Each seat value replaces its default only when userData holds that key. If seat 2 is
            // missing while seats 1 and 3 are set, only the two seat 2 fields are sent as "0".
            if (GameData.userData.HasKey(Api.Key.YellSeat1AdultId))
            {
                data["yell_seat1_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat1AdultId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat1ItemId))
            {
                data["yell_seat1_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat1ItemId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat2AdultId))
            {
                data["yell_seat2_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat2AdultId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat2ItemId))
            {
                data["yell_seat2_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat2ItemId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat3AdultId))
            {
                data["yell_seat3_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat3AdultId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat3ItemId))
            {
                data["yell_seat3_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat3ItemId).ToString();
            }

            // Equipped adults come from the AdultCharacter list. A missing key or a null list
            // leaves all six adult fields at "0".
            if (GameData.userData.HasKey(Api.Key.AdultCharacter))
            {
                List<Dictionary<string, object>> cdata = GameData.userData.GetList(Api.Key.AdultCharacter);
                if (cdata != null)
                {
                    // Keeps the entries whose "equip" value converts to 1, in list order. Every
                    // entry must have an "equip" key, because the dictionary indexer throws
                    // KeyNotFoundException otherwise. Kept entries must also have "adult_id" and
                    // "item_id".
                    List<Dictionary<string, object>> equip = cdata.FindAll(d => d["equip"].ToInt() == 1);
                    if (equip.Count > 0)
                    {
                        // i is the 1-based slot number used in the key names adult_id_1 to
                        // adult_id_3 and adult_item_id_1 to adult_item_id_3.
                        int i = 1;
                        foreach (Dictionary<string, object> datum in equip)
                        {
                            data[string.Format("adult_id_{0}", i)] = datum["adult_id"].ToString();
                            data[string.Format("adult_item_id_{0}", i)] = datum["item_id"].ToString();
                            i++;
                            // Stops after slot 3. With five equipped entries only the first three
                            // are sent; with one entry, slots 2 and 3 keep their "0" defaults.
                            if (i > 3)
                                break;
                        }
                    }
                }
            }
        }
    }
}
