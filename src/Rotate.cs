/*
 * Spins the object about Z ever faster, each frame turning two-thirds of a degree more.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
    float degree = 1;

    void Update()
    {
        transform.Rotate(0,0, ++degree/1.5f);
    }
}
