/*
 * Describes the VideoRewardGet request for the "video/result" endpoint. It returns three fixed
 * topic strings and adds no parameters to the outgoing dictionary.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class VideoRewardGet : Base
    {
        public VideoRewardGet (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.VideoRewardGet";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.VideoRewardGet";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.VideoRewardGet";
            }
        }

        protected override string endPoint
        {
            get {
                return "video/result";
            }
        }

        /// <summary>
        /// The override is empty, so nothing is written to data.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
