/*
 * Binds option/enter_authorization_code to its topics; APIProxy posts to it and publishes the
 * decoded reply or the error code.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class EnterAuthorizationCode : Base
    {
        public EnterAuthorizationCode(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.EnterAuthorizationCode"; }
        }

        public override string responseTopic
        {
            get { return "Respose.EnterAuthorizationCode"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.EnterAuthorizationCode"; }
        }

        protected override string endPoint
        {
            get { return "option/enter_authorization_code"; }
        }

        /// <summary>
        /// No extra fields, so callers must pass the code themselves.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
