// Stand-in for UiEffect.GradientColor (a uGUI mesh effect shading a graphic from colorTop at the
// top to colorBottom at the bottom): keeps the two colours.
using UnityEngine;

namespace UiEffect
{
	public class GradientColor : MonoBehaviour
	{
		public Color colorTop = Color.white;
		public Color colorBottom = Color.black;
	}
}
