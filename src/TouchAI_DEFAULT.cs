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
	/// Box-casts a 1.4 by 3.2 box into the shared four-slot buffer at depth playerZ only. Hits past
	/// the fourth are dropped.
	/// </summary>
	private bool IsHitBox(Vector2 origin, Vector2 direction, float distance, int layer) {
		hitsCount = Physics2D.BoxCastNonAlloc(origin, BOX, 0f, direction, hits, distance, layer, playerZ, playerZ);
		return hitsCount > 0;
	}
}
