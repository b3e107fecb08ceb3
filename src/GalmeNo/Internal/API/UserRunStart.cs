/*
 * Builds the parameters for starting a run at "run/start" from GameData.userData. It writes the
 * equipped card, character and mutate card IDs, the six yell seat fields and up to three equipped
 * adult characters, all as strings. It uses the same keys as UserEquipUpdate, but picks each yell
 * seat value inline and pads the adult slots inside its loop.
 */
using System;
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserRunStart : Base
    {

        public UserRunStart (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserRunStart";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserRunStart";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserRunStart";
            }
        }

        protected override string endPoint
        {
            get {
                return "run/start";
            }
        }

        protected override void AppendParameter(ref Dictionary<string, object> data) {
            // The equip IDs are read without a HasKey check and sent as decimal strings.
            data["equip_card_id"] = GameData.userData.GetInt(Api.Key.EquipCardID).ToString();
            data["equip_character_id"] = GameData.userData.GetInt(Api.Key.EquipCharacterID).ToString();
            data["mutate_card_id"] = GameData.userData.GetInt(Api.Key.MutateCardID).ToString();

            // Each seat field is the stored int as a string when the key exists, and "0"
            // otherwise.
            data["yell_seat1_adult_id"] = GameData.userData.HasKey(Api.Key.YellSeat1AdultId) ? GameData.userData.GetInt(Api.Key.YellSeat1AdultId).ToString() : "0";
            data["yell_seat1_item_id"] = GameData.userData.HasKey(Api.Key.YellSeat1ItemId) ? GameData.userData.GetInt(Api.Key.YellSeat1ItemId).ToString() : "0";
            data["yell_seat2_adult_id"] = GameData.userData.HasKey(Api.Key.YellSeat2AdultId) ? GameData.userData.GetInt(Api.Key.YellSeat2AdultId).ToString() : "0";
            data["yell_seat2_item_id"] = GameData.userData.HasKey(Api.Key.YellSeat2ItemId) ? GameData.userData.GetInt(Api.Key.YellSeat2ItemId).ToString() : "0";
            data["yell_seat3_adult_id"] = GameData.userData.HasKey(Api.Key.YellSeat3AdultId) ? GameData.userData.GetInt(Api.Key.YellSeat3AdultId).ToString() : "0";
            data["yell_seat3_item_id"] = GameData.userData.HasKey(Api.Key.YellSeat3ItemId) ? GameData.userData.GetInt(Api.Key.YellSeat3ItemId).ToString() : "0";

            // Both early returns leave the method before it writes any adult_id_N or
            // adult_item_id_N key. UserEquipUpdate, by contrast, writes "0" for those keys up
            // front.
            if(!GameData.userData.HasKey(Api.Key.AdultCharacter)) return;
            var cdata = GameData.userData.GetList(Api.Key.AdultCharacter);
            if(cdata == null)  return;
            // Selects the entries whose "equip" value converts to 1, keeping list order. Every
            // entry needs an "equip" key, or the indexer throws KeyNotFoundException.
            var equip = cdata.FindAll(d => d["equip"].ToInt() == 1);
            // Always visits slots 1 to 3. With two equipped entries, slots 1 and 2 get their IDs
            // and slot 3 gets "0"; any entries after the third are ignored.
            for(int i = 0; i < 3; i++)
            {
                if(i < equip.Count)
                {
                    var equipData = equip[i];
                    data[string.Format("adult_id_{0}", i + 1)] = equipData["adult_id"].ToString();
                    data[string.Format("adult_item_id_{0}", i + 1)] = equipData["item_id"].ToString();
                }
                else
                {
                    data[string.Format("adult_id_{0}", i + 1)] = "0";
                    data[string.Format("adult_item_id_{0}", i + 1)] = "0";
                }
            }
        }
    }
}
