using Kuchen;
using UnityEngine;
using GalmeNo.Topic;

namespace GalmeNo
{
	/// <summary>
	/// Error canvas.
	/// </summary>
	[RequireComponent(typeof(Canvas))]
	public class ErrorCanvas : MonoBehaviour
	{
		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			// Every close topic destroys the whole canvas regardless of which pop-up raised it.
			this.Subscribe(Error.Close, () =>
			{
				// close触ったらとりあえず消す
				Destroy (this.gameObject);
			});
		}
	}
}
