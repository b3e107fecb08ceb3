/*
 * Describes the UpdateHpByPresent request, which targets the "present/get_hp_present" endpoint.
 * Its three topic names are fixed strings, and it adds no parameters itself.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class UpdateHpByPresent : Base
    {
        public UpdateHpByPresent (Dictionary<string, object> data):base(data)
        {
            
        }

        public override string requestTopic 
        {
            get {
                return "Request.UpdateHpByPresent";
            }
        }

        public override string responseTopic 
        {
            get {
                return "Respose.UpdateHpByPresent";
            }
        }

        public override string errorTopic 
        {
            get {
                return "Error.API.UpdateHpByPresent";
            }
        }

        protected override string endPoint
        {
            get {
                return "present/get_hp_present";
            }
        }

        /// <summary>
        /// The override is empty, so the dictionary passed by ref is left exactly as it was given.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data) { }
    }
}
