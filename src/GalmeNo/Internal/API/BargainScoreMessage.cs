/*
 * Binds bargain/score_message to its topics; replies and failures are published by APIProxy on
 * responseTopic and errorTopic.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BargainScoreMessage : Base
    {
        public BargainScoreMessage(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BargainScoreMessage"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BargainScoreMessage"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BargainScoreMessage"; }
        }

        protected override string endPoint
        {
            get { return "bargain/score_message"; }
        }

        /// <summary>
        /// No extra fields; caller keys that clash with a common field such as uuid are overwritten
        /// by Base.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
