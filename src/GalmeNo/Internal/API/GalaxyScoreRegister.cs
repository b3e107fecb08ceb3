/*
 * Binds galaxy/run_result to the topics of this score call; the endpoint name differs from the
 * class name.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GalaxyScoreRegister : Base
    {
        public GalaxyScoreRegister(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GalaxyScoreRegister"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GalaxyScoreRegister"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GalaxyScoreRegister"; }
        }

        protected override string endPoint
        {
            get { return "galaxy/run_result"; }
        }

        /// <summary>
        /// Adds no fields, so the result values come only from the caller.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
