/*
 * Holds the recommend record that a recommendation slot's click handler reads.
 */
using UnityEngine;

public class GalaxyRecommendData : MonoBehaviour
{
	public GalaxyRecommend recommend;
}
