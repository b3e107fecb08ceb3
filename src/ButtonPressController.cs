/*
 * Adds a press-and-shrink scale animation to an NGUI button and sets the button's hover, pressed
 * and disabled tints. Start attaches an event trigger for press and release, adds one TweenScale,
 * and builds a hit box from half the target sprite's size scaled by to. While pressed, Update
 * projects the mouse into the button's local space. If the mouse leaves the box, the button scales
 * back early and isPressHoverOut tells the next release not to scale again. setScale reconfigures
 * the same TweenScale for every transition.
 */
using UnityEngine;

public class ButtonPressController : MonoBehaviour {

    private TweenScale ts;
    private bool isPress = false;
    private bool isPressHoverOut = false;

    private float w;
    private float h;
    public Vector3 from = new Vector3(1f,1f,1f);
    public Vector3 to = new Vector3(0.95f, 0.95f,0.95f);

    public float fromDuration = 0.2f;
    public float toDuration = 0.2f;

    public bool colorChange = true;
    public Color hover = new Color(1f, 1f, 1f, 1f);
    public Color pressed = new Color(0.5f, 0.5f, 0.5f, 1f);
    public Color disabledColor = new Color(0.25f, 0.25f, 0.25f, 1f);

    void Start() {
        var eventTrigger = gameObject.AddComponent<UIEventTrigger>();
        EventDelegate.Add(eventTrigger.onPress,   new EventDelegate.Callback(onPress));
        EventDelegate.Add(eventTrigger.onRelease, new EventDelegate.Callback(onRelease));

        ts = gameObject.AddComponent<TweenScale>();

        UIButton button = GetComponent<UIButton>();
        GameObject targetObj = button.tweenTarget;
        UISprite targetSprite = null;
        if(targetObj != null) {
            targetSprite = targetObj.GetComponent<UISprite>();
        } else {
            targetSprite = GetComponent<UISprite>();
        }

        // Without a sprite there is no hit box, so the component disables itself and Update never
        // runs.
        if(targetSprite == null) {
            enabled = false;
            return;
        }

        // Half extents of the shrunk sprite: a 200×100 sprite with to.x and to.y at 0.95 gives w =
        // 95 and h = 47.5.
        w = targetSprite.width * to.x / 2f;
        h = targetSprite.height * to.y / 2f;

        // With colorChange off, all three button tints become white.
        if( colorChange == false ) {
            button.hover = new Color(1f, 1f, 1f, 1f);
            button.pressed = new Color(1f, 1f, 1f, 1f);
            button.disabledColor = new Color(1f, 1f, 1f, 1f);
        } else {
            button.hover = hover;
            button.pressed = pressed;
            button.disabledColor = disabledColor;
        }
    }

    void Update() {

        if(isPress) {
             Vector3 p = Input.mousePosition;
             // ScreenToWorldPoint needs a depth in front of the UI camera, supplied here as z = 1.
             p.z = 1f;
             Vector3 np = UICamera.currentCamera.ScreenToWorldPoint(p);
             np = this.transform.InverseTransformPoint(np);
        
            // Leaving the ±w or ±h range on either axis counts as dragging off the button.
            if(w < np.x || -1f * w > np.x || h < np.y || -1f * h > np.y) {
                isPress = false;
                isPressHoverOut = true;
                setScale(to, from, toDuration);
            }
        }

    }

    public void onPress() {
        isPress = true;
        setScale(from, to, fromDuration);
    }

    public void onRelease() {
        // If the pointer already left, the scale-back has run, so release only clears the flag.
        if(isPressHoverOut == false) {
            isPress = false;
            setScale(to, from, toDuration);
        } else {
            isPressHoverOut = false;
        }
    }

    void setScale(Vector3 f, Vector3 t, float d) {

        ts.from = f;
        ts.to = t;
        ts.value = ts.from;
        ts.duration = d;
        ts.delay = 0;
        ts.style = UITweener.Style.Once;
        // Set replaces any earlier handler, so handlers do not pile up over repeated presses.
        EventDelegate.Set(ts.onFinished, () => { ts.enabled = false; });
        ts.enabled = true;

        TweenScale.Begin(this.gameObject, ts.duration, ts.to);
    }
}
