/*
 * Turns a per-frame ITouch source into a four-state touch cycle that other code reads through the
 * is* properties, touchPosition and stayTime. Start picks the AI source when GameData.isAutoPlay
 * is set and the mobile source otherwise, registers the controller in RefCache and hooks
 * UpdateImpl into UpdateProxy; OnDestroy undoes both. When a touch starts, it raycasts through the
 * RunUICamera to record whether UI was hit.
 */
using UnityEngine;

public class TouchController : MonoBehaviour {

	/// <summary>
	/// Begin and End each last exactly one update: Begin becomes Stay or End, and End becomes Non
	/// or Begin.
	/// </summary>
	private enum TouchState {
		Non,
		Begin,
		Stay,
		End
	}

	private TouchState state;
	private Vector2 touchPosition__ = Vector2.zero;
	/// <summary>
	/// Position written by ClearInput, so a cleared state never reads as a real screen point.
	/// </summary>
	private Vector2 disableTouchPosition = new Vector2(-1, -1);
	private float beginTime;
	private Camera uiCamera;
	private ITouch touch;
	private RaycastHit hit = new RaycastHit();

	public bool isTouchUI { get; private set; }
	public string recentryHitTag { get; private set; }

	public Vector2 touchPosition {
		get {
			return touchPosition__;
		}
	}

	public bool isNon {
		get {
			return state == TouchState.Non;
		}
	}

	public bool isBegin {
		get {
			return state == TouchState.Begin;
		}
	}

	public bool isStay {
		get {
			return state == TouchState.Stay;
		}
	}

	public bool isEnd {
		get {
			return state == TouchState.End;
		}
	}

	private void Start() {
		uiCamera = GameObject.Find("RunUICamera").GetComponent<Camera>();

        if (GameData.isAutoPlay) {
            touch = new TouchAI_DEFAULT();
        } else {
            touch = new TouchMOBILE();
        }

		RefCache.Set("TouchController", this);

        // UpdateImpl runs from UpdateProxy each frame rather than from this component's own
        // Update.
        UpdateProxy.Add(UpdateImpl);
    }

	// MARK: Update

	private void UpdateImpl() {
		switch (state) {
		case TouchState.Non:
		case TouchState.End:
			state = UpdateTouchOff();
			break;
		case TouchState.Begin:
		case TouchState.Stay:
			state = UpdateTouchOn();
			break;
		}
	}

	private void OnDestroy() {
        UpdateProxy.Remove(UpdateImpl);
		RefCache.Remove("TouchController");
	}

    /// <summary>
    /// Resuming the app or losing focus resets everything to Non, so a touch held across the
    /// interruption is not continued.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if(pauseStatus == false) {
            ClearInput();
        }
    }

    private void OnApplicationFocus(bool focusStatus) {
        if(focusStatus == false) {
            ClearInput();
        }
    }

    // MARK: Action

    private TouchState UpdateTouchOff() {
		if (touch.IsTouch(out touchPosition__)) {
			beginTime = Time.time;
			// Uses a 3D Physics raycast from the UI camera. On a miss, recentryHitTag keeps the
			// earlier tag until ClearInput runs.
			isTouchUI = Physics.Raycast(uiCamera.ScreenPointToRay(touchPosition), out hit);
			if (isTouchUI && hit.transform != null) {
				recentryHitTag = hit.transform.tag;
			}
			return TouchState.Begin;
		}
		return TouchState.Non;
	}

	private TouchState UpdateTouchOn() {
		if (touch.IsTouch(out touchPosition__)) {
			return TouchState.Stay;
		}
		return TouchState.End;
	}

	public float stayTime {
		get {
			// Counts from the touch's first frame and still reports during End; for example, a
			// Begin at 10.0 read at 10.5 gives 0.5.
			return !isNon ? Time.time - beginTime : 0.0f;
		}
	}

	public void ClearInput() {
		touchPosition__ = disableTouchPosition;
		isTouchUI = false;
		recentryHitTag = string.Empty;
		state = TouchState.Non;
		beginTime = 0;
	}
}
