/*
 * Plays a one-shot squash of the y scale when PlayBoundScale is called. ScaleUp eases localScale.y
 * from maxScaleY to minScaleY over half of moveSecondTime, ScaleDown eases it back over the same
 * span, and the machine then rests in Dead. Wait and Dead have no callbacks, so EnemyDead or a
 * re-enable leaves the scale where it stands.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

//敵が倒れた時にYのみ上下に少し動いて拉げる動きをさせる
public class EnemyOneBoundScaleMotion : MonoBehaviourExtends
{
    //State定義
    private enum State
    {
        Wait,
        ScaleUp,
        ScaleDown,
        Dead,
    }

    public float moveSecondTime = 0.5f;
    public float minScaleY = 0.9f;
    public float maxScaleY = 1.0f;

    private float period;
    private float start;

    private StateMachine<State> stateMachine;

    private void Awake()
    {
        //ステートマシーンの設定
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Wait, null, null, null);
        this.stateMachine.Add(State.ScaleUp, this.ScaleUpEnter, this.ScaleUpUpdate, null);
        this.stateMachine.Add(State.ScaleDown, this.ScaleDownEnter, this.ScaleDownUpdate, null);
        this.stateMachine.Add(State.Dead, null, null, null);
        this.stateMachine.SetState(State.Wait);

        // 自身で更新を行う
        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        // ポーズ／再生直後など来ないタイミングでの誤検知防止
        if (this.stateMachine == null)
        {
            return;
        }

        this.stateMachine.SetState(State.Wait);

        // 自身で更新を行う
        UpdateProxy.Add(UpdateImpl);
    }

    private void OnDisable()
    {
        // 自身で更新を行う
        UpdateProxy.Remove(UpdateImpl);
    }

    // 自身の更新
    private void UpdateImpl()
    {
        if (Time.deltaTime > 0.0f) this.stateMachine.Update();
    }

    //拡大
    private void ScaleUpEnter()
    {
        this.period = this.moveSecondTime * 0.5f;
        this.start = Time.time;
    }

    //拡縮処理
    private void ScaleUpUpdate()
    {
        Vector3 scale = this.transform.localScale;
        // Mathf.Min caps progress at 1, so y reaches minScaleY exactly and the check below can end
        // the phase. With moveSecondTime 0.5 the period is 0.25 s, and 0.1 s in the progress is
        // 0.4.
        scale.y = Easing.Apply(maxScaleY, minScaleY, Mathf.Min((Time.time - start) / period, 1.0f), Easing.Type.Linear);
        this.transform.localScale = scale;
        if (scale.y > minScaleY)
        {
            return;
        }
        this.stateMachine.SetState(State.ScaleDown);
    }

    //元のスケールに戻す
    private void ScaleDownEnter()
    {
        // Only start is reset here. period carries over from ScaleUpEnter, so ScaleDown relies on
        // ScaleUp having run first.
        this.start = Time.time;
    }

    private void ScaleDownUpdate()
    {
        Vector3 scale = this.transform.localScale;
        scale.y = Easing.Apply(minScaleY, maxScaleY, Mathf.Min((Time.time - start) / period, 1.0f), Easing.Type.Linear);
        this.transform.localScale = scale;
        if (scale.y < maxScaleY)
        {
            return;
        }
        this.stateMachine.SetState(State.Dead);
    }

    //以下、外部からの呼ばれ方
    public void PlayBoundScale()
    {
        this.stateMachine.SetState(State.ScaleUp);
    }

    public void EnemyDead()
    {
        this.stateMachine.SetState(State.Dead);
    }
}
