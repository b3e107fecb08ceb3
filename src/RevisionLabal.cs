/*
 * Shows Revision.version on the label, or deletes the object when it is empty.
 */
using UnityEngine;

public class RevisionLabal : MonoBehaviour {

	private void Start() {
		if(string.IsNullOrEmpty(Revision.version)) {
			Destroy(this.gameObject);
			return;
		}
		this.GetComponent<UILabel> ().text = Revision.version;
	}
}
