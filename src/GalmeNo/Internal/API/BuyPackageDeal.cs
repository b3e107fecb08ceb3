/*
 * Binds history/package_deal to the topics this call is requested, answered and failed on.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BuyPackageDeal : Base
    {
        public BuyPackageDeal(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BuyPackageDeal"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BuyPackageDeal"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BuyPackageDeal"; }
        }

        protected override string endPoint
        {
            get { return "history/package_deal"; }
        }

        /// <summary>
        /// Adds nothing; common fields from Base overwrite any caller key with the same name.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
