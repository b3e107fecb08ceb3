/*
 * Describes the API call for the "invite/code" path with fixed request, response and error topic
 * names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class InviteCode : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.InviteCode";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.InviteCode";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.InviteCode";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "invite/code";
			}
		}

		/// <summary>
		/// Every request value must already be in the dictionary passed here, because
		/// AppendParameter adds none.
		/// </summary>
		public InviteCode(Dictionary<string, object> data) : base(data)
		{
		}
		
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
