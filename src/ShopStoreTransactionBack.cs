/*
 * Alternates two images once per second while enabled. Refresh hides both, resets the flag and
 * restarts the ChangeImage coroutine, which shows image1 first and then swaps each second.
 */
using UnityEngine;
using System.Collections;

public class ShopStoreTransactionBack : MonoBehaviour {

	public GameObject image1;
	public GameObject image2;

	private bool isChangeFlag = true;

	void Start () {
		Refresh();
	}

	void Refresh () {
		isChangeFlag = true;
		image1.SetActive(false);
		image2.SetActive(false);

		// Stopping by name first keeps Start and OnEnable, which both call Refresh, from running
		// two loops at once.
		StopCoroutine("ChangeImage");
		StartCoroutine("ChangeImage");
	}

	private IEnumerator ChangeImage() {
		while(true) {
			image1.SetActive(isChangeFlag);
			image2.SetActive(!isChangeFlag);

			yield return new WaitForSeconds(1f);
			isChangeFlag = !isChangeFlag;
		}
	}

	void OnEnable() {
		Refresh();
	}

	void OnDisable() {
		StopCoroutine("ChangeImage");
	}
}
