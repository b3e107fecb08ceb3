using System;
using UnityEngine;
using UnityEngine.UI;

namespace ELSARIA
{
	/// <summary>
	/// uGUI の Graphic のアルファを from から to へ変える. Starts on enable; onFinished runs once at the
	/// end.
	/// </summary>
	[RequireComponent(typeof(Graphic))]
	public class UWTweenAlpha : MonoBehaviour
	{
		public float from = 0f;
		public float to = 1f;
		public float delay = 0f;
		public float duration = 1f;
		public Action onFinished;

		Graphic graphic;
		float elapsedTime;

		void Awake ()
		{
			graphic = GetComponent<Graphic> ();
		}

		void OnEnable ()
		{
			if (graphic == null) {
				graphic = GetComponent<Graphic> ();
			}

			elapsedTime = 0;
			SetAlpha (from);
		}

		void Update ()
		{
			elapsedTime += Time.deltaTime;
			float t = elapsedTime - delay;
			if (t < 0) {
				return;
			}

			if (t < duration) {
				SetAlpha (Mathf.Lerp (from, to, t / duration));
				return;
			}

			SetAlpha (to);
			// Stops after the last value, so onFinished runs once per enable.
			enabled = false;
			if (onFinished != null) {
				onFinished ();
			}
		}

		void SetAlpha (float alpha)
		{
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}
