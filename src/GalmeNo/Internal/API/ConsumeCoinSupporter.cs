/*
 * Binds history/consume_coin_supporter to its topics, which APIProxy uses to report the reply or
 * the error.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class ConsumeCoinSupporter : Base
    {
        public ConsumeCoinSupporter(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.ConsumeCoinSupporter"; }
        }

        public override string responseTopic
        {
            get { return "Respose.ConsumeCoinSupporter"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.ConsumeCoinSupporter"; }
        }

        protected override string endPoint
        {
            get { return "history/consume_coin_supporter"; }
        }

        /// <summary>
        /// Nothing is appended beyond Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
