/*
 * Describes the API call for the "present/get_present" path with its three fixed topic names; all
 * request fields come from the dictionary the caller supplies.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetPresent : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetPresent";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.GetPresent";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.GetPresent";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "present/get_present";
			}
		}

		public GetPresent(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Empty override: nothing is appended to the data.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
