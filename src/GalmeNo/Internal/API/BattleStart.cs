/*
 * Binds battle/start to its topics; APIProxy posts here and publishes the reply or the error code.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BattleStart : Base
    {
        public BattleStart(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BattleStart"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BattleStart"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BattleStart"; }
        }

        protected override string endPoint
        {
            get { return "battle/start"; }
        }

        /// <summary>
        /// Needs no extra fields, so the caller's data is sent as given, plus common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
