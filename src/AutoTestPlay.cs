/*
 * Runs automated test plays. Once the run scene exists and is initialized, it polls the mileage
 * every 0.1 seconds. It records the scene score the first time each target distance is reached,
 * keyed by the distance as a string. After the last target it kills the player every 30 seconds so
 * auto play keeps going.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// テストプレイ用の自動プレイ
/// 決められたスコアに到達したらスコアを記録し、死亡扱いをして
/// オートプレイを継続させる
/// </summary>
public class AutoTestPlay : MonoBehaviour
{
    // スコア記録用(ディストリビューション) 500m〜3000m
    private List<long> savedDistance = new List<long> { 500, 1000, 1500, 2000, 2500, 3000 };

    // 指定するディスタンスのインデックス
    private int savedDistanceIndex = 0;

    // スコア記録結果
    public Dictionary<string, object> autoTestplayScore { get; private set; }
    
    public void SetSavedDistance(List<long> list__)
    {
        // The targets should be ascending, because the index only moves forward and is never
        // reset.
        savedDistance = list__;
    }

    private void Awake()
    {
        autoTestplayScore = new Dictionary<string, object>();
    }


    void Start()
    {
        StartCoroutine("AutoPlayScoreLogging");
    }


    /// <summary>
    /// オートプレイのスコア記録用メソッド
    /// </summary>
    private IEnumerator AutoPlayScoreLogging()
    {
        // シーンが作成されるまで待つ
        yield return new WaitUntil(() => { return RunCommon.scene != null; });
        yield return new WaitUntil(() => { return RunCommon.scene.initialized; });

        // スコア記録が無い場合は終了
        if (savedDistance.Count == 0)
        {
            yield break;
        }

        WaitForSeconds wait = new WaitForSeconds(0.1f);

        while (true)
        {
            // 指定のディスタンスインデックスが最大値に到達したらゲームオーバー
            if (savedDistanceIndex >= savedDistance.Count)
            {
                // 死亡扱いをしてオートプレイを継続する
                RunCommon.player.Kill();

                // After every target is recorded, the player is killed and the next kill comes 30
                // seconds later.
                yield return new WaitForSeconds(30.0f);
                continue;
            }

            // スコアを記録
            float mileage = RunCommon.scene.mileage;
            int mileageInt = Mathf.FloorToInt(mileage);
            
            // Below the current target it waits 0.1 seconds. Once a target is reached it records
            // and advances without waiting, so mileage 1200 seen after 400 records 500 and 1000 in
            // the same pass.
            if (savedDistance[savedDistanceIndex] > mileage)
            {
                // 指定のディスタンスに届くまで待つ
                yield return wait;
                continue;
            }

            // Dictionary.Add throws on an existing key, so a distance repeated in the list stops
            // the coroutine here.
            autoTestplayScore.Add(savedDistance[savedDistanceIndex].ToString(), RunCommon.scene.score);

            savedDistanceIndex++;
        }
    }
}
