using UnityEngine;
using System.Diagnostics;
using System.Collections;
using System;
using System.Collections.Generic;


public class SceneLoader
{
    public static bool isLoading { get; private set; }

	#region Message

	/// <summary>
	/// ロード中のメッセージ送信を止める為の物.
	/// ロード終了をブロックする様にするのに使う.
	/// </summary>
	public const string StopTopic  = "SceneLoader.Stop";
    public const string StartTopic = "SceneLoader.Start";

	#endregion

    /// <summary>
    /// ロード中のコルーチン.
    /// </summary>
    private static Coroutine coroutine;

    private static Action aid;
    
    private static Action aie;

    /// <summary>
    /// 現在のシーンをアンロードして指定したシーンをロードする.
    /// 破壊可能アセット参照によっては破壊とアンロードに時間が掛かり、その間シーンはNoneになるので、遷移前に処理をblockして処理が開始されない様にする.
    /// </summary>
    /// <param name="level">ロードするシーン名.</param>
    public static void LoadLevelForce(string level)
    {
        if (isLoading)
        {
            CoroutineProxy.Cancel(coroutine);
            OnComplete();
        }
        LoadLevel(level, false);
    }

    /// <summary> 
    /// 非同期でシーンを切り替えるコルーチンを開始する. 
    /// </summary> 
    /// <param name="level">ロードするシーン名.</param>
    public static void LoadLevel(string level, bool isAnimation = false)
    {
        if (isLoading) return;

        StartIndicator(isAnimation);
        
        isLoading = true;

        coroutine = CoroutineProxy.Execution(LoadLevelCoroutine(level, isAnimation));
    }

    /// <summary> 
    /// 非同期でシーンを切り替えるコルーチン. 
    /// </summary> 
    /// <param name="level">ロードするシーン名.</param>
    private static IEnumerator LoadLevelCoroutine(string level, bool isAnimation)
    {
        using (new ScopeGuard(OnComplete))
        {
            var wait = new WaitForSeconds(1.0f);

            while (AssetSweeper.isRunning    ) yield return null;
            while (AtlasLoaderBase.isRunning ) yield return null;
            while (GalmeNo.AssetLoader.isRunning) yield return null;

            yield return Resources.UnloadUnusedAssets();

	        if (isAnimation)
	        {
		        yield return wait;
	        }

			AsyncOperation agent = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);

            agent.allowSceneActivation = false;

            while (agent.progress < 0.9f)
            {
                yield return null;
            }

            using (var subscriber = new Kuchen.Subscriber())
            {
                int stopCount = 0;
                subscriber.Subscribe(StopTopic,  () => { ++stopCount; });
                subscriber.Subscribe(StartTopic, () => { --stopCount; });

                agent.allowSceneActivation = true;

                yield return agent;
                yield return wait; // シーン切り替え直後は、destroyed中のオブジェクトにアクセスしてNullRefExpする場合がある.

                yield return new WaitWhile(() => stopCount > 0);

	            subscriber.Unsubscribe(StopTopic);
	            subscriber.Unsubscribe(StartTopic);
            }

            if (isAnimation)
            {
                while (AtlasLoaderBase.isRunning)
                {
                    yield return null;
                }

                while (GalmeNo.AssetLoader.isRunning)
                {
                    yield return null;
                }
            }
        }
    }
    

    private static void OnComplete()
    {
        coroutine = null;

        isLoading = false;

        StopIndicator();
    }

    private static void StartIndicator(bool isAnimation = false)
    {
        AndroidActivityIndicatorStyle style = isAnimation
	        ? AndroidActivityIndicatorStyle.DontShow
	        : AndroidActivityIndicatorStyle.Small;

        Handheld.StopActivityIndicator();
        Handheld.SetActivityIndicatorStyle(style);

        if (isAnimation)
        {
            GalmeNo.SceneLoadAnimation.Begin();
        }
        else
        {
            Handheld.StartActivityIndicator();
        }
    }

    private static void StopIndicator()
    {
        GalmeNo.SceneLoadAnimation.End();
        Handheld.StopActivityIndicator();
    }

    [Conditional("ASSET_SWEEPER_LOGOUT")]
    private static void Logout(object message)
    {
#if !UNITY_EDITOR && DEBUG
        Debug.LogWarning("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "]" + message);
#endif
    }

    [Conditional("ASSET_SWEEPER_LOGOUT")]
    private static void Logout(object message, UnityEngine.Object context)
    {
#if !UNITY_EDITOR && DEBUG
        Debug.LogWarning("["+DateTime.Now.ToString("HH:mm:ss.fff")+"]" + message, context);
#endif
    }

}
