/*
 * Each frame, copies a target's position plus relativePosition onto this object, axis by axis. Any
 * axis whose fixed flag is set keeps its current value. The target is looked up once by tag in
 * Start and can be replaced with ChangeTarget; with no target, Update does nothing.
 */
using UnityEngine;

/// <summary>
/// オブジェクト追従クラス
/// </summary>
public class ObjectFollower : MonoBehaviour {
	/// <summary>
	/// Start
	/// </summary>
	private void Start() {
		GameObject targetObject = GameObject.FindWithTag(this.targetTagName);
		if (targetObject != null) {
			this.target = targetObject.transform;
		}
	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update() {
		if (this.target == null) {
			return;
		}
		Vector3 currentPosition = this.transform.position;
		Vector3 targetPosition = this.target.position;
		if (!this.fixedX) {
			currentPosition.x = targetPosition.x + this.relativePosition.x;
		}
		if (!this.fixedY) {
			currentPosition.y = targetPosition.y + this.relativePosition.y;
		}
		if (!this.fixedZ) {
			currentPosition.z = targetPosition.z + this.relativePosition.z;
		}
		this.transform.position = currentPosition;
	}

	/// <summary>
	/// 対象変更
	/// </summary>
	/// <param name="targetObject">対象オブジェクト</param>
	public void ChangeTarget(GameObject targetObject) {
		// A null argument keeps the current target rather than clearing it.
		if (targetObject != null) {
			this.target = targetObject.transform;
		}
	}

	public bool fixedX;										///< X軸を固定にするかどうか
	public bool fixedY;										///< Y軸を固定にするかどうか
	public bool fixedZ;										///< Z軸を固定にするかどうか
	private Transform target;								///< 追従対象
	public string targetTagName = string.Empty;				///< 追従対象のタグ名
	public Vector3 relativePosition = Vector3.zero;			///< 追従対象の相対位置
}
