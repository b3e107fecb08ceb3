/*
 * Describes the API call for the "master/loading_announce" path, with request, response and error
 * topics all named LoadingAnnounce.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class LoadingAnnounce : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.LoadingAnnounce";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.LoadingAnnounce";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.LoadingAnnounce";
			}
		}
		
		protected override string endPoint
		{
			get
			{
				return "master/loading_announce";
			}
		}

		/// <summary>
		/// Passes the caller's data to the base constructor unchanged.
		/// </summary>
		public LoadingAnnounce(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Adds no keys to the dictionary for this call.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
