/*
 * Concrete modal with no extra behaviour beyond ModalBase's close handling.
 */
using UnityEngine;
using GalmeNo.Topic;
using Kuchen;

namespace Modal {
	public class ModalDefault : ModalBase {
	}
} 
