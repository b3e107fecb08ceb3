/*
 * Plays a button zoom pulse. The EaseTween holds two 0.5-long zoom steps, shrinking to zoomPt and
 * growing back to 1, and Update advances it every frame.
 */
using UnityEngine;
using GalmeNo;

public class BtnDaikeiAni : MonoBehaviour
{
	public bool btnAnimationBool = false;
	public float zoomPt			 = 0.95f;

    private EaseTween eNormal;

	// Use this for initialization
	void Start ()
	{
		eNormal = new EaseTween (0, 1.0f, btnAnimationBool);
		eNormal.easeAdd (this.gameObject, "zoom", 0.5f, 1.0f, 1.0f, zoomPt, zoomPt, 1.0f);
		eNormal.easeAdd (this.gameObject, "zoom", 0.5f, zoomPt, zoomPt, 1.0f, 1.0f, 1.0f);
    }
    
    // Update is called once per frame
	void Update ()
	{
		eNormal.easeAnimation ();
    }
}
