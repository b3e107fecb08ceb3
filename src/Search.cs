using UnityEngine;

/// <summary>
/// Empty behaviour; attaching it to an object adds no per-frame work.
/// </summary>
public class Search : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
