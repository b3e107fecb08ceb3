/*
 * Binds friend/request to its topics; replies and failures are published on responseTopic and
 * errorTopic.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class FriendRequest : Base
    {
        public FriendRequest(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.FriendRequest"; }
        }

        public override string responseTopic
        {
            get { return "Respose.FriendRequest"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.FriendRequest"; }
        }

        protected override string endPoint
        {
            get { return "friend/request"; }
        }

        /// <summary>
        /// Appends no call-specific fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
