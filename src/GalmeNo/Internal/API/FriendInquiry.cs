using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class FriendInquiry : Base
    {
        public FriendInquiry(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.FriendInquiry"; }
        }

        public override string responseTopic
        {
            get { return "Respose.FriendInquiry"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.FriendInquiry"; }
        }

        protected override string endPoint
        {
            get { return "friend/Inquiry"; }
        }

        /// <summary>
        /// Sends only the caller's data plus Base's common fields.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        { }
    }
}
