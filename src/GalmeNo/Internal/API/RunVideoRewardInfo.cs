/*
 * Describes the API call for the "video/run_watch_info" path, with request, response and error
 * topics named RunVideoRewardInfo.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class RunVideoRewardInfo : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.RunVideoRewardInfo";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.RunVideoRewardInfo";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.RunVideoRewardInfo";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "video/run_watch_info";
			}
		}

		/// <summary>
		/// The dictionary is forwarded to the base constructor unchanged.
		/// </summary>
		public RunVideoRewardInfo(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Adds no fields; all request data comes from the caller's dictionary.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
