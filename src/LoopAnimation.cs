/*
 * Replays a non-looping UISpriteAnimation at fps frames per second each time rate Update calls
 * pass; 240 calls at 60 frames per second is about 4 seconds.
 */
using UnityEngine;

public class LoopAnimation : MonoBehaviour 
{
    public int fps = 8;

    public int rate = 240;

    private UISpriteAnimation _sc;

    private int _count;

    void Start()
    {
        _count = 0;
        _sc = gameObject.GetComponent<UISpriteAnimation>();
        _sc.loop = false;
        _sc.framesPerSecond = fps;
    }

    void Update()
    {
        if (_count >= rate)
        {
            _count = 0;
            _sc.Reset();
            _sc.loop = false;
        }
        else 
        {
            _count++;
        }
    }
}
