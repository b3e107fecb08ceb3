/*
 * Binds garapon/start to its topics; the decoded reply or the failure is published on them.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class Garapon : Base
    {
        public Garapon(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.Garapon"; }
        }

        public override string responseTopic
        {
            get { return "Respose.Garapon"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.Garapon"; }
        }

        protected override string endPoint
        {
            get { return "garapon/start"; }
        }

        /// <summary>
        /// Adds no fields of its own.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
