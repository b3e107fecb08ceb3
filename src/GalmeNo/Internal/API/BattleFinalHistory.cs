/*
 * Binds the battle/finish endpoint to this call's topics; the decoded reply goes to responseTopic
 * and any failure goes to errorTopic.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BattleFinalHistory : Base
    {
        public BattleFinalHistory(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BattleFinalHistory"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BattleFinalHistory"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BattleFinalHistory"; }
        }

        protected override string endPoint
        {
            get { return "battle/finish"; }
        }

        /// <summary>
        /// Adds no call-specific fields to the parameters.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
