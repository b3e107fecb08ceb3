/*
 * Shows the player's distance as a sprite number. LateUpdate retries InnerAwake until the display
 * child and the player are found. After that it divides the player's x by 3.34 and floors the
 * result: x = 100 gives 29.94, shown as 29. Negative distances show 0. Once the player is dead,
 * mileage and the display keep their last values.
 */
using UnityEngine;

public class MileageController : MonoBehaviour {

    public float mileage { get; private set; }

    private PlayerController player;
    private SpriteNumber spriteNumber;
    private bool innerAwaked = false;

    void LateUpdate () {
        if(innerAwaked == false) {
            InnerAwake();
            return;
        }

        if(player.IsDead())
            return;

        mileage = player.transform.position.x / 3.34f;
        if(mileage > 0f) {
            spriteNumber.number = Mathf.FloorToInt(mileage);
        } else {
            spriteNumber.number = 0;
        }
    }

    void InnerAwake() {
        spriteNumber = transform.Find("MilleagePoint").GetComponent<SpriteNumber>();
        if(spriteNumber == null)
            return;

        player = RefCache.Get<PlayerController>( "PlayerController" ) ;
        if(player == null)
            return;

        // 初期化
        spriteNumber.number = Mathf.FloorToInt(mileage);

        innerAwaked = true;
    }
	
}
