/*
 * Describes the API call for the "present/received" path, with request, response and error topics
 * named after ReceivePresent.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class ReceivePresent : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.ReceivePresent";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.ReceivePresent";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.ReceivePresent";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "present/received";
			}
		}

		/// <summary>
		/// Passes the caller's dictionary to the base constructor; no fields are added below.
		/// </summary>
		public ReceivePresent(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
