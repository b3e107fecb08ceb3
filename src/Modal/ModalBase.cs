/*
 * Base for modal prefabs. Each instance destroys itself when Close is published, or when
 * CloseByName carries its GameObject name. Subclasses do their own setup in OnAwake. Helpers
 * disable every child button, or one button, for a number of seconds, three by default, and then a
 * coroutine turns it back on.
 */
using UnityEngine;
using System.Collections;
using GalmeNo.Topic;
using UnityEngine.UI;

using Kuchen;

namespace Modal {
	public abstract class ModalBase : MonoBehaviour {
		public bool isOpenAnimation = false;
		public bool isEscapeKeyClose { get; protected set; }

		void Awake() {
			this.Subscribe(GalmeNo.Topic.Modal.Close, () => {
				Destroy(gameObject);
			});

			this.Subscribe<string>(GalmeNo.Topic.Modal.CloseByName, name => {
				if (name == gameObject.name) {
					Destroy(gameObject);
				}
			});
			// This is set before OnAwake so that a subclass can switch it to false, and
			// ModalController reads it after creating the instance.
			isEscapeKeyClose = true;
			OnAwake();
		}

		protected virtual void OnAwake() {

		}

		protected void ButtonMuteFixedSecondsAll() {
			ButtonMuteFixedSecondsAll(3f);
		}

		protected void ButtonMuteFixedSecondsAll(float muteSeconds) {
			Button[] buttons = GetComponentsInChildren<Button>();
			foreach (var button in buttons) {
				ButtonMuteFixedSeconds(button, muteSeconds);
			}
		}

		protected void ButtonMuteFixedSeconds(Button button) {
			ButtonMuteFixedSeconds(button, 3f);
		}

		protected void ButtonMuteFixedSeconds(Button button, float muteSeconds) {
			// This disables the Button component itself. If the modal is destroyed before the wait
			// ends, the coroutine stops with it.
			button.enabled = false;
			StartCoroutine(ButtonMuteChecker(button, muteSeconds));
		}

		IEnumerator ButtonMuteChecker(Button button, float muteSeconds) {
			yield return new WaitForSeconds(muteSeconds);
			button.enabled = true;
		}
	}
}
