/*
 * Binds the history/consume_medal endpoint to this call's request, response and error topics.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class ConsumeMedal : Base
    {
        public ConsumeMedal(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.ConsumeMedal"; }
        }

        public override string responseTopic
        {
            get { return "Respose.ConsumeMedal"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.ConsumeMedal"; }
        }

        protected override string endPoint
        {
            get { return "history/consume_medal"; }
        }

        /// <summary>
        /// Adds no fields; the body is the caller's data plus the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
