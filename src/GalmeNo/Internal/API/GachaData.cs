/*
 * Binds gacha/gacha_data to the topics this call is requested, answered and failed on.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GachaData : Base
    {
        public GachaData(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GachaData"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GachaData"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GachaData"; }
        }

        protected override string endPoint
        {
            get { return "gacha/gacha_data"; }
        }

        /// <summary>
        /// Adds no fields; callers supply anything extra.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
