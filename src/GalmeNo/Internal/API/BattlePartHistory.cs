/*
 * Binds the battle/history endpoint to this call's request, response and error topics for
 * APIProxy.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BattlePartHistory : Base
    {
        public BattlePartHistory(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BattlePartHistory"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BattlePartHistory"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BattlePartHistory"; }
        }

        protected override string endPoint
        {
            get { return "battle/history"; }
        }

        /// <summary>
        /// Nothing is appended; the body carries the caller's data plus the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
