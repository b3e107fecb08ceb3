/*
 * Freezes its Animator at start and forwards tamaOut and tamaEndCheak to the GaraponScript on its
 * parent object. Start caches that parent script, so both forwards rely on Start having run.
 */
using UnityEngine;

public class GaraponMainScript : MonoBehaviour
{

    Animator thisAni;

    GaraponScript parentSc;


    // Use this for initialization
    void Start()
    {
        thisAni = this.gameObject.GetComponent<Animator>();
        thisAni.speed = 0;
        GameObject parentGobj = this.gameObject.transform.parent.gameObject;
        parentSc = (GaraponScript)parentGobj.GetComponent("GaraponScript");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void tamaOut()
    {
        parentSc.tamaOut();
    }

    public void tamaEndCheak()
    {
        parentSc.tamaEndCheak();
    }
}
