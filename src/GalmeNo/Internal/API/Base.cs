/*
 * Common base of every API call. Subclasses supply topics, an endpoint and extra fields, and Base
 * builds the URL and POST parameters that APIProxy sends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalmeNo.Internal.API
{
    public abstract class Base
    {
        public abstract string requestTopic { get; }
        public abstract string responseTopic { get; }
        public abstract string errorTopic { get; }
        protected abstract string endPoint { get; }
        protected abstract void AppendParameter(ref Dictionary<string, object> data);

        private Dictionary<string, object> baseParameter;

        /// <summary>
        /// Copies the caller's dictionary, so fields added later never reach it; a null argument
        /// gives an empty set.
        /// </summary>
        public Base(Dictionary<string, object> data)
        {
            if(data == null)
            {
                baseParameter = new Dictionary<string, object>();
            }
            else
            {
                baseParameter = new Dictionary<string, object>(data);
            }
        }

        public string url
        {
            get { return MakeURL(); }
        }

        public Dictionary<string, object> parameter
        {
            get { return MakeParameter(); }
        }

        /// <summary>
        /// No separator is inserted, so the configured Api root must end where endPoint can follow,
        /// then ?player_id= and the id are appended.
        /// </summary>
        private string MakeURL()
        {
            return string.Format("{0}{1}?player_id={2}", Config.Get("Url", "Api"), endPoint, User.playerID);
        }

        /// <summary>
        /// Each read adds to the same dictionary, common fields first and then the subclass's. A
        /// subclass key therefore wins over both, and both win over caller data with the same name.
        /// Each retry re-reads it, refreshing dummy and the user values.
        /// </summary>
        private Dictionary<string, object> MakeParameter()
        {
            AppendBaseParameter(ref baseParameter);
            AppendParameter(ref baseParameter);
            return baseParameter;
        }

        private void AppendBaseParameter(ref Dictionary<string, object> data)
        {
            // 共通パラメータ
            data["uuid"] = User.uuid;
            data["ralbenor_id"] = User.ralbenorID;
            data["device_type"] = User.deviceType;
            data["app_player_id"] = User.playerID;
            data["app_start_date"] = User.startDate;
            data["app_version"] = User.appliVersion;
            data["app_language"] = User.appliLanguage;
            // With int arguments Random.Range excludes the upper bound, giving 0 to 32767.
            data["dummy"] = Random.Range(0, 32768);
            data["check_auth_code"] = GameData.checkAuthCode;
        }

        /// <summary>
        /// Helper that subclasses may call from AppendParameter; it copies five entries of
        /// GameData.simInfo under android_ keys.
        /// </summary>
        protected void AppendSimParameter(ref Dictionary<string, object> data)
        {
            data["android_id"] = GameData.simInfo[AndroidSimInfo.SimInfoKey.AndroidID];
            data["android_iccid"] = GameData.simInfo[AndroidSimInfo.SimInfoKey.IccId];
            data["android_imei"] = GameData.simInfo[AndroidSimInfo.SimInfoKey.Imei];
            data["android_imsi"] = GameData.simInfo[AndroidSimInfo.SimInfoKey.Imsi];
            data["android_macAddress"] = GameData.simInfo[AndroidSimInfo.SimInfoKey.MacAddress];
        }
    }
}
