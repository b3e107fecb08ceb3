/*
 * Keeps the object's Animator frozen until startPlay raises StartAni and resumes normal speed.
 * stopPlay raises FinishAni but leaves the speed as it is.
 */
using UnityEngine;

public class GaraponCameraScript : MonoBehaviour
{

    Animator thisAni;


    void Start()
    {
        thisAni = this.gameObject.GetComponent<Animator>();
        thisAni.speed = 0;
    }

    void Update()
    {
    }


    public void startPlay()
    {
        thisAni.SetBool("StartAni", true);
        thisAni.SetBool("FinishAni", false);
        thisAni.speed = 1;
    }

    public void stopPlay()
    {
        thisAni.SetBool("StartAni", false);
        thisAni.SetBool("FinishAni", true);
    }
}
