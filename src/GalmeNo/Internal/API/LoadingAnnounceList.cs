/*
 * Describes the API call for the "master/loading_announce_list" path, with request, response and
 * error topics named after LoadingAnnounceList.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class LoadingAnnounceList : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.LoadingAnnounceList";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.LoadingAnnounceList";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.LoadingAnnounceList";
			}
		}
		
		protected override string endPoint
		{
			get
			{
				return "master/loading_announce_list";
			}
		}

		public LoadingAnnounceList(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Empty, so the caller's dictionary gets no fields added here.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
