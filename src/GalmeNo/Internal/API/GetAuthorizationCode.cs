/*
 * Binds option/get_authorization_code to this call's request, response and error topics.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GetAuthorizationCode : Base
    {
        public GetAuthorizationCode(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GetAuthorizationCode"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GetAuthorizationCode"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GetAuthorizationCode"; }
        }

        protected override string endPoint
        {
            get { return "option/get_authorization_code"; }
        }

        /// <summary>
        /// Appends nothing; the caller's data plus the common fields make up the body.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
