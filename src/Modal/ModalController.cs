/*
 * Single controller for a stack of modal names. Open hides the current top modal by name but keeps
 * its name on the stack, then loads and instantiates "Prefab/<name>". Close drops the top name and
 * reopens the one beneath, and CloseAll empties the stack. On Android, Update also routes the
 * escape key through EscapeKeyExecution.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GalmeNo.Topic;
using System.Collections.Generic;
using Kuchen;

namespace Modal {
	public class ModalController : MonoBehaviour {
		/// <summary>
		/// This holds the GameObject of the first controller; isAlive and OnDestroy compare against
		/// it.
		/// </summary>
		private static GameObject self;
		public static bool isRunning { get; private set; }
		public static bool isAlive { get { return self != null; } }


		private Stack<string> stack = new Stack<string>();
		private bool isEscapeKeyClose = true;
		bool isEscapeKeyEnable = true;

		void Awake() {
			if (self == null) {
				this.Subscribe<string>(GalmeNo.Topic.Modal.Open, modalName => {
					Open(modalName);
				});

				this.Subscribe(GalmeNo.Topic.Modal.Close, Close);
				this.Subscribe(GalmeNo.Topic.Modal.CloseAll, CloseAll);

				isRunning = false;
				self = gameObject;
				SetSubscribeForAndroid();
			} else {
				// Only the duplicate component is destroyed; its GameObject stays.
				Destroy(this);
			}
		}


		void OnDestroy() {
			if (self == gameObject) {
				isRunning = false;
				self = null;
			}
		}


		void Open(string modalName) {
			this.Mute(GalmeNo.Topic.Modal.Open);
			isRunning = true;

			// Pop and push back is used to peek at the top. For example, with stack [A], Open(B)
			// destroys A by name and leaves [A, B], so a later Close can recreate A.
			string top = stack.Count > 0 ? stack.Pop() : null;
			if (!string.IsNullOrEmpty(top)) {
				stack.Push(top);
				this.Publish(GalmeNo.Topic.Modal.CloseByName, top);
			}

			stack.Push(modalName);

			var path = string.Format("Prefab/{0}", modalName);
			var prefab = Resources.Load<GameObject>(path);
			var ovjModal = Instantiate(prefab);
			ovjModal.name = modalName;

			// Prefabs without a ModalBase, such as ModalBaseInvalidEscapeKey ones, make the escape
			// key unable to close them.
			ModalBase modal = ovjModal.GetComponent<ModalBase>();

			if (modal != null) {
				isEscapeKeyClose = modal.isEscapeKeyClose;
			} else {
				isEscapeKeyClose = false;
			}

			this.Unmute(GalmeNo.Topic.Modal.Open);
		}

		/// <summary>
		/// With stack [A, B], both names are popped and Open(A) rebuilds [A], while B destroys
		/// itself on the Close topic. With one entry or none, CloseEnd is published instead.
		/// </summary>
		void Close() {
			if (stack.Count > 1) {
				stack.Pop();
				Open(stack.Pop());
			} else {
				stack.Clear();
				this.Publish(GalmeNo.Topic.Modal.CloseEnd);
				isRunning = false;
			}
		}

		void CloseAll() {
			stack.Clear();

			// This controller also subscribes to Close. With the stack now empty, Close takes its
			// else branch, so CloseAll also ends with CloseEnd being published and isRunning
			// cleared.
			this.Publish(GalmeNo.Topic.Modal.Close);
		}

		void Update() {
			if (UnityEngine.Application.platform == RuntimePlatform.Android) {
				if (Input.GetKeyDown(KeyCode.Escape)) {
					if (!isEscapeKeyEnable) {
						return;
					}

					EscapeKeyExecution();
				}
			}
		}

		void EscapeKeyExecution() {
			// The flag is cleared first so that repeated presses are ignored. Each early exit puts
			// it back. When a modal that can't be closed this way is open, it stays off until
			// Close or OnClickEscapeKey sets it again.
			isEscapeKeyEnable = false;

			if (GalmeNo.APIProxy.isRunning) {
				isEscapeKeyEnable = true;
				return;
			}

			if (SceneLoader.isLoading) {
				isEscapeKeyEnable = true;
				return;
			}
			if (GalmeNo.ErrorModalController.isRunning) {
				isEscapeKeyEnable = true;
				return;
			}

			if (isRunning) {
				if (!isEscapeKeyClose) {
					return;
				}
				CloseAll();
				isEscapeKeyEnable = true;
				return;
			}

			EscapeKeyExecutionLast();
		}

		/// <summary>
		/// On Title, UserRegist and Download the key does nothing and is re-enabled. On any scene
		/// other than Menu, buttons are disabled and Menu is loaded.
		/// </summary>
		void EscapeKeyExecutionLast() {
			string name = SceneManager.GetActiveScene().name;
			if (name == SceneChanger.Scene.Title.ToString()) {
				isEscapeKeyEnable = true;
				return;
			}
			if (name == SceneChanger.Scene.UserRegist.ToString()) {
				isEscapeKeyEnable = true;
				return;
			}
			if (name == SceneChanger.Scene.Download.ToString()) {
				isEscapeKeyEnable = true;
				return;
			}

			if (SceneManager.GetActiveScene().name == SceneChanger.Scene.Menu.ToString()) {
				// 次の画面へが不可、android標準のアプリリストボタンで対応
			} else {
				this.Publish("Button.SetEnabled", false);
				SceneLoader.LoadLevel(SceneChanger.Scene.Menu.ToString());
			}
		}



		void SetSubscribeForAndroid() {
			this.Subscribe(GalmeNo.Topic.Modal.Close, () => {
				isEscapeKeyEnable = true;
			});

			this.Subscribe<bool>(GalmeNo.Topic.Modal.OnClickEscapeKey, flag => {
				isEscapeKeyEnable = flag;
			});
		}

	}
}
