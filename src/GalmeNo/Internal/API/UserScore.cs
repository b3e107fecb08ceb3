/*
 * Describes the UserScore request for the "score/highscore" endpoint. It supplies fixed topic
 * strings and adds no parameters of its own.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserScore : Base
    {
        public UserScore (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserScore";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserScore";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserScore";
            }
        }

        protected override string endPoint
        {
            get {
                return "score/highscore";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref is left unchanged.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
