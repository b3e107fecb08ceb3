/*
 * Shows legal information pages in an embedded web viewer chosen by two tab buttons. Each button
 * sets the page name, restarts the OpenWebView coroutine and swaps the two buttons' On and Off
 * images; Start opens the first page. The coroutine waits until the viewer reports ready, polling
 * every half second, then loads the chosen page. Disabling the object stops the coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GalmeNo;
using Kuchen;

namespace Modal
{
	/// <summary>
	/// サイトへの移動の案内
	/// </summary>
	public class ModalItemLegal : ModalBase
	{
		/// <summary>
		/// PSAの特定商取引ボタン
		/// </summary>
		public Button psa;
		/// <summary>
		/// ASCEの特定商取引ボタン
		/// </summary>
		public Button asce;
		/// <summary>
		/// WebViewer
		/// </summary>
		public WebViewer webviewer;

		private string openURL = "legal_funds.php";
		#region  Override Method

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void OnAwake ()
		{
			psa.onClick.AddListener (OpenPSA);
			asce.onClick.AddListener (OpenASCE);
		}

		#endregion

		void Start ()
		{
			OpenPSA ();
		}

		#region Private Methods

		/// <summary>
		/// 資金決済についての説明を開く
		/// </summary>
		void OpenPSA ()
		{
			openURL = "legal_funds.php";
			// Stopping before starting leaves only one coroutine running when the buttons are
			// switched quickly, and it loads the latest openURL.
			StopCoroutine ("OpenWebView");
			StartCoroutine ("OpenWebView");
			// ステートを切り替える
			psa.GetComponent<ButtonStateImageChanger> ().StateChange (ButtonStateImageChanger.State.On);
			asce.GetComponent<ButtonStateImageChanger> ().StateChange (ButtonStateImageChanger.State.Off);
		}

		/// <summary>
		/// 特定取引法についての説明を開く
		/// </summary>
		void OpenASCE ()
		{
			openURL = "legal_commerce.php";
			StopCoroutine ("OpenWebView");
			StartCoroutine ("OpenWebView");
			// ステートを切り替える
			psa.GetComponent<ButtonStateImageChanger> ().StateChange (ButtonStateImageChanger.State.Off);
			asce.GetComponent<ButtonStateImageChanger> ().StateChange (ButtonStateImageChanger.State.On);
		}

		void OnDisable ()
		{
			// コルーチンを止める
			StopCoroutine ("OpenWebView");
		}

		IEnumerator OpenWebView ()
		{
			// 1F待つ
			yield return null;

			// webview表示が可能になるまで待機する
			while (!webviewer.IsEnableViewer()) {
				// Polls every 0.5 seconds; the wait has no limit and ends only when the viewer is
				// ready or the coroutine is stopped.
				yield return new WaitForSeconds (0.5f);
			}

			// さらに1F待つ
			yield return null;

			// openURL is read only here, so the page chosen last is the one loaded.
			webviewer.OpenURL (openURL);
		}
		#endregion
	}
}
