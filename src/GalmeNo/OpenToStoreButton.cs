/*
 * Opens the app's store page through Util.OpenStoreURL when the OpenToStore topic arrives. That
 * topic is also the one this button reports as its onClickTopic.
 */
using UnityEngine;
using Kuchen;

namespace GalmeNo
{
	/// <summary>
	/// App内にあるOpenToReviewButton
	/// </summary>
	public class OpenToStoreButton : ButtonBase
	{
		const string OpenToStoreTopic = "OpenToStore";
		protected override string onClickTopic
		{
			get
			{
				return OpenToStoreTopic;
			}
		}
		
		// Use this for initialization
		void Start ()
		{
			this.Subscribe(OpenToStoreTopic, () =>
			{
				Util.OpenStoreURL();
			});
		}
	}
}
