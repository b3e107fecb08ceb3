/*
 * Binds galaxy/extra_clear to this call's request, response and error topics.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GalaxyExtraClear : Base
    {
        public GalaxyExtraClear(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GalaxyExtraClear"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GalaxyExtraClear"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GalaxyExtraClear"; }
        }

        protected override string endPoint
        {
            get { return "galaxy/extra_clear"; }
        }

        /// <summary>
        /// No call-specific fields, so caller data is sent as given, plus the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
