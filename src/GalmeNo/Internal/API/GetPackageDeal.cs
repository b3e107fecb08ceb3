/*
 * Describes the API call for the "user/package_deal" path, giving it fixed request, response and
 * error topic names and adding nothing to the caller's data.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetPackageDeal : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetPackageDeal";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.GetPackageDeal";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.GetPackageDeal";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/package_deal";
			}
		}

		/// <summary>
		/// Passes the caller's dictionary through to the base constructor as it is.
		/// </summary>
		public GetPackageDeal(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
