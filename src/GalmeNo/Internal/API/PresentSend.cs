/*
 * Describes the API call for the "present/send" path with fixed request, response and error topic
 * names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class PresentSend : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.PresentSend";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.PresentSend";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.PresentSend";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "present/send";
			}
		}

		/// <summary>
		/// The dictionary goes to the base constructor as it is; AppendParameter adds no fields to
		/// it.
		/// </summary>
		public PresentSend(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
