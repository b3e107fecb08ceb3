/*
 * Deletes its whole GameObject on Awake, so the label never appears.
 */
using UnityEngine;

public class RalbenorIDLabel : MonoBehaviour {

	void Awake () {
        Destroy(this.gameObject);
	}
}
