/*
 * Attaches a name tag to a target and sizes it around the name. Initialize parents it 3.8 units
 * above the target at 1/30 scale. It then widens the text to its preferred width, the root 32
 * units wider, and the background 8 wider still. A preferred width of 100 gives a root of 132 and
 * a background of 140.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalmeNo {
	[RequireComponent(typeof(RectTransform))]
	public class MarathonTag : MonoBehaviour {

		private Vector3 offset = new Vector3(0f, 3.8f, 0f);
		private Vector3 scale = new Vector3(1f / 30f, 1f / 30f, 1f);

		public void Initialize(Transform target, string userName) {
			transform.SetParent(target);
			transform.localPosition = offset;
			transform.localScale = scale;

			var namePlate = transform.Find("NamePlate").GetComponent<Text>();
			namePlate.text = userName;

			var nameSize = namePlate.rectTransform.sizeDelta;
			nameSize.x = namePlate.preferredWidth;
			namePlate.rectTransform.sizeDelta = nameSize;

			var baseSize = GetComponent<RectTransform>().sizeDelta;
			nameSize.x = nameSize.x + 32f;
			nameSize.y = baseSize.y;
			GetComponent<RectTransform>().sizeDelta = nameSize;

			var bg = transform.Find("Background").GetComponent<RectTransform>();
			nameSize.x = nameSize.x + 8f;
			nameSize.y = bg.sizeDelta.y;
			bg.sizeDelta = nameSize;
		}
	}
}
