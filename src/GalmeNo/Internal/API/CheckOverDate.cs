/*
 * Binds user/check_over_date to its topics, for APIProxy to post to and report on.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class CheckOverDate : Base
    {
        public CheckOverDate(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.CheckOverDate"; }
        }

        public override string responseTopic
        {
            get { return "Respose.CheckOverDate"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.CheckOverDate"; }
        }

        protected override string endPoint
        {
            get { return "user/check_over_date"; }
        }

        /// <summary>
        /// No call-specific fields are added, so the body is the caller's data plus the common
        /// fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
