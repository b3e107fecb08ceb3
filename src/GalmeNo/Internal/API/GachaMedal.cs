/*
 * Binds the gacha/medal endpoint to its topics for APIProxy's posting and reporting.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GachaMedal : Base
    {
        public GachaMedal(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GachaMedal"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GachaMedal"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GachaMedal"; }
        }

        protected override string endPoint
        {
            get { return "gacha/medal"; }
        }

        /// <summary>
        /// Sends only the caller's data plus the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
