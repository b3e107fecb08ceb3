/*
 * Binds bargain/condition2 to its topics. Unlike the bargain/condition call, it also sends two box
 * gacha ids with every call.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BargainCondition2 : Base
    {
        public BargainCondition2(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BargainCondition2"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BargainCondition2"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BargainCondition2"; }
        }

        protected override string endPoint
        {
            get { return "bargain/condition2"; }
        }

        /// <summary>
        /// GachaMaster.getEnableGachaData() is read on every parameter build, so a retry sends the
        /// current ids. These values overwrite any caller values under box_gacha_id_silver and
        /// box_gacha_id_gold.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        {
            var gachaData = GachaMaster.getEnableGachaData();
            data["box_gacha_id_silver"] = gachaData["box_gacha_id_silver"];
            data["box_gacha_id_gold"] = gachaData["box_gacha_id_gold"];
        }
    }
}
