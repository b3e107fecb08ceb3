/*
 * Uploads a snapshot of the locally held user state to "user/info_update". AppendParameter copies
 * these fields from GameData.userData into the request: nickname, HP, last heal time, the equipped
 * character and card with their levels, the owned character, card and item lists, and the six yell
 * seat fields. Unlike the equip and run-start requests, values keep their own types (ints and
 * lists) instead of being turned into strings.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserInfoUpdate : Base
    {
        
        public UserInfoUpdate (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserInfoUpdate";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserInfoUpdate";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserInfoUpdate";
            }
        }

        protected override string endPoint
        {
            get {
                return "user/info_update";
            }
        }

        protected override void AppendParameter(ref Dictionary<string, object> data) {
            var gd = GameData.userData;
			data["nickname"] = gd.GetString(Api.Key.Nickname);
			data["hp"] = gd.GetHP();
			data["last_heal_time"] = gd.GetInt(Api.Key.LastHealTime);
			data["equip_character_id"] = gd.GetInt(Api.Key.EquipCharacterID);
			data["equip_character_lv"] = gd.GetInt(Api.Key.EquipCharacterLevel);
			data["equip_card_id"] = gd.GetInt(Api.Key.EquipCardID);
			data["equip_card_lv"] = gd.GetInt(Api.Key.EquipCardLevel);
            // push_ok is a constant 0 here; nothing in userData is read for it.
            data["push_ok"] = 0;
			data["character"] = gd.GetList(Api.Key.Character);
			data["card"] = gd.GetList(Api.Key.Card);
			data["item"] = gd.GetList(Api.Key.Item);

			// The yell seat fields are read with GetInt directly, without the HasKey check that
			// UserEquipUpdate and UserRunStart use. For a missing key, the value sent is whatever
			// GetInt returns.
			data["yell_seat1_adult_id"] = gd.GetInt(Api.Key.YellSeat1AdultId);
			data["yell_seat1_item_id"] = gd.GetInt(Api.Key.YellSeat1ItemId);
			data["yell_seat2_adult_id"] = gd.GetInt(Api.Key.YellSeat2AdultId);
			data["yell_seat2_item_id"] = gd.GetInt(Api.Key.YellSeat2ItemId);
			data["yell_seat3_adult_id"] = gd.GetInt(Api.Key.YellSeat3AdultId);
			data["yell_seat3_item_id"] = gd.GetInt(Api.Key.YellSeat3ItemId);
        }
    }
}
