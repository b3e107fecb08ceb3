/*
 * Binds history/mutate to its topics; APIProxy publishes the decoded reply or the failure on them.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class ConsumeCoinMutate : Base
    {
        public ConsumeCoinMutate(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.ConsumeCoinMutate"; }
        }

        public override string responseTopic
        {
            get { return "Respose.ConsumeCoinMutate"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.ConsumeCoinMutate"; }
        }

        protected override string endPoint
        {
            get { return "history/mutate"; }
        }

        /// <summary>
        /// Adds no fields of its own, so callers provide every mutate-specific value.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
