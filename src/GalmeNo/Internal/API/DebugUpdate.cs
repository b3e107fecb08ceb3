/*
 * Binds debug/update to its topics, so it is queued and reported like every other call.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class DebugUpdate : Base
    {
        public DebugUpdate(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.DebugUpdate"; }
        }

        public override string responseTopic
        {
            get { return "Respose.DebugUpdate"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.DebugUpdate"; }
        }

        protected override string endPoint
        {
            get { return "debug/update"; }
        }

        /// <summary>
        /// Appends nothing beyond the caller's data and the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
