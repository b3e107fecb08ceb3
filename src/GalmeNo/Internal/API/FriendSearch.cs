/*
 * Binds friend/search to this call's topics, for APIProxy to post to and report on.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class FriendSearch : Base
    {
        public FriendSearch(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.FriendSearch"; }
        }

        public override string responseTopic
        {
            get { return "Respose.FriendSearch"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.FriendSearch"; }
        }

        protected override string endPoint
        {
            get { return "friend/search"; }
        }

        /// <summary>
        /// Adds nothing, so search criteria come only from the caller's data.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
