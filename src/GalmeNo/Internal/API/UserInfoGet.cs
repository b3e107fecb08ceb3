/*
 * Describes the UserInfoGet request sent to the "user/info_get" endpoint. It returns fixed
 * request, response and error topic strings and adds no parameters of its own.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UserInfoGet : Base
    {
        public UserInfoGet (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UserInfoGet";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UserInfoGet";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UserInfoGet";
            }
        }

        protected override string endPoint
        {
            get {
                return "user/info_get";
            }
        }

        /// <summary>
        /// The override is empty, so nothing is written to data.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
