/*
 * Topic names for the modal publish/subscribe channel: opening, closing the top one, all or one by
 * name, the end of closing, and switching the escape key.
 */
using Kuchen;

namespace GalmeNo.Topic {
	public class Modal {
		public const string Open = "Modal.Open";
		public const string Close = "Modal.Close";
		public const string CloseAll = "Modal.CloseAll";
		public const string CloseByName = "Modal.CloseByName";
		public const string CloseEnd = "Modal.CloseEnd";

		public const string OnClickEscapeKey = "Modal.OnClickEscapeKey";
	}
}
