/*
 * Describes the API call named by the GetMasterVersion topics, sent to the "master/apart" path
 * with no request fields of its own.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class GetMasterVersion : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.GetMasterVersion";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.GetMasterVersion";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.GetMasterVersion";
			}
		}
		
		protected override string endPoint
		{
			get
			{
				return "master/apart";
			}
		}

		/// <summary>
		/// The data dictionary goes straight to the base constructor, and AppendParameter adds
		/// nothing, so every request field must already be in it.
		/// </summary>
		public GetMasterVersion(Dictionary<string, object> data) : base(data)
		{
		}
		
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
