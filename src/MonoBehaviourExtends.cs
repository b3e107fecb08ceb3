using UnityEngine;

/// <summary>
/// MonoBehaviour with cached component look-ups for the run objects: rigidbody2D and animator (no
/// longer members of Component), and transform / gameObject read once.
/// </summary>
public class MonoBehaviourExtends : MonoBehaviour
{
	private Transform transform__;
	private GameObject gameObject__;
	private Rigidbody2D rigidbody2D__;
	private Animator animator__;

	public new Transform transform {
		get {
			if (ReferenceEquals(transform__, null)) transform__ = base.transform;
			return transform__;
		}
	}

	public new GameObject gameObject {
		get {
			if (ReferenceEquals(gameObject__, null)) gameObject__ = base.gameObject;
			return gameObject__;
		}
	}

	/// <summary>
	/// This object's Rigidbody2D; null while it has none (looked up again on the next use).
	/// </summary>
	public Rigidbody2D rigidbody2D {
		get {
			if (rigidbody2D__ == null) rigidbody2D__ = GetComponent<Rigidbody2D>();
			return rigidbody2D__;
		}
	}

	/// <summary>
	/// This object's Animator; null while it has none (looked up again on the next use).
	/// </summary>
	public Animator animator {
		get {
			if (animator__ == null) animator__ = GetComponent<Animator>();
			return animator__;
		}
	}
}
