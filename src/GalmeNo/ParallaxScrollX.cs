/*
 * Scrolls the named layers by this object's own x movement plus an offset. Each layer's "_Params"
 * z holds the scroll as a fraction of that layer's interval.
 */
using UnityEngine;

namespace GalmeNo {
	public class ParallaxScrollX : MonoBehaviour {
		[SerializeField]float interval = 37.866665f;
		[SerializeField]float coefficient = 4f;
		[SerializeField]string[] layerNames;

		private Vector4[] parameters;
		private Material[] materials;
		private float[] intervals;
		private float intervalMax;
		private float scrollX;
		private float previousX;
		private int propertyID;
		[SerializeField]float offset;

		void Start () {
			int length = layerNames.Length;
			parameters = new Vector4[length];
			materials = new Material[length];
			intervals = new float[length];
			for (int i = 0; i < length; i++) {
				var t = transform.Find(layerNames[i]);
				parameters[i].x = t.localScale.x;
				parameters[i].y = t.localScale.y;
				parameters[i].z = 0;
				parameters[i].w = 0;
				materials[i] = t.GetComponent<SpriteRenderer>().material;
				// Earlier layers get larger intervals and so scroll slower. With three layers and
				// the defaults, the intervals are about 2423.5, 605.9 and 151.5.
				intervals [i] = interval * Mathf.Pow (coefficient, length - i);
			}
			intervalMax = intervals [0];
			scrollX = 0;
			previousX = transform.position.x;
			propertyID = Shader.PropertyToID("_Params");
		}

		void LateUpdate () {
			float x = transform.position.x;
			// Wrapping at the largest interval keeps every layer continuous. When coefficient is a
			// whole number, that interval is a whole multiple of each smaller one.
			scrollX = Mathf.Repeat (scrollX + (x - previousX), intervalMax);
			previousX = x;

			float scroll = offset + scrollX;

			for (int i = 0; i < materials.Length; i++) {
				parameters [i].z = Mathf.Repeat (scroll / intervals [i], 1);
				materials [i].SetVector (propertyID, parameters [i]);
			}
		}

		public void SetOffsetX(float x) {
			// The offset is wrapped the same way, and it only takes effect from the next
			// LateUpdate.
			offset = Mathf.Repeat (x, intervalMax);
		}
	}
}
