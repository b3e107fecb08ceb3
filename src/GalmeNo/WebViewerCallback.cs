using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Kuchen;
using GalmeNo.Topic;

namespace GalmeNo
{
	public class WebViewerCallback : MonoBehaviour
	{
		void Awake()
		{
			// Every message from WebViewer's topic goes to CallbackMessage.
			this.Subscribe<string>(Topic.WebViewer.Response, (string message) =>
			                                                 {
				CallbackMessage(message);
			});
		}

		/// <summary>
		/// 返信わかりにくいのでちゃんとJson HttpのURLを開く
		/// </summary>
		/// <param name="message">Message.</param>
		void CallbackMessage(string message)
		{
			// The pattern checks whether the message contains an http or https URL anywhere in it.
			// When it does, the whole message, not only the matched part, is parsed as a Uri, so
			// the message must itself be an absolute URL.
			var reg = new Regex("http(s)?://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?");
			var m = reg.Match(message);
			if (m.Success)
			{
				// 開かないとならないからOpenUrl
				var u = new Uri(message);
				// AbsoluteUri gives the normalized form of the message to the system browser.
				Application.OpenURL(u.AbsoluteUri);
			}
		}
	}
}
