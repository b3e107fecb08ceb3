// Stand-in for the IFX_VignettingAndChromaticAberration camera image effect: keeps its settings;
// nothing is drawn.
using UnityEngine;

public class IFX_VignettingAndChromaticAberration : MonoBehaviour
{
	public float intensity;
	public float blur;
	public float blurDistance;
	public float chromaticAberration;
}
