/*
 * The back key never quits the title scene, because CheckQuit always returns false.
 */
using UnityEngine;

public class TitleSceneQuit : QuitBase 
{
    protected override bool CheckQuit()
    {
        return false;
    }

    protected override void QuitFinal()
    {
    }
}
