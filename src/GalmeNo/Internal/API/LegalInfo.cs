/*
 * Describes the API call for the "scene/shop/legal_info" path, giving it fixed request, response
 * and error topic names.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class LegalInfo : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.LegalInfo";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.LegalInfo";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.LegalInfo";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/shop/legal_info";
			}
		}

		public LegalInfo(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// No fields are appended here; the caller's dictionary is left as it was.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
