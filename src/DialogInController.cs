/*
 * Slides the dialog in once from `from` to `to` with an NGUI TweenPosition added at Start, after a
 * 0.07 second delay, shaped by either the inspector curve or a built-in curve.
 */
using UnityEngine;

public class DialogInController : MonoBehaviour 
{
    private TweenPosition tp;

    public Vector3 from = new Vector3(0, -1000.0f, 1f);
    public Vector3 to = new Vector3(0, 0f, 0f);
    public float fromDuration = 1.2f;

    public bool DrawCurveBool;

    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

    void Start () 
    {
        tp = gameObject.AddComponent<TweenPosition>();
        tp.from = from;
        tp.to = to;
        // Puts the object at the start point at once, so it does not sit at its old position while
        // the delay runs.
        tp.value = tp.from;
        tp.duration = fromDuration;
        tp.delay = 0.07f;
        tp.style = UITweener.Style.Once;

        if (DrawCurveBool)
        {
            tp.animationCurve = animationCurve;
        }
        else 
        {
            // The built-in curve rises to about 1.042 at time 0.698, then eases back to 1, so the
            // dialog slightly overshoots `to` before settling.
            Keyframe[] tmpk = new Keyframe[]{
                new Keyframe(){
                    value = 0f, 
                    inTangent = 0.04959631f, 
                    outTangent = 0.04959631f, 
                    time = 0.0f
                }, 
                new Keyframe(){
                    value = 1.0423601f, 
                    inTangent = 3.864483f, 
                    outTangent = -1.2220516f, 
                    time = 0.6983687f
                }, 
                new Keyframe(){
                    value = 1f, 
                    inTangent = 1.0438102f, 
                    outTangent = 1.0438102f, 
                    time = 1.0f
                }
            };

            tp.animationCurve = new AnimationCurve(tmpk);
        }

        // Starts the tween only after every field and the curve are set.
        tp.PlayForward();
    }
	
}
