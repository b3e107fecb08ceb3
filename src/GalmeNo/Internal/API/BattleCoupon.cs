/*
 * Binds master/battle_coupon to its topics, so APIProxy can post to it and report the reply or the
 * error.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BattleCoupon : Base
    {
        public BattleCoupon(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BattleCoupon"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BattleCoupon"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BattleCoupon"; }
        }

        protected override string endPoint
        {
            get { return "master/battle_coupon"; }
        }

        /// <summary>
        /// Sends only the caller's data and Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
