using System;
using UnityEngine;

/// <summary>
/// パーティクル制御クラス
/// </summary>
public class ParticleController : MonoBehaviourExtends {
	/// <summary>
	/// Start
	/// </summary>
	private void Start() {
		// Applies inspector values when the controller is set up directly; pooled use sets these
		// through the setters instead.
		this.SetRotateZ(this.rotate);
		this.SetVelocity(this.velocityX, this.angle);
	}

	/// <summary>
	/// 更新処理の開始
	/// </summary>
	private void OnEnable() {
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>
	/// 更新処理の終了
	/// </summary>
	private void OnDisable() {
		UpdateProxy.Remove(this.UpdateImpl);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateImpl() {
		// Age is checked before it is advanced, so the final frame draws at t of 1 or less.
		if (this.life < this.age) {
			this.gameObject.SetActive(false);
			return;
		}
		float t = this.age / this.life;
		// With InExpo easing the color barely changes early and then drops quickly toward endColor
		// near the end.
		this.spriteRenderer.color = Easing.Apply(this.beginColor, this.endColor, t, Easing.Type.InExpo);
		this.transform.position = Vector3.Lerp(this.startPosition, this.goalPosition, t);
		this.age += Time.deltaTime;
	}

	/// <summary>
	/// スプライトの設定
	/// </summary>
	/// <param name="sprite">スプライト</param>
	public void SetSprite(Sprite sprite) {
		this.spriteRenderer.sprite = sprite;
	}

	/// <summary>
	/// 位置の設定
	/// </summary>
	/// <param name="basePosition">基点位置</param>
	/// <param name="relativeX">相対X座標</param>
	/// <param name="relativeY">相対Y座標</param>
	public void SetPosition(Vector3 basePosition, float relativeX, float relativeY) {
		Vector3 position = basePosition;
		position.x += relativeX;
		position.y += relativeY;
		this.transform.position = position;
	}

	/// <summary>
	/// スケールの設定
	/// </summary>
	/// <param name="scaleSize">スケールサイズ</param>
	public void SetScale(float scaleSize) {
		Vector3 scale = this.transform.localScale;
		scale.x = scaleSize;
		scale.y = scaleSize;
		this.transform.localScale = scale;
	}

	/// <summary>
	/// 角度の設定
	/// </summary>
	/// <param name="z">Z値</param>
	public void SetRotateZ(float z) {
		this.rotate = z;
		// Rotate adds to the current rotation, so repeated reuse from the pool accumulates turns.
		this.spriteRenderer.transform.Rotate(0.0f, 0.0f, z);
	}

	/// <summary>
	/// 角速度の設定
	/// </summary>
	/// <param name="v">速度</param>
	/// <param name="z">角度</param>
	public void SetVelocity(float v, float z) {
		this.velocityX = v;
		this.angle = z;
		Vector3 direction = new Vector3(v, 0.0f, 0.0f);	//v * cos0 = v
		direction = Quaternion.Euler(0.0f, 0.0f, z) * direction;
		// Uses the current position as the start, so SetPosition must be called before this. The
		// goal is start plus velocity times life, for example speed 8 at 0 degrees over 0.5
		// seconds gives 4 units along x.
		this.startPosition = this.transform.position;
		this.goalPosition.Set(this.startPosition.x + direction.x * this.life, this.startPosition.y + direction.y * this.life, this.startPosition.z);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize() {
		this.age = 0;
		this.spriteRenderer.color = this.beginColor;
		this.gameObject.SetActive(true);
	}

	private SpriteRenderer spriteRenderer__;	///< スプライトレンダラ
	private float age;							///< 経過時間
	public float rotate;						///< 角度(Z)
	public float angle;							///< 初速度の角度
	public float life = 0.5f;					///< パーティクル寿命
	public float velocityX = -16.0f;			///< 速度(X)
	public Color beginColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);	///< 開始色
	public Color endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);		///< 終了色
	private Vector3 startPosition = Vector3.zero;					///< 開始位置
	private Vector3 goalPosition = Vector3.zero;					///< 終了位置

	/// <summary>
	/// SpriteRenderer
	/// </summary>
	private SpriteRenderer spriteRenderer {
		get {
			// Lazy lookup, so the setters work even when called before Start.
			if (this.spriteRenderer__ == null) {
				this.spriteRenderer__ = this.GetComponent<SpriteRenderer>();
			}
			return this.spriteRenderer__;
		}
	}
}
