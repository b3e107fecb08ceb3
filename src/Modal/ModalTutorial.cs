/*
 * Tutorial modal that pages through images loaded from an asset bundle. It waits for
 * InitializeTopic with a bundle name, subscribes once each to that bundle's load success and
 * failure topics, and then requests the load. On success it loads every sprite, sorts them by name
 * and shows the first, and each button click advances one page. A click past the last page
 * publishes Modal.Close. A failure publishes Error.Download with 500. The loaded sprites are
 * unloaded when the modal is destroyed.
 */
using System;
using System.Collections;
using System.Linq;
using GalmeNo.Topic;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

namespace Modal {
	public class ModalTutorial : ModalBase {
		private Image hand;
		private Image image;
		private Button button;
		private int currentPage;
		private Sprite[] sprites;

		public static string InitializeTopic = "ModalTutorial.Initialize";

		protected override void OnAwake() {
			hand = transform.Find("Hand").GetComponent<Image>();
			image = transform.Find("Image").GetComponent<Image>();
			button = transform.Find("Button").GetComponent<Button>();

			this.Subscribe<string>(InitializeTopic, Initialize);

			// The button stays non-interactable until OnSucceed has sprites to show.
			button.interactable = false;
		}

		void OnDestroy() {
			if (sprites != null) {
				foreach (var sprite in sprites) {
					Resources.UnloadAsset(sprite);
				}
				sprites = null;
			}
		}

		private void Initialize(string bundleName) {
			var abv = GameData.masterData.GetAssetBundleVersion(bundleName);

			var loadAsyncSucceedTopic = GalmeNo.Topic.AssetLoader.LoadAsync.Succeed(bundleName);
			var loadAsyncFailedTopic = GalmeNo.Topic.AssetLoader.LoadAsync.Failed(bundleName);
			// Once limits each handler to one delivery, and both are subscribed before the load
			// request goes out.
			this.SubscribeAndStartCoroutine<AssetBundle, bool>(loadAsyncSucceedTopic, OnSucceed).Once();
			this.SubscribeAndStartCoroutine<string>(loadAsyncFailedTopic, OnFailed).Once();

			// V2.1.7 チュートリアルのズレ対策
			// ロード処理が遅くなるが、登録処理と画像ロード処理をわけることで安定する。
			// ※リクエストを発行する前に、少し待機する。
			StartCoroutine(Util.DelayProcedure(1.0f / 64, () => {
				// ※リクエストを発行する
				Util.AssetBundleLoadAsync(abv);
			}));
		}

		private IEnumerator OnSucceed(AssetBundle bundle, bool fromCache) {
			// Further InitializeTopic messages are ignored after a successful load.
			this.Unsubscribe(InitializeTopic);

			yield return null; // 有名なUnityの不具合回避

			AssetBundleRequest request = bundle.LoadAllAssetsAsync<Sprite>();
			yield return request;

			sprites = request.allAssets.OfType<Sprite>().ToArray();
			// The sort is a string comparison of sprite names, which sets the page order. For
			// example, "p10" sorts before "p2".
			sprites.Sort((lhs, rhs) => lhs.name.CompareTo(rhs.name));

			request = null; // Asset参照を解放してメモリを開放する
			yield return null;


			currentPage = 0;
			SetPage(currentPage);

			button.onClick.AddListener(OnClick);
			button.interactable = true;

			hand.enabled = true;
		}

		private IEnumerator OnFailed(string errorMessage) {
			yield return null;
			this.Publish("Error.Download", 500L);
		}

		/// <summary>
		/// With three sprites, the first two clicks show pages 1 and 2, and the third click reaches
		/// 3 and closes the modal.
		/// </summary>
		private void OnClick() {
			currentPage++;
			if (currentPage < sprites.Length) {
				SetPage(currentPage);
			} else {
				this.Publish(GalmeNo.Topic.Modal.Close);
			}
		}

		private void SetPage(int page) {
			image.sprite = sprites[page];
			image.color = Color.white;
			// Each page is resized to its own sprite.
			image.SetNativeSize();
		}
	}
}
