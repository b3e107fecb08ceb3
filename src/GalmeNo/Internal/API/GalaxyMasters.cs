/*
 * Binds the galaxy/masters endpoint to its topics, which APIProxy uses to report the reply or the
 * error.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GalaxyMasters : Base
    {
        public GalaxyMasters(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GalaxyMasters"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GalaxyMasters"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GalaxyMasters"; }
        }

        protected override string endPoint
        {
            get { return "galaxy/masters"; }
        }

        /// <summary>
        /// Appends nothing; the body is the caller's data and the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
