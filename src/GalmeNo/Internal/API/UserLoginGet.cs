/*
 * Describes the UserLoginGet request for the "user/login_get" endpoint. It supplies fixed request,
 * response and error topic strings and writes no parameters of its own.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserLoginGet : Base
    {
        public UserLoginGet (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserLoginGet";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserLoginGet";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserLoginGet";
            }
        }

        protected override string endPoint
        {
            get {
                return "user/login_get";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref gains no keys.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
