/*
 * Shows the player's rank as a sprite that pops up to the magnification scale whenever
 * scene.playerRank changes. It then shrinks back to 1 by speed each frame. Nothing happens until
 * initialize finds the BattleSceneController through RefCache.
 */
using UnityEngine;

public class BattleRankController : MonoBehaviour {

	private int			displayRank;
	private BattleSceneController	scene;
	private bool		initialized = false;

	public  Sprite[]	rankSprites;
	public Vector3		magnification = new Vector3(1.3f, 1.3f, 0f);
	public float 		speed = 0.03f;
	public bool			debugflg = false;

	void Update ()
	{
		if(!initialized){
			initialize();
			return;
		}

		if (displayRank != scene.playerRank) {
			// A rank past the last sprite clamps to it. Because displayRank starts at 0, a rank
			// that is 0 from the start never assigns a sprite.
			displayRank = scene.playerRank > rankSprites.Length-1 ?
			              rankSprites.Length-1 : scene.playerRank;
				GetComponent<SpriteRenderer> ().sprite = rankSprites [displayRank];
				transform.localScale = magnification;
		}
		// Setting debugflg replays the pop once.
		if (debugflg) {
			transform.localScale = magnification;
			debugflg = false;
		}

		// Each axis drops by speed and snaps to 1.0 when another step would go below it; from 1.3
		// at speed 0.03 this takes 10 frames. Z is set to the x value.
		if (transform.localScale.x > 1.0f || transform.localScale.y > 1.0f) {
			if (transform.localScale.x - speed >= 1.0f) {
				transform.localScale = new Vector3(transform.localScale.x - speed, transform.localScale.y, transform.localScale.x);
			} else {
				transform.localScale = new Vector3(1.0f, transform.localScale.y, transform.localScale.x);
			}
			if (transform.localScale.y - speed >= 1.0f) {
				transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y - speed, transform.localScale.x);
			} else {
				transform.localScale = new Vector3(transform.localScale.x, 1.0f, transform.localScale.x);
			}
		}
	
	}

	private void initialize(){

		scene = RefCache.Get<BattleSceneController>("BattleSceneController");
		if (!scene){ return; }

		initialized = true;
	}

}
