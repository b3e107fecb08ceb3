/*
 * Describes the VideoRewardInfo request for the "video/info" endpoint. It returns three fixed
 * topic strings and writes no parameters of its own.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class VideoRewardInfo : Base
    {
        public VideoRewardInfo (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.VideoRewardInfo";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.VideoRewardInfo";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.VideoRewardInfo";
            }
        }

        protected override string endPoint
        {
            get {
                return "video/info";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref gains no keys.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
