/*
 * Describes the API call for the "history/mutate_kind" path, pairing it with fixed request,
 * response and error topic names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class MutateKind : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.MutateKind";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.MutateKind";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.MutateKind";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		//この場合は、http://ﾎｽﾄ名/history/mutate_kind にリクエストが飛ぶ。
		protected override string endPoint
		{
			get
			{
				return "history/mutate_kind";
			}
		}

		public MutateKind(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Adds nothing, so all request fields come from the dictionary given to the constructor.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//なし
		}
	}
}
