/*
 * Describes the TermsResult request: it gives Base three fixed topic strings and the endpoint path
 * "terms/result", and adds no parameters of its own to the outgoing dictionary.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class TermsResult : Base
    {
        public TermsResult (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.TermsResult";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.TermsResult";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.TermsResult";
            }
        }

        protected override string endPoint
        {
            get {
                return "terms/result";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref comes back with no keys added or
        /// changed.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
