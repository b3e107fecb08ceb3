/*
 * Loads the Title scene in its first frame, passing false to SceneLoader.
 */
using UnityEngine;

public class DummyLoader : MonoBehaviour
{
	private void Start ()
	{
		SceneLoader.LoadLevel("Title", false);
	}
}
