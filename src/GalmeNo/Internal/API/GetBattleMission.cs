/*
 * Binds battle/mission_get to its topics, so APIProxy can post to it and publish the reply or the
 * error.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GetBattleMission : Base
    {
        public GetBattleMission(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GetBattleMission"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GetBattleMission"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GetBattleMission"; }
        }

        protected override string endPoint
        {
            get { return "battle/mission_get"; }
        }

        /// <summary>
        /// Adds no fields; the body is the caller's data plus the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
