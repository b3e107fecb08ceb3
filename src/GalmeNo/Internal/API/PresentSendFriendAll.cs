/*
 * Describes the API call for the "present/send_friend_all" path, giving it fixed request, response
 * and error topic strings.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class PresentSendFriendAll : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.PresentSendFriendAll";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.PresentSendFriendAll";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.PresentSendFriendAll";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "present/send_friend_all";
			}
		}

		public PresentSendFriendAll(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Adds no keys; whatever the caller placed in the dictionary is left unchanged.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
