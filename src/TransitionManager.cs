/*
 * Grants one transition at a time through Kuchen topics. A message on the Request topic publishes
 * the current flag on Result.<targetName> and then clears the flag; only an Enable message sets it
 * again. For example, two requests after one Enable receive true and then false.
 */
using UnityEngine;
using Kuchen;
using System;


//	タブを押された時の活性管理シングルトン
//	各タブからsubscribeできる
//	各タブが起動後にpublish
public class TransitionManager : MonoBehaviour
{
	public const string TopicTransitionEnable  = "Topic.TransitionManager.Enable";   //タブを押されたので、活性イベント
	public const string TopicTransitionRequest = "Topic.TransitionManager.Request";  //遷移リクエスト用
	public const string TopicTransitionResult  = "Topic.TransitionManager.Result";   //結果提供用

	private bool isTransition = true;

	void Awake()
	{
		SetSubscribe();
	}

	private void SetSubscribe()
	{
        this.Subscribe(TopicTransitionEnable, () =>
        {
			isTransition = true;
		});

        this.Subscribe<string>(TopicTransitionRequest, (targetName) =>
        {
			this.Publish<bool>(string.Format("{0}.{1}", TopicTransitionResult, targetName), isTransition);

			//遷移できるようになったので、結果が出たら遷移を切る
			if(isTransition == true)
			{
				isTransition = false;
			}
		});
	}

}
