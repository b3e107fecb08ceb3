/*
 * Binds the bargain/condition endpoint to its topics. APIProxy posts to it and publishes the
 * decoded reply on responseTopic or the failure on errorTopic.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class BargainCondition : Base
    {
        public BargainCondition(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.BargainCondition"; }
        }

        public override string responseTopic
        {
            get { return "Respose.BargainCondition"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.BargainCondition"; }
        }

        protected override string endPoint
        {
            get { return "bargain/condition"; }
        }

        /// <summary>
        /// Adds no fields, so the body is the caller's data plus Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
