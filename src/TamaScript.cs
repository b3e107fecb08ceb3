/*
 * A ball whose sprite depends on the rank given to startPlay. happyCheck slows the ball by a
 * per-rank speed and passes speed and rank to the parent GaraponScript; speedUp restores normal
 * speed.
 */
using UnityEngine;

public class TamaScript : MonoBehaviour {
	public float[] downSpeed;

	private float rankNow;
	
	private UISprite thisSp;
	private Animator thisAni;
	private GaraponScript parentSc;

	void Start () {
		thisSp = this.gameObject.GetComponent<UISprite>();
		thisAni = this.gameObject.GetComponent<Animator>();
		thisAni.speed=0;

		GameObject parentObj = this.gameObject.transform.parent.gameObject;
		parentSc = parentObj.GetComponent<GaraponScript>();	
	}
	
	void Update () {
	}
	
	public void startPlay(float rank){
		rankNow = rank;
		thisSp.spriteName = string.Format("garapon_ball{0}",rankNow);
		thisAni.speed=1;	
	}
	
	public void stopPlay(){
		thisAni.speed=0;	
	}

	public void happyCheck(){
		// downSpeed is indexed by rank minus 1, so rank 1 reads element 0. The array needs an
		// entry for each rank that can appear.
		speedDown(downSpeed[(int)rankNow -1]);
	}
		
	private void speedDown(float sp){
		thisAni.speed=sp;	
		parentSc.speedDown(sp,rankNow);
	}
	
	public void speedUp(){
		thisAni.speed=1;
		parentSc.speedUp(rankNow);
	}
}
