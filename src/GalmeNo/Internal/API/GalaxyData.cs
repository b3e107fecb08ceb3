/*
 * Binds galaxy/data to its topics; APIProxy publishes the decoded reply or the error on them.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GalaxyData : Base
    {
        public GalaxyData(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GalaxyData"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GalaxyData"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GalaxyData"; }
        }

        protected override string endPoint
        {
            get { return "galaxy/data"; }
        }

        /// <summary>
        /// Adds nothing beyond Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
