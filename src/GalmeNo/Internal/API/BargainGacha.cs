/*
 * Binds the bargain/gacha endpoint to the request, response and error topics that APIProxy uses
 * for this call.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BargainGacha : Base
    {
        public BargainGacha(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BargainGacha"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BargainGacha"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BargainGacha"; }
        }

        protected override string endPoint
        {
            get { return "bargain/gacha"; }
        }

        /// <summary>
        /// Adds nothing beyond Base's common fields, so callers supply every call-specific value.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
