/*
 * Describes the API call for the "option/push_status" path with three fixed topic names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class PushStatus : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.PushStatus";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.PushStatus";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.PushStatus";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "option/push_status";
			}
		}

		public PushStatus(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Appends nothing, so the dictionary passed to the constructor is the only source of
		/// fields.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
