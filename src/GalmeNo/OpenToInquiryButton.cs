/*
 * Opens the inquiry URL from Config's Url/Inquiry entry when the OpenToInquiry topic arrives. That
 * topic is the same one the button reports as its onClickTopic.
 */
using UnityEngine;
using Kuchen;

namespace GalmeNo
{
	/// <summary>
	/// OpenToInquiryButton
	/// </summary>
	public class OpenToInquiryButton : ButtonBase
	{
		const string OpenToInquiryTopic = "OpenToInquiry";
		protected override string onClickTopic
		{
			get
			{
				return OpenToInquiryTopic;
			}
		}

		// Use this for initialization
		void Start ()
		{
			// The subscription is made in Start, so the topic is handled only from then on.
			this.Subscribe(OpenToInquiryTopic, () =>
			{
				Application.OpenURL(Config.Get ("Url", "Inquiry"));
			});
		}
	}
}
