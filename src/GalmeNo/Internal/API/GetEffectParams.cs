/*
 * Posts to user/get_effects, the endpoint GetBattleEffectParams also uses, but with is_battle set
 * to 0.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GetEffectParams : Base
    {
        public GetEffectParams(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GetEffectParams"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GetEffectParams"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GetEffectParams"; }
        }

        protected override string endPoint
        {
            get { return "user/get_effects"; }
        }

        /// <summary>
        /// Forces is_battle to 0 on each build, overriding any caller value; this flag is the only
        /// difference from GetBattleEffectParams' body.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        {
            data["is_battle"] = 0;
        }
    }
}
