/*
 * Shows the modal backdrop when a modal opens and hides it when closing ends. While an error modal
 * is open, the CloseEnd handler is removed so that ordinary modals closing cannot hide the
 * backdrop. When the error modal finishes, the handler is added back and the backdrop is hidden.
 */
using UnityEngine;
using GalmeNo.Topic;
using Kuchen;

namespace Modal {
	public class ModalBackground : MonoBehaviour {
		[SerializeField]
		private GameObject background;

		void Awake() {
			this.Subscribe<string>(GalmeNo.Topic.Modal.Open, modalName => {
				background.SetActive(true);
			});

			this.Subscribe(GalmeNo.Topic.Modal.CloseEnd, () => {
				background.SetActive(false);
			});
			this.Subscribe<string>("Error.ModalOpen", modalName => {
				this.Unsubscribe(GalmeNo.Topic.Modal.CloseEnd);

				background.SetActive(true);
			});

			// Subscribing again here restores the behaviour that Error.ModalOpen removed.
			this.Subscribe("Modal.ErrorCloseEnd", () => {
				this.Subscribe(GalmeNo.Topic.Modal.CloseEnd, () => {
					background.SetActive(false);
				});
				background.SetActive(false);
			});
		}
	}
}
