/*
 * Describes the API call for the "user/rename" path with fixed request, response and error topic
 * names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class Rename : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.Rename";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.Rename";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.Rename";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/rename";
			}
		}

		public Rename(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// Adds no fields, so the dictionary stays as the caller built it.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
