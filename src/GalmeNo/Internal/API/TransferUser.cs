/*
 * Builds the TransferUser request for the "option/transfer_user" endpoint from fixed topic
 * strings. Unlike the requests that take no parameters, it writes the device token into the
 * outgoing data.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class TransferUser : Base
    {
        public TransferUser (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.TransferUser";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.TransferUser";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.TransferUser";
            }
        }

        protected override string endPoint
        {
            get {
                return "option/transfer_user";
            }
        }

        protected override void AppendParameter(ref Dictionary<string, object> data)
        {
            // Stores the current device token from User under "device_token", replacing any value
            // already there, then passes the same dictionary by ref on to AppendSimParameter.
            data["device_token"] = User.deviceToken;
            AppendSimParameter(ref data);
        }
    }
}
