/*
 * Describes the API call whose topics use the name GetSupporterLevel and whose endpoint path is
 * "master/otomo"; it adds no request fields.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetSupporterLevel : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetSupporterLevel";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.GetSupporterLevel";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.GetSupporterLevel";
			}
		}

		protected override string endPoint
		{
			get
			{
				return "master/otomo";
			}
		}

		/// <summary>
		/// The dictionary is forwarded to the base constructor without being read here.
		/// </summary>
		public GetSupporterLevel(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
