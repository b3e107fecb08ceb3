using UnityEngine;

/// <summary>
/// Automatic player input, used when GameData.isAutoPlay is set.
/// </summary>
public class TouchAI_DEFAULT: ITouch {

	private RaycastHit2D[] hits = new RaycastHit2D[4];
	private int hitsCount;
	private readonly int METEO_LAYER = LayerMask.GetMask("Meteo");
	private readonly int ENEMY_LAYER = LayerMask.GetMask("Enemy");
	private readonly int GROUND_LAYER = LayerMask.GetMask("Ground");
	private readonly int CLOUD_LAYER = LayerMask.GetMask("PlayerCloud");
	private readonly Vector2 BOX = new Vector2(1.4f, 3.2f);
	private readonly int WAIT = 3;
	private readonly float PARAM1 = 0.21f;
	private readonly float PARAM2 = 0.32f;

	private float playerZ;
	private int waitFrame;

	/// <summary>
	/// Taps (true for one frame, then at least WAIT frames released) when an enemy or meteo lies
	/// within PARAM1 seconds of run ahead, or when no ground or cloud lies under the point PARAM2
	/// seconds ahead while grounded.
	/// </summary>
	bool ITouch.IsTouch(out Vector2 position) {
		position = Vector2.zero;
		PlayerController player = RunCommon.player;
		if (player == null || waitFrame-- > 0) {
			return false;
		}
		Vector2 origin = player.transform.position;
		playerZ = player.transform.position.z;
		float speed = Mathf.Max(player.velocityX, 0f);
		bool tap = IsHitBox(origin, Vector2.right, speed * PARAM1, METEO_LAYER | ENEMY_LAYER)
			|| (player.isGrounded && !IsHitBox(origin + Vector2.right * (speed * PARAM2), Vector2.down, BOX.y, GROUND_LAYER | CLOUD_LAYER));
		if (tap) {
			waitFrame = WAIT;
		}
		return tap;
	}

	/// <summary>
	/// Box-casts a 1.4 by 3.2 box into the shared four-slot buffer at depth playerZ only. Hits past
	/// the fourth are dropped.
	/// </summary>
	private bool IsHitBox(Vector2 origin, Vector2 direction, float distance, int layer) {
		hitsCount = Physics2D.BoxCastNonAlloc(origin, BOX, 0f, direction, hits, distance, layer, playerZ, playerZ);
		return hitsCount > 0;
	}
}
