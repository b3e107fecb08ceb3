/*
 * Describes the API call for the "language/get_language_data" path and adds a fixed "country"
 * field to its data.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class Language : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.Language";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.Language";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.Language";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "language/get_language_data";
			}
		}

		public Language(Dictionary<string, object> data) : base(data)
		{
		}
		
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			// Always writes the string "1", replacing any "country" value the caller put in the
			// dictionary.
			data["country"] = 1.ToString();		//国コード
		}
	}
}
