/*
 * Keeps its animator frozen until startPlay. endAnimation then calls the parent GaraponScript's
 * StartGarapon, which starts the wheel.
 */
using UnityEngine;

public class GaraponStampScript : MonoBehaviour {
	private Animator thisAni;
	
	void Start () {
		thisAni = this.gameObject.GetComponent<Animator>();
		thisAni.speed=0;
	}
	
	void Update () {
	}
	
	public void startPlay(){
		thisAni.speed=1;
	}
	
	public void endAnimation(){
		GameObject parentObj = this.gameObject.transform.parent.gameObject;
		GaraponScript garapon = (GaraponScript)parentObj.GetComponent<GaraponScript>();
		garapon.StartGarapon();
	}
}
