/*
 * Binds friend/detail to the request, response and error topics that APIProxy uses for this call.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class FriendDetail : Base
    {
        public FriendDetail(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.FriendDetail"; }
        }

        public override string responseTopic
        {
            get { return "Respose.FriendDetail"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.FriendDetail"; }
        }

        protected override string endPoint
        {
            get { return "friend/detail"; }
        }

        /// <summary>
        /// Adds nothing; caller keys that match a common field are overwritten by Base.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
