/*
 * Holds the topic strings used to open error modals and to close them (Error.Close).
 */
namespace GalmeNo.Topic
{
	public class Error
	{
		public const string WithMessage = "Error.WithMessage";
		/// <summary>
		/// Its Support variant is handled by ErrorModalController's OpenErrorModalSupport.
		/// </summary>
		public const string WithMessageAndSupport = "Error.WithMessageAndSupport"; // OKボタンの役割がサポートになったもの
		public const string Close = "Error.Close";
		public const string Download = "Error.Download";
	}
}
