/*
 * Describes the API call for the "run/data_update" path with fixed request, response and error
 * topic strings.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class RunDataUpdate : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.RunDataUpdate";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.RunDataUpdate";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.RunDataUpdate";
			}
		}
		
		protected override string endPoint
		{
			get
			{
				return "run/data_update";
			}
		}

		public RunDataUpdate(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// No keys are appended, so every field must already be in the dictionary given to the
		/// constructor.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
