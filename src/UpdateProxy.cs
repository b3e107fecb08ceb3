/*
 * Lets callers run an action every frame without their own Update method. Add lazily creates a
 * GameObject carrying this component plus a shared UnityEvent, and that component's Update invokes
 * the event each frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class UpdateProxy : MonoBehaviour {

    private static GameObject self;
    private static UnityEvent update;

	public static void Add(UnityAction action) {
        if (self == null) {
            self = new GameObject("UpdateProxy__");
            self.AddComponent<UpdateProxy>();
        }
        if (update == null) {
            update = new UnityEvent();
        }
        // Removing before adding keeps an action registered only once, however often Add is
        // called.
        update.RemoveListener(action);
        update.AddListener(action);
	}

    public static void Remove(UnityAction action) {
        if (self == null) return;
        if (update == null) return;
        update.RemoveListener(action);
    }

    /// <summary>
    /// Clears the listeners and the object reference so the next Add builds a new carrier object;
    /// the event itself is kept and reused.
    /// </summary>
    private void OnDestroy() {
        update.RemoveAllListeners();
        self = null;
    }

    private void Update() {
        update.Invoke();
    }

}
