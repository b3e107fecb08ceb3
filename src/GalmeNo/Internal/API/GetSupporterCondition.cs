/*
 * Describes the API call for the "user/supporter_condition" path, pairing it with fixed request,
 * response and error topic strings.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetSupporterCondition : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetSupporterCondition";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.GetSupporterCondition";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.GetSupporterCondition";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/supporter_condition";
			}
		}

		public GetSupporterCondition(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Adds no keys, so whatever the caller put in the constructor's dictionary is all this
		/// class supplies for the request.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
