/*
 * Disables quitting in battle: the quit check returns false and the final step does nothing.
 */
using UnityEngine;

public class BattleSceneQuit : QuitBase
{	
	protected override bool CheckQuit()
	{
		return false;
	}
	
	protected override void QuitFinal()
	{
		// 戻らないようにする。
	}

}
