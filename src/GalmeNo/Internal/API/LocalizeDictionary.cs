/*
 * Describes the API call for the "localize/dictionary" path, naming its request, response and
 * error topics with fixed strings.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class LocalizeDictionary : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.LocalizeDictionary";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.LocalizeDictionary";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.LocalizeDictionary";
			}
		}
		
		protected override string endPoint
		{
			get
			{
				return "localize/dictionary";
			}
		}

		/// <summary>
		/// Forwards the dictionary to the base constructor; AppendParameter below adds nothing to
		/// it.
		/// </summary>
		public LocalizeDictionary(Dictionary<string, object> data) : base(data)
		{
		}
		
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
