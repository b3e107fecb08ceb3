/*
 * An enemy that damages any non-dashing player on contact and is destroyed by that contact unless
 * the player dies from it; it then revives after a wait. Its life cycle matches
 * BattleEnemyController: InnerAwake runs once, Initialize runs after each enable, and a revival
 * timer runs while dead. A slot list and a short window after death limit hits per life. Unlike
 * BattleEnemyController, it re-enables every collider on revival, rolls drops for every player's
 * hit rather than only the local player's, and divides run-setting drop rates by 100.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleTriggerEnemyController : MonoBehaviour {
	public int addFirePoint;

	[Range(0, 100)]
	public float dropRate;
	public GameObject[] dropItems;
	/// <summary>
	/// Weights parallel to dropItems; run settings may overwrite entries 0 to 6 (Lv1 to Lv4, then
	/// GemLv1 to GemLv3).
	/// </summary>
	public int[] dropRatio;
	public GameObject burstEffectPrefabs;
	public GameObject tackleEffectPrefabs;

	public Vector3 burstEffectPosition;
	public Vector3 tackleEffectPosition;

	private Animator anime;
	/// <summary>
	/// Fetched on first use and reused for every revival.
	/// </summary>
	private Collider2D[] colliders;

	public float hoppingForce = 25.5f;
	public Vector2 dropItemVelocity = new Vector2(10.0f, 8.0f);
	public string defaultAnimeName = string.Empty;
	public string deadAnimeName = string.Empty;

	private bool innerAwaked = false;
	private bool initialized = false;

	private BattleSetting.Enemy enemyType;

	private BattlePlayerController player = null;
	private BattleSceneController scene = null;
	private float waitingRevivalTime = 8.0f;
	private float timer = 0.0f;
	private bool dead = false;
	/// <summary>
	/// Counts only while dead; once it passes overTime (0.2 s), contacts are ignored until revival.
	/// </summary>
	private float hitTimer = 0.0f;
	private float overTime = 0.2f;

	private List<int> hittedSlot = new List<int>();

	void OnEnable () {
		base.GetComponent<Renderer> ().enabled = true;
		this.initialized = false;
	}

	void OnDisable () {
		if (base.gameObject.activeSelf) {
			base.gameObject.SetActive (false);
		}
	}

	void Update () {
		if (!this.innerAwaked) {
			this.InnerAwake ();
		} else {
			if (!this.initialized) {
				this.Initialize ();
			} else if (this.dead) {
				hitTimer += Time.deltaTime;
				this.timer += Time.deltaTime;
				// Revival re-enables every collider, restarts the idle animation and shows the
				// sprite again; clearing the list lets each player hit once more.
				if (this.waitingRevivalTime < this.timer) {
					this.dead = false;
					this.hitTimer = 0.0f;
					this.hittedSlot.Clear ();
					this.colliders = this.colliders != null ? this.colliders : base.GetComponents<Collider2D>();
					foreach (var collider in this.colliders) {
						collider.enabled = true;
					}
					this.anime.Play (this.defaultAnimeName);
					base.GetComponent<Renderer> ().enabled = true;
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (!this.initialized) {
			return;
		}

		if (this.hitTimer > this.overTime) {
			return;
		}

		if (!other.tag.Equals ("Player")) {
			return;
		}

		player = other.GetComponent<BattlePlayerController> ();

		if (this.hittedSlot.Contains (player.slot)) {
			return;
		}
		// The slot is recorded before damage and removed again if the player died, so a fatal
		// contact does not count.
		this.hittedSlot.Add (player.slot);

		// The tackle effect spawns on every counted contact, including one that kills the player.
		if (this.tackleEffectPrefabs) {
			var pool = PoolContainer.GetPool (this.tackleEffectPrefabs);
			var instance = pool.AllocateInstance ();
			instance.transform.position = base.transform.position + this.tackleEffectPosition;
		}

		// Dashing players take no damage but still destroy the enemy.
		if (!player.isDashMode) {
			player.Damage ();
		}

		// When the contact kills the player the enemy survives, with no points, drop or death.
		if (player.IsDead ()) {
			this.hittedSlot.Remove (player.slot);
			return;
		}

		if (player.isMyPlayer) {
			this.scene.CountUpObject (this.ToString () + "(Enemy)");
			this.scene.AddFirePoint (this.addFirePoint);

			if (this.scene.gameModeType == BattleSetting.GameMode.Practice) {
				AudioPlayer.PlaySE ("Tackle");
			}
		}

		// Rolled for any player's hit, not only the local player's.
		this.DropItem ();
		this.anime.Play (this.deadAnimeName);

		if (this.burstEffectPrefabs) {
			var pool = PoolContainer.GetPool (this.burstEffectPrefabs);
			var instance = pool.AllocateInstance ();
			instance.transform.position = base.transform.position + this.burstEffectPosition;
		}
		// Only the renderer is hidden; the colliders stay enabled, and the hit window limits
		// further contacts.
		base.GetComponent<Renderer> ().enabled = false;
		this.dead = true;
		this.timer = 0.0f;
	}

	private void InnerAwake () {
		// Retried each frame until both the scene and the animator are found, so drop settings are
		// applied once.
		this.scene = this.scene ?? RefCache.Get<BattleSceneController> ("BattleSceneController");
		if (!this.scene) {
			return;
		}

		this.anime = this.anime ? this.anime : base.GetComponent<Animator> ();
		if (!this.anime) {
			return;
		}

		var parameter = BattleParameter.instance;
		if (parameter.enemyRevivalTime > 0.0f) {
			this.waitingRevivalTime = parameter.enemyRevivalTime;
		}

		this.enemyType = this.GetEnemyType ();
		this.ApplyDropRateFromRunSettings ();
		this.ApplyDropRatioFromRunSettings ();

		this.innerAwaked = true;
	}

	private void Initialize () {
		this.dead = false;
		this.hitTimer = 0.0f;
		this.hittedSlot.Clear ();

		this.anime.Play (this.defaultAnimeName);
		// Sets the animator speed back to 1 on every enable, so each life starts at normal
		// playback rate.
		this.anime.speed = 1.0f;
		this.colliders = this.colliders != null ? this.colliders : base.GetComponents<Collider2D>();
		foreach (var collider in this.colliders) {
			collider.enabled = true;
		}
		base.GetComponent<SpriteRenderer> ().color = Color.white;

		this.initialized = true;
	}

	private void DropItem () {
		var ratioSum = this.dropRatio.Sum ();
		// The rate is in percent: 0.5 gives a dropPoint of 50 out of 10000 possible rolls, a 0.5%
		// chance.
		var dropPoint = Mathf.FloorToInt (this.dropRate * 100.0f);
		var lottery = Random.Range (0, 100 * 100);
		if (lottery >= dropPoint) {
			return;
		}

		// Weighted walk: weights {6, 0, 4} sum to 10. A roll of 6 skips index 0, skips the zero
		// weight at index 1, and picks index 2.
		var point = Random.Range (0, ratioSum);
		for (int i = 0, length = this.dropRatio.Length; i < length; ++i) {
			if (point < this.dropRatio[i]) {
				var pool = PoolContainer.GetPool (this.dropItems [i]);
				var instance = pool.AllocateInstance ();
				instance.transform.position = base.transform.position;
				instance.GetComponent<Rigidbody2D> ().velocity = this.dropItemVelocity;
				return;
			} else {
				point -= this.dropRatio [i];
			}
		}
	}

	private BattleSetting.Enemy GetEnemyType () {
		// The first matching substring of the ToString text wins; a name with none of them falls
		// back to BlackCloud.
		if (this.ToString ().IndexOf ("Black") != -1) {
			return BattleSetting.Enemy.BlackCloud;
		}

		if (this.ToString ().IndexOf ("Flying") != -1) {
			return BattleSetting.Enemy.FlyingEnemy;
		}

		if (this.ToString ().IndexOf ("Meteo") != -1) {
			return BattleSetting.Enemy.Meteo;
		}

		if (this.ToString ().IndexOf ("Needle") != -1) {
			return BattleSetting.Enemy.Needle;
		}

		if (this.ToString ().IndexOf ("Normal") != -1) {
			return BattleSetting.Enemy.NormalEnemy;
		}

		if (this.ToString ().IndexOf ("Tall") != -1) {
			return BattleSetting.Enemy.TallEnemy;
		}

		if (this.ToString ().IndexOf ("Banana") != -1) {
			return BattleSetting.Enemy.Banana;
		}
		return BattleSetting.Enemy.BlackCloud;
	}

	private void ApplyDropRateFromRunSettings () {
		var runSettings = BattleParameter.instance;

		if (runSettings.dropRate.ContainsKey (this.enemyType)) {
			// The setting is divided by 100 here: a value of 50 becomes 0.5, which DropItem turns
			// into a 0.5% chance.
			this.dropRate = runSettings.dropRate [this.enemyType] / 100.0f;
		}
	}

	private void ApplyDropRatioFromRunSettings () {
		var runSettings = BattleParameter.instance;

		if (!runSettings.itemWeight.ContainsKey (this.enemyType)) {
			return;
		}
		var weights = runSettings.itemWeight [this.enemyType];

		if (weights.ContainsKey (BattleSetting.DropSweets.Lv1)) {
			this.dropRatio [0] = weights [BattleSetting.DropSweets.Lv1];
		}

		if (weights.ContainsKey (BattleSetting.DropSweets.Lv2)) {
			this.dropRatio [1] = weights [BattleSetting.DropSweets.Lv2];
		}

		if (weights.ContainsKey (BattleSetting.DropSweets.Lv3)) {
			this.dropRatio [2] = weights [BattleSetting.DropSweets.Lv3];
		}

		if (weights.ContainsKey (BattleSetting.DropSweets.Lv4)) {
			this.dropRatio [3] = weights [BattleSetting.DropSweets.Lv4];
		}

		// The gem weights require dropRatio to have at least seven entries whenever these keys are
		// present.
		if (weights.ContainsKey (BattleSetting.DropSweets.GemLv1)) {
			this.dropRatio [4] = weights [BattleSetting.DropSweets.GemLv1];
		}

		if (weights.ContainsKey (BattleSetting.DropSweets.GemLv2)) {
			this.dropRatio [5] = weights [BattleSetting.DropSweets.GemLv2];
		}

		if (weights.ContainsKey (BattleSetting.DropSweets.GemLv3)) {
			this.dropRatio [6] = weights [BattleSetting.DropSweets.GemLv3];
		}
	}
}
