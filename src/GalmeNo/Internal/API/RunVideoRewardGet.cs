/*
 * Describes the API call for the "video/run_watch_complete" path, whose topics are named
 * RunVideoRewardGet rather than after the path.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class RunVideoRewardGet : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.RunVideoRewardGet";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.RunVideoRewardGet";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.RunVideoRewardGet";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "video/run_watch_complete";
			}
		}

		/// <summary>
		/// The dictionary goes to the base constructor unchanged.
		/// </summary>
		public RunVideoRewardGet(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Empty: no fields are added to the caller's dictionary.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
