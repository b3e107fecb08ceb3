using UnityEngine;

/// <summary>
/// 生存時間制御クラス
/// </summary>
public class LifeController : MonoBehaviour {
	public bool isDestroy = false;
	public float life = 1.0f;	///< 生存時間
	private float deadTime;		///< 死亡時間 (Time.timeの値が格納される)

	/// <summary>
	/// アクティブ時開始処理
	/// </summary>
	private void OnEnable() {
		// The deadline is measured from each enable, so pooled objects get a full lifetime again.
		this.deadTime = Time.time + this.life;
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>
	/// 非アクティブ時
	/// </summary>
	private void OnDisable() {
		UpdateProxy.Remove(this.UpdateImpl);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateImpl() {
		if (Time.time < this.deadTime) {
			return;
		}
		// isDestroy chooses between destroying the object and deactivating it for pooling.
		if (isDestroy == true){
			GameObject.Destroy(gameObject);

		} else {
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 死亡までの時間を指定する
	/// </summary>
	/// <param name="time">残り時間</param>
	public void SetRemainingLife(float time) {
		// Overrides the lifetime from now on; the next OnEnable resets it to life.
		this.deadTime = Time.time + time;
	}
}
