/*
 * Binds the history/consume_coin endpoint to this call's request, response and error topics.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class ConsumeCoin : Base
    {
        public ConsumeCoin(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.ConsumeCoin"; }
        }

        public override string responseTopic
        {
            get { return "Respose.ConsumeCoin"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.ConsumeCoin"; }
        }

        protected override string endPoint
        {
            get { return "history/consume_coin"; }
        }

        /// <summary>
        /// Sends only what the caller passed, plus Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
