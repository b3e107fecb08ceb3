/*
 * Describes the YellSeatRelease request, whose endpoint path is "history/consume_coin_yell_seat".
 * It supplies fixed topic strings and adds no parameters of its own.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class YellSeatRelease : Base
    {
        public YellSeatRelease (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.YellSeatRelease";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.YellSeatRelease";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.YellSeatRelease";
            }
        }

        protected override string endPoint
        {
            get {
                return "history/consume_coin_yell_seat";
            }
        }

        /// <summary>
        /// The override is empty, so nothing is added to or changed in data.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
