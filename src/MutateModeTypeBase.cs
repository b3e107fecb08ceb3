/*
 * Base class for components whose content depends on the run result type. Awake reads the same
 * cached type key as MutateModeController and calls OnAwake first, so subclasses can cache their
 * component. It then calls TypeScore or TypeDistance, and any other type value calls neither.
 */
using UnityEngine;

/// <summary>
/// MutateMode Type変換の基底
/// 
/// ミューテイトモードの種類によってTypeScore/TypeDistanceを呼び分ける
/// </summary>
public abstract class MutateModeTypeBase : MonoBehaviour
{

	protected RunSceneController.ResurrectionType resurrectionType {
		get { return RefCache.Contains ("MutateModeController.resurrectionType") ? (RunSceneController.ResurrectionType)RefCache.Get<string> ("MutateModeController.resurrectionType").ToInt () : RunSceneController.ResurrectionType.Score; }
	}


	void Awake()
	{
		OnAwake();
		switch(resurrectionType)
		{
			case RunSceneController.ResurrectionType.Score:
				TypeScore();
				break;
			case RunSceneController.ResurrectionType.Distance:
				TypeDistance();
				break;
		}
	}

	protected virtual void OnAwake()
	{
	}

	protected abstract void TypeScore();

	protected abstract void TypeDistance();

}
