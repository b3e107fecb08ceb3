/*
 * Sways this object along local x by movePtX and back through EaseTween, repeating every 0.6
 * seconds when btnAnimationBool is set at Start.
 */
using UnityEngine;

public class BtnYokoAni : MonoBehaviour {

    public bool btnAnimationBool;

    private EaseTween eNormal;

    public float movePtX = 15.0f;

    void Start () 
    {
        eNormal = new EaseTween(0, 0.5f, btnAnimationBool);
        eNormal.easeAdd(gameObject, "move", 0.2f, 0f, 0f, movePtX, 0f, 0.4f);
        eNormal.easeAdd(gameObject, "move", 0.12f, movePtX, 0f, 0f, 0f, 0.6f);
    }
	
	void Update () 
    {
        eNormal.easeAnimation();
	}
}
