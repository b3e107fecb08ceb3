using Kuchen;
using GalmeNo.Topic;

namespace GalmeNo
{
	/// <summary>
	/// Error close button.
	/// </summary>
	public class ErrorCloseButton : ButtonBase
	{
		/// <summary>
		/// Clicking publishes the close topic; this button also listens to it to play the select
		/// sound.
		/// </summary>
		protected override string onClickTopic{ get { return Error.Close; } }

		// Use this for initialization
		void Start ()
		{
			this.Subscribe(onClickTopic, () =>
			{
				this.Publish("Audio.Play.Single.SE", "Select");
			});
		}
	}
}
