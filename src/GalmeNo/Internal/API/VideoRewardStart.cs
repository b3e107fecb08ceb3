/*
 * Describes the VideoRewardStart request for the "video/start" endpoint. Its request, response and
 * error topics are fixed strings, and it adds no parameters itself.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class VideoRewardStart : Base
    {
        public VideoRewardStart (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.VideoRewardStart";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.VideoRewardStart";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.VideoRewardStart";
            }
        }

        protected override string endPoint
        {
            get {
                return "video/start";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref is left as it was.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
