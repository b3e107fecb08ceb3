/*
 * Holds the topic on which WebViewer republishes web view messages for WebViewerCallback.
 */
namespace GalmeNo.Topic
{
	public class WebViewer
	{
		public const string Response = "WebViewer.Response";
	}
}
