/*
 * Binds gacha/coin to its topics, so APIProxy can post to it and report the outcome.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GachaCoin : Base
    {
        public GachaCoin(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GachaCoin"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GachaCoin"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GachaCoin"; }
        }

        protected override string endPoint
        {
            get { return "gacha/coin"; }
        }

        /// <summary>
        /// Appends nothing beyond Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
