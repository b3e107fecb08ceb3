/*
 * Describes the API call for the "maintenance/status" path with fixed request, response and error
 * topic names, and adds no fields to its data.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class MaintenanceStatus : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.MaintenanceStatus";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.MaintenanceStatus";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.MaintenanceStatus";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "maintenance/status";
			}
		}

		/// <summary>
		/// The dictionary is handed to the base constructor without any check or change.
		/// </summary>
		public MaintenanceStatus(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
