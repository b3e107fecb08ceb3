/*
 * A defeatable enemy that dies on player contact, reacts with a tackle, stomp or headbutt
 * depending on how the player hits, and revives after a wait. Update first resolves the scene and
 * animator and applies drop settings once, then resets per-enable state, then counts toward
 * revival while the enemy is dead. OnTriggerEnter2D limits hits by player slot and by a short
 * window after death, applies the reaction, and gives fire points and a drop only to the local
 * player. It then plays the death animation and hides the sprite. DropItem makes a percent roll,
 * then a weighted pick from dropRatio, whose entries line up with dropItems.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleEnemyController : MonoBehaviour {
	public enum ReflectType {
		Normal,
		Upper,
		Lower
	}

	public ReflectType reflect;
	[Range(0, 100)]
	public float dropRate;
	public GameObject[] dropItems;
	/// <summary>
	/// Weights parallel to dropItems; entries 0 to 3 may be overwritten by the Lv1 to Lv4 weights
	/// from run settings.
	/// </summary>
	public int[] dropRatio;

	public GameObject stampEffectPrefabs;
	public GameObject burstEffectPrefabs;
	public GameObject tackleEffectPrefabs;

	public Vector3 stampEffectPosition;
	public Vector3 burstEffectPosition;
	public Vector3 tackleEffectPosition;

	private Animator anime;

	public int addScore = 1;
	public int addFirePoint = 1;
	public float hoppingForce = 25.5f;
	public Vector2 dropItemVelocity = new Vector2(10.0f, 8.0f);
	public string defaultAnimeName = string.Empty;
	public string deadAnimeName = string.Empty;

	private bool innerAwaked = false;
	private bool initialized = false;

	private BattleSetting.Enemy enemyType;
	private BattleSceneController scene = null;
	/// <summary>
	/// Seconds before revival; replaced by enemyRevivalTime from BattleParameter when that value is
	/// positive.
	/// </summary>
	private float waitingRevivalTime = 8.0f;
	private float timer = 0.0f;
	public bool dead = false;
	/// <summary>
	/// Grows only while dead; once it passes overTime (0.2 s), further hits are ignored until
	/// revival.
	/// </summary>
	public float hitTimer = 0.0f;
	private float overTime = 0.2f;

	/// <summary>
	/// Slots of players already counted in the current life, so one player cannot register twice
	/// before the enemy revives.
	/// </summary>
	private List<int> hittedSlot = new List<int> ();

	void OnEnable () {
		this.initialized = false;

		base.gameObject.SetActive (true);
		base.GetComponent<Renderer> ().enabled = true;
	}

	void OnDisable () {
		// If the component stops while the object's own active flag is still set, for example when
		// a parent is deactivated, this clears the flag so the object stays off until it is
		// explicitly reactivated.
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
				// Revival restores the renderer, the collider and the idle animation; clearing
				// hittedSlot lets every player hit again.
				if (this.timer > waitingRevivalTime) {
					this.dead = false;
					this.hitTimer = 0.0f;
					this.hittedSlot.Clear ();

					base.gameObject.GetComponent<Renderer> ().enabled = true;
					base.GetComponent<BoxCollider2D> ().enabled = true;
					this.anime.Play (defaultAnimeName);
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

		var player = other.GetComponent<BattlePlayerController> ();

		// The slot is recorded before the damage checks and removed again if the player ends up
		// dead, so a fatal contact never uses up the slot.
		if (this.hittedSlot.Contains (player.slot)) {
			return;
		}

		this.hittedSlot.Add (player.slot);

		if (player.IsDead ()) {
			this.hittedSlot.Remove (player.slot);
			return;
		}

		if (!player.isDashMode) {
			// タックルで倒す
			if (player.isGrounded && (Mathf.Abs(player.GetComponent<Rigidbody2D>().velocity.y) < 0.3f)) {
				player.Damage();
				if (player.IsDead()) {
					this.hittedSlot.Remove (player.slot);
					return;
				}

				if (this.tackleEffectPrefabs) {
					var pool = PoolContainer.GetPool (this.tackleEffectPrefabs);
					var instance = pool.AllocateInstance ();
					instance.transform.position = new Vector3 (base.transform.position.x + this.tackleEffectPosition.x,
															   base.transform.position.y + this.tackleEffectPosition.y,
															   base.transform.position.z + this.tackleEffectPosition.z);
				}

				if (player.isMyPlayer && this.scene.gameModeType == BattleSetting.GameMode.Practice) {
					AudioPlayer.PlaySE ("Tackle");
				}
			} else {
				// 反射タイプ
				bool isReflect = !player.isGrounded;
				bool isUpper = false;

				if (this.GetEnemyType () == BattleSetting.Enemy.FlyingEnemy) {
					if (this.reflect == ReflectType.Normal) {
						// Normal bounces the player only while falling, Upper always bounces, and
						// Lower always headbutts.
						isReflect = player.isFalling; // 自由落下中なら反射
					}

					if (this.reflect == ReflectType.Upper) {
						isReflect = true;
					}

					if (this.reflect == ReflectType.Lower) {
						isReflect = false;
					}

					isUpper = !isReflect;

				} else if (this.GetEnemyType () != BattleSetting.Enemy.TallEnemy && this.GetEnemyType () != BattleSetting.Enemy.NormalEnemy) {
					player.Damage ();
					if (player.IsDead ()) {
						this.hittedSlot.Remove (player.slot);
						return;
					}
				}

				// 頭突き
				if (isUpper) {
					if (player.isMyPlayer && this.scene.gameModeType == BattleSetting.GameMode.Practice) {
						AudioPlayer.PlaySE ("HeadButt");
					}
					var velocity = other.gameObject.GetComponent<Rigidbody2D> ().velocity;
					// The headbutt sends the player down at 8 units per second and keeps the
					// horizontal speed.
					velocity.y = -8.0f;
					other.gameObject.GetComponent<Rigidbody2D> ().velocity = velocity;
				} else if (isReflect) {
					// 踏みつけ
					player.Hop (this.hoppingForce);
					if (this.stampEffectPrefabs) {
						var pool = PoolContainer.GetPool (this.stampEffectPrefabs);
						var instance = pool.AllocateInstance ();
						instance.transform.position = new Vector3 (base.transform.position.x + this.stampEffectPosition.x,
																   base.transform.position.y + this.stampEffectPosition.y,
																   base.transform.position.z + this.stampEffectPosition.z);
					}
				}
			}
		} else {
			if (player.isMyPlayer && this.scene.gameModeType == BattleSetting.GameMode.Practice) {
				AudioPlayer.PlaySE ("Tackle");
			}
		}

		// Fire points, the object count and drops go only to the local player; the death below
		// happens whichever player touched the enemy.
		if (player.isMyPlayer) {
			this.scene.AddFirePoint (this.addFirePoint);
			this.scene.CountUpObject (this.ToString () + "(Enemy)");
			this.DropItem ();
		}

		this.anime.Play (this.deadAnimeName);

		if (this.burstEffectPrefabs) {
			var pool = PoolContainer.GetPool (this.burstEffectPrefabs);
			var instance = pool.AllocateInstance ();
			instance.transform.position = new Vector3 (base.transform.position.x + this.burstEffectPosition.x,
													   base.transform.position.y + this.burstEffectPosition.y,
													   base.transform.position.z + this.burstEffectPosition.z);
		}
		// Only the renderer is hidden and the collider stays on. Further contacts count only
		// within the first 0.2 s and only from slots not yet listed.
		base.gameObject.GetComponent<Renderer> ().enabled = false;
		this.dead = true;
		this.timer = 0.0f;
	}

	private void InnerAwake () {
		// Retried each frame until both the scene and the animator are found; drop settings are
		// applied only on success, so they are applied once.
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

		// The order matters: the run-setting rate replaces the inspector value before the skill
		// bonus is added to it.
		this.enemyType = this.GetEnemyType ();
		this.ApplyDropRateFromRunSettings ();
		this.ApplyDropRatioFromRunSettings ();
		this.ApplyDropRateFromSkillEffect ();

		this.innerAwaked = true;
	}

	private void Initialize () {
		this.dead = false;
		this.hitTimer = 0.0f;
		this.hittedSlot.Clear ();

		this.anime = base.GetComponent<Animator> ();
		this.anime.Play (this.defaultAnimeName);
		base.GetComponent<BoxCollider2D> ().enabled = true;
		base.GetComponent<SpriteRenderer> ().color = Color.white;

		this.initialized = true;
	}

	private void DropItem () {
		// The rate is compared in hundredths of a percent: 12.5 gives a dropPoint of 1250, and a
		// roll from 0 to 9999 below that is a 12.5% chance.
		var dropPoint = Mathf.FloorToInt (this.dropRate * 100.0f);
		var lottery = Random.Range (0, 100 * 100);
		if (lottery >= dropPoint) {
			return;
		}

		// Weighted pick: weights {5, 3, 2} sum to 10. A roll of 7 passes index 0 (7 ≥ 5), leaving
		// 2, which lands on index 1 (2 < 3). If the weights sum to zero, the roll is 0 and no
		// index is chosen.
		int ratioSum = this.dropRatio.Sum ();
		int point = Random.Range (0, ratioSum);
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
		// Classifies the enemy by substrings of its ToString text. The first match in this order
		// wins, so a name containing both Black and Flying counts as BlackCloud; a name with no
		// match also yields BlackCloud.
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
			this.dropRate = runSettings.dropRate [this.enemyType];
		}
	}

	private void ApplyDropRatioFromRunSettings () {
		var runSettings = BattleParameter.instance;

		if (!runSettings.itemWeight.ContainsKey (this.enemyType)) {
			return;
		}
		var weights = runSettings.itemWeight [this.enemyType];

		// Requires dropRatio to have at least four entries whenever these keys are present.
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
	}

	private void ApplyDropRateFromSkillEffect () {
		var runSettings = BattleParameter.instance;

		// Only one bonus applies, and RateUp_DropSweets takes precedence over Incidence_Chocobi.
		if (runSettings.skillEffect.ContainsKey (EffectBase.Type.RateUp_DropSweets)) {
			this.dropRate += runSettings.skillEffect [EffectBase.Type.RateUp_DropSweets];
		} else if (runSettings.skillEffect.ContainsKey (EffectBase.Type.Incidence_Chocobi)) {
			this.dropRate += runSettings.skillEffect [EffectBase.Type.Incidence_Chocobi];
		} else {
			return;
		}

		// drop_rate > 100 の時は 100 にする
		if (this.dropRate > 100.0f) {
			this.dropRate = 100.0f;
		}
	}
}
