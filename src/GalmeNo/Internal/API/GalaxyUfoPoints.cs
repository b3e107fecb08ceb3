/*
 * Binds galaxy/ufo_points to its topics, for APIProxy to post to and report on.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GalaxyUfoPoints : Base
    {
        public GalaxyUfoPoints(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GalaxyUfoPoints"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GalaxyUfoPoints"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GalaxyUfoPoints"; }
        }

        protected override string endPoint
        {
            get { return "galaxy/ufo_points"; }
        }

        /// <summary>
        /// Nothing appended beyond Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
