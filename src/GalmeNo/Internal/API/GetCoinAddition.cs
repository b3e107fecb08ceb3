/*
 * Binds user/coin_addition to the topics this call is requested, answered and failed on.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GetCoinAddition : Base
    {
        public GetCoinAddition(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GetCoinAddition"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GetCoinAddition"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GetCoinAddition"; }
        }

        protected override string endPoint
        {
            get { return "user/coin_addition"; }
        }

        /// <summary>
        /// Appends nothing beyond Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
