// Stand-in for the IFX_Bloom camera image effect: keeps its strength (intensity); nothing is drawn.
using UnityEngine;

public class IFX_Bloom : MonoBehaviour
{
	public float intensity;
}
