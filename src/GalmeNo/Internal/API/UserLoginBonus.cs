/*
 * Describes the UserLoginBonus request for the "user/login_bonus" endpoint. It gives Base its
 * three fixed topic strings and adds nothing to the request parameters.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserLoginBonus : Base
    {
        public UserLoginBonus (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserLoginBonus";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserLoginBonus";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserLoginBonus";
            }
        }

        protected override string endPoint
        {
            get {
                return "user/login_bonus";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref is left as it was.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
