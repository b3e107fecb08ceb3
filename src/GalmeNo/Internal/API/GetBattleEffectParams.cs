/*
 * Posts to user/get_effects with is_battle set to 1; GetEffectParams calls the same endpoint with
 * 0.
 */
using System.Collections.Generic;

namespace GalmeNo.Internal.API
{
    public class GetBattleEffectParams : Base
    {
        public GetBattleEffectParams(Dictionary<string, object> data) : base(data)
        {
        }

        public override string requestTopic
        {
            get { return "Request.GetBattleEffectParams"; }
        }

        public override string responseTopic
        {
            get { return "Respose.GetBattleEffectParams"; }
        }

        public override string errorTopic
        {
            get { return "Error.API.GetBattleEffectParams"; }
        }

        protected override string endPoint
        {
            get { return "user/get_effects"; }
        }

        /// <summary>
        /// Runs after Base's common fields on every build, so is_battle is always 1 even if the
        /// caller passed another value.
        /// </summary>
        protected override void AppendParameter(ref Dictionary<string, object> data)
        {
            data["is_battle"] = 1;
        }
    }
}
