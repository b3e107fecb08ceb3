using UnityEngine;

public class GaraponPrizeFirstScript : MonoBehaviour
{

    Animator thisAni;


    // Use this for initialization
    void Start()
    {
        thisAni = this.gameObject.GetComponent<Animator>();
        thisAni.speed = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void startPlay()
    {
        // Starts or resumes the Animator from its frozen state; stopPlay pauses it.
        thisAni.speed = 1;
    }

    public void stopPlay()
    {
        thisAni.speed = 0;
    }
}
