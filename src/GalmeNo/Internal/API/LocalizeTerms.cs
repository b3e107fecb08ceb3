/*
 * Describes the API call for the "localize/terms" path with its three fixed topic strings.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class LocalizeTerms : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.LocalizeTerms";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.LocalizeTerms";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.LocalizeTerms";
			}
		}
		
		protected override string endPoint
		{
			get
			{
				return "localize/terms";
			}
		}

		/// <summary>
		/// The caller's dictionary goes to the base constructor unchanged.
		/// </summary>
		public LocalizeTerms(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Leaves the data untouched, so every request field comes from the caller.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
		}
	}
}
