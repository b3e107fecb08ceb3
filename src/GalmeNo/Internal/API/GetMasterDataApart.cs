/*
 * Describes the API call for the "master/apart" path; its three topic strings all end in the class
 * name, which keeps the request, response and error topics paired.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetMasterDataApart : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetMasterDataApart";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.GetMasterDataApart";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.GetMasterDataApart";
			}
		}
		
		protected override string endPoint
		{
			get
			{
				return "master/apart";
			}
		}

		public GetMasterDataApart(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Empty, so no fields are added to the caller's dictionary for this call.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
