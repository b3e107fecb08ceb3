/*
 * Plays voice lines for a set of registered adult IDs, one every nextVoiceTime seconds, rotating
 * through the list. SetAdultMenber registers IDs before RunStart. FinishVoice plays a closing line
 * and retires an ID by overwriting it with 0, so list indices never shift. When no non-zero entry
 * remains, Run hands over to Finish, which destroys this component but not its GameObject.
 */
using UnityEngine;
using System.Collections.Generic; // List<T>を使うのに使用します.

public class AdultVoiceController : MonoBehaviour
{
    enum State
    {
        Wait,
        Run,
        Finish,
    }

    /// <summary>private フィールド.</summary>
    private int adultPlayVoiceIndex;
    private float elapsedTime;
    private List<int> adultMembersList { get; set; }          // おとにんのID集合
    private StateMachine<State> stateMachine = new StateMachine<State>();

    /// <summary>public フィールド.</summary>
    public float nextVoiceTime = 5.0f;

    protected void Awake()
    {
        this.stateMachine.Add(State.Wait);
        this.stateMachine.Add(State.Run, null, RunUpdate);
        this.stateMachine.Add(State.Finish, null, FinishUpdate);
        this.stateMachine.SetState(State.Wait);
        this.adultPlayVoiceIndex = 0;
        this.elapsedTime = 0.0f;
        this.adultMembersList = new List<int>();
    }

    protected void Update()
    {
        if (Time.deltaTime > 0.0f)
        {
            this.stateMachine.Update();
        }
    }

    // 実行状況
    void RunUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        if (this.elapsedTime < this.nextVoiceTime)
        {
            return;
        }
        this.elapsedTime = 0.0f;
        PlayVoiceEnumeration();
        // With an empty list this check also returns true, so the component finishes on the first
        // voice tick.
        if (CheckAdultMembers())
        {
            this.stateMachine.SetState(State.Finish);
        }
    }

    void FinishUpdate()
    {
        Destroy(this);
    }

    /// <summary>
    /// おとにんの集合
    /// </summary>
    void PlayVoiceEnumeration()
    {
        int num = adultMembersList.Count;
        for (int i = 0; i < num; i++)
        {
            // Steps round robin from adultPlayVoiceIndex, skipping zeros. For [1000, 0, 3000] with
            // index 1, entry 1 is skipped, 3000 plays and the index wraps to 0. An empty list
            // never enters the loop, so the modulo never divides by zero.
            int index = (adultPlayVoiceIndex + i) % num;
            int adult = adultMembersList[index];
            if (adult == 0) continue;   // チェック終了後は0を代わりに入れ、スキップします
            
            // An ID that matches no voice case plays nothing but still uses up its turn.
            RandomPlayVoice(adult);
            adultPlayVoiceIndex = (index + 1) % num;
            break;
        }
    }
    
    /// <summary>
    /// おとにんの集合内チェック
    /// </summary>
    bool CheckAdultMembers()
    {
        for (var i = adultMembersList.Count - 1; i >= 0; --i)
        {
            if (adultMembersList[i] != 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// ランダムにおとにんの声を流す
    /// </summary>
    /// <param name="adultID"></param>
    void RandomPlayVoice(int adultID)
    {
        // どのおとにんかに応じて
        switch (adultID)
        {
            // Each of the three known IDs picks its own word set to play at random; any other ID
            // stays silent.
            case 1000:
                AudioUtil.RandomPlayVoice(AudioUtil.Words.HiroshiRun);
                break;
            case 2000:
                AudioUtil.RandomPlayVoice(AudioUtil.Words.MisaeRun);
                break;
            case 3000:
                AudioUtil.RandomPlayVoice(AudioUtil.Words.KamenRun);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// おとにんの死亡チェック
    /// </summary>
    /// <param name="adultID"></param>
    public void FinishVoice(int adultID)
    {
        // Resetting the timer keeps the next random line a full interval after this one.
        this.elapsedTime = 0.0f;
        FinishAdultMember(adultID);

        switch (adultID)
        {
            case 1000:
                AudioUtil.PlaySingleVoice("hiroshi_run_1");
                break;
            case 2000:
                AudioUtil.PlaySingleVoice("misae_run_1");
                break;
            case 3000:
                AudioUtil.PlaySingleVoice("actionkamen_run_1");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 走行開始.
    /// </summary>
    public void RunStart()
    {
        if (this.adultMembersList.Count == 0)
        {
            AllAdultMemberFinish();
        }
        this.stateMachine.SetState(State.Run);
    }

    /// <summary>
    /// 全ておとにん確認済みの場合の挙動
    /// </summary>
    public void AllAdultMemberFinish()
    {
        this.stateMachine.SetState(State.Finish);
    }

    /// <summary>
    /// 音声担当おとにんをセットする.
    /// </summary>
    /// <param name="adultID"></param>
    public void SetAdultMenber(int adultID)
    {
        adultMembersList.Add(adultID);
    }

    public void FinishAdultMember(int adultID)
    {
        // Only the first matching entry is zeroed, so an ID registered twice needs two calls, and
        // an unknown ID changes nothing. A registered ID of 0 would count as already finished.
        for (int i = 0; i < this.adultMembersList.Count; i++)
        {
            if (this.adultMembersList[i] == adultID)
            {
                this.adultMembersList[i] = 0; // 消すと消したものが次のフレームで反映されるのでここはまだ0で初期化
                break;

            }
        }
    }
}
