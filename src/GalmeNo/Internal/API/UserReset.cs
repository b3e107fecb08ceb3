/*
 * Describes the UserReset request for the "user/reset" endpoint. It supplies three fixed topic
 * strings and adds no parameters to the outgoing data.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserReset : Base
    {
        public UserReset (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserReset";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserReset";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserReset";
            }
        }

        protected override string endPoint
        {
            get {
                return "user/reset";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref is left untouched.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
