/*
 * Modal base with the same self-destroy handling as ModalBase. It also publishes
 * OnClickEscapeKey(false) as it wakes, which turns off ModalController's Android escape-key
 * handling. ModalController finds no ModalBase on it, so it treats it as not closable by escape.
 */
using UnityEngine;
using Kuchen;

namespace Modal {
	public abstract class ModalBaseInvalidEscapeKey : MonoBehaviour {
		public bool isOpenAnimation = false;

		void Awake() {
			this.Subscribe(GalmeNo.Topic.Modal.Close, () => {
				Destroy(gameObject);
			});

			this.Subscribe<string>(GalmeNo.Topic.Modal.CloseByName, name => {
				if (name == gameObject.name) {
					Destroy(gameObject);
				}
			});
			SetAnima();
			OnAwake();
		}

		void SetAnima() {
			// エスケープキーを無効にする
			this.Publish(GalmeNo.Topic.Modal.OnClickEscapeKey, false);
		}

		protected virtual void OnAwake() {

		}
	}
}
