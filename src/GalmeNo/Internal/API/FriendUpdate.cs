/*
 * Binds the friend/update endpoint to its request, response and error topics.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class FriendUpdate : Base
    {
        public FriendUpdate(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.FriendUpdate"; }
        }

        public override string responseTopic
        {
            get { return "Respose.FriendUpdate"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.FriendUpdate"; }
        }

        protected override string endPoint
        {
            get { return "friend/update"; }
        }

        /// <summary>
        /// No fields added; the body is the caller's data plus the common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
