/*
 * Turns a menu backdrop object on when a modal opens and off when closing ends.
 */
using UnityEngine;
using GalmeNo.Topic;
using Kuchen;

namespace Modal {
	public class ModalBackgroundMenu : MonoBehaviour {
		public GameObject backgroundNGUI;

		void Awake() {
			this.Subscribe(GalmeNo.Topic.Modal.Open, () => {
				backgroundNGUI.SetActive(true);
			});
			this.Subscribe(GalmeNo.Topic.Modal.CloseEnd, () => {
				backgroundNGUI.SetActive(false);
			});
		}
	}
}
