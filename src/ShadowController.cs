/*
 * Runs the shadow objects in shadowMenberList around the player, hiding them while the player is
 * in dash or gigantic mode and showing them again afterwards. StartShadow, called from OnEnable,
 * activates and spaces up to four members and enters Run. Run and Wait then alternate, each
 * playing a member animation once and switching visibility after appearTime. FinishShadow plays
 * the end animation, hides the members, returns them to the pools if the player is dead or killed,
 * and disables this component. The player reference is static, so every instance shares it and it
 * is cleared when any instance is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シャドー制御用
/// </summary>
public class ShadowController : MonoBehaviourExtends
{
    enum State
    {
        Construct,
        RunWait,
        Run,
        Wait,
        Finish,
    }

    StateMachine<State> stateMachine;

    /// <summary>
    /// プレイヤー
    /// </summary>
    static PlayerController player = null;

    /// <summary>
    /// シャドーのメンバー
    /// </summary>
    public List<GameObject> shadowMenberList = new List<GameObject>();

    /// <summary>
    /// デルタ
    /// </summary>
    private float deltaTime;

    /// <summary>
    /// アニメーションフラグ
    /// </summary>
    private bool animationFlg;

    /// <summary>
    /// 表示・非表示にかかる時間
    /// </summary>
    private float appearTime = 0.25f;

    void Awake()
    {
        stateMachine = new StateMachine<State>();
        // RunWait has no handlers, so after ConstructUpdate the machine idles there until
        // StartShadow or FinishShadow switches state.
        stateMachine.Add(State.Construct, null, ConstructUpdate, null);
        stateMachine.Add(State.RunWait, null, null, null);
        stateMachine.Add(State.Run, RunEnter, RunUpdate, null);
        stateMachine.Add(State.Wait, WaitEnter, WaitUpdate, null);
        stateMachine.Add(State.Finish, FinishEnter, FinishUpdate, null);
        stateMachine.SetState(State.Construct);
    }

    // Update is called once per frame
    void Update()
    {
        stateMachine.Update();
    }

    void OnEnable()
    {
        StartShadow();
    }

    void OnDestroy()
    {
        player = null;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    void ConstructUpdate()
    {
        player = gameObject.GetComponent<PlayerController>();

        stateMachine.SetState(State.RunWait);
    }

    void RunEnter()
    {
        deltaTime = 0;

        animationFlg = false;
    }

    void RunUpdate()
    {
        // With an empty member list, Run, Wait and Finish never advance, so FinishShadow then
        // leaves the component enabled.
        if (shadowMenberList.Count == 0)
        {
            return;
        }

        // Stays in Run until dash or gigantic mode begins; the end animation is then issued once,
        // guarded by animationFlg.
        if (!player.isDashMode && !player.isGiganticMode)
        {
            return;
        }

        if (animationFlg == false)
        {
            for (int i = 0; i < shadowMenberList.Count; i++)
            {
                shadowMenberList[i].GetComponent<ShadowRunController>().EndShadowAnimation();
            }

            animationFlg = true;
        }

        deltaTime += Time.deltaTime;

        // appearTime 0.25 is summed from frame deltas, so at 60 frames per second about 15 frames
        // pass before the members are hidden.
        if (deltaTime < appearTime)
        {
            return;
        }

        for (int i = 0; i < shadowMenberList.Count; i++)
        {
            if (shadowMenberList[i].activeSelf == true)
            {
                shadowMenberList[i].SetActive(false);
            }
        }

        stateMachine.SetState(State.Wait);
    }

    void WaitEnter()
    {
        deltaTime = 0;

        animationFlg = false;
    }

    void WaitUpdate()
    {
        if (shadowMenberList.Count == 0)
        {
            return;
        }

        // Mirrors Run: it waits for both modes to end, starts the appear animation once, and after
        // appearTime reactivates any hidden member.
        if (player.isDashMode || player.isGiganticMode)
        {
            return;
        }

        if (animationFlg == false)
        {
            for (int i = 0; i < shadowMenberList.Count; i++)
            {
                shadowMenberList[i].GetComponent<ShadowRunController>().StartShadowAnimation();
            }

            animationFlg = true;
        }

        deltaTime += Time.deltaTime;

        if (deltaTime < appearTime)
        {
            return;
        }

        for (int i = 0; i < shadowMenberList.Count; i++)
        {
            if (shadowMenberList[i].activeSelf == false)
            {
                shadowMenberList[i].SetActive(true);
            }
        }

        stateMachine.SetState(State.Run);
    }

    void FinishEnter()
    {
        deltaTime = 0;

        animationFlg = false;
    }

    void FinishUpdate()
    {
        if (shadowMenberList.Count == 0)
        {
            return;
        }

        // Only members that are still active get the end animation; hidden ones are skipped.
        if (animationFlg == false)
        {
            for (int i = 0; i < shadowMenberList.Count; i++)
            {
                if (shadowMenberList[i].activeSelf == true)
                {
                    shadowMenberList[i].GetComponent<ShadowRunController>().EndShadowAnimation();
                }
            }

            animationFlg = true;
        }

        deltaTime += Time.deltaTime;

        if (deltaTime < appearTime)
        {
            return;
        }

        for (int i = 0; i < shadowMenberList.Count; i++)
        {
            if (shadowMenberList[i].activeSelf == true)
            {
                shadowMenberList[i].SetActive(false);
            }
        }

        // Members go back to the prefab pools only when the player is dead or killed; otherwise
        // they stay in the list, hidden.
        if (player.IsDead() || player.IsKilled())
        {
            foreach (var shadow in shadowMenberList)
            {
                PoolContainer.ReleaseToPrefabPools(shadow);
            }
        }

        // Disabling stops Update; enabling the component again runs OnEnable and so StartShadow.
        gameObject.GetComponent<ShadowController>().enabled = false;
    }

    /// <summary>
    /// シャドー開始
    /// </summary>
    public void StartShadow()
    {
        player = gameObject.GetComponent<PlayerController>();

        //メンバーの設定
        for (int i = 0; i < shadowMenberList.Count; i++)
        {
            shadowMenberList[i].SetActive(true);
            ShadowRunController shadowRunController = shadowMenberList[i].GetComponent<ShadowRunController>();

            // Indices 0 to 3 are placed at -4, -2, 2 and 4 units along x, and the outer pair gets
            // sortingOrder -4 and frameOffset 5. Members beyond index 3 keep their position.
            // Translate moves each member relative to its current position.
            switch (i)
            {
                case 0:
                    shadowMenberList[i].transform.Translate(-4.0f, 0.0f, 0.0f);
                    shadowRunController.offsetPositionX = -4.0f;
                    shadowRunController.sortingOrder = -4;
                    shadowRunController.frameOffset = 5;
                    break;
                case 1:
                    shadowMenberList[i].transform.Translate(-2.0f, 0.0f, 0.0f);
                    shadowRunController.offsetPositionX = -2.0f;
                    shadowRunController.sortingOrder = -3;
                    shadowRunController.frameOffset = 3;
                    break;
                case 2:
                    shadowMenberList[i].transform.Translate(2.0f, 0.0f, 0.0f);
                    shadowRunController.offsetPositionX = 2.0f;
                    shadowRunController.sortingOrder = -3;
                    shadowRunController.frameOffset = 3;
                    break;
                case 3:
                    shadowMenberList[i].transform.Translate(4.0f, 0.0f, 0.0f);
                    shadowRunController.offsetPositionX = 4.0f;
                    shadowRunController.sortingOrder = -4;
                    shadowRunController.frameOffset = 5;
                    break;
                default:
                    break;
            }
        }

        // Entering Run starts each cycle with the members shown, so they hide as soon as dash or
        // gigantic mode is active.
        stateMachine.SetState(State.Run);
    }

    public void FinishShadow()
    {
        stateMachine.SetState(State.Finish);
    }
}
