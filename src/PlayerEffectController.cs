/*
 * Owns the player's visual effects and switches them on and off for other code. Start hides every
 * effect object and turns the particle generator off when GameData.effectSetting is 0. Update then
 * creates the three dust effects from their prefabs, one per frame, and disables itself once all
 * three exist. The Set methods toggle persistent effects, mostly only when the requested state
 * differs, while the Generate methods move an already created dust effect beside the player and
 * activate it.
 */
using UnityEngine;

public class PlayerEffectController : MonoBehaviourExtends
{
    /// <summary>
    /// 一段目のジャンプの砂煙のプレハブ
    /// </summary>
    public GameObject firstJumpPrefabs;

    /// <summary>
    /// 二段目以降のジャンプの砂煙のプレハブ
    /// </summary>
    public GameObject secondJumpPrefabs;

    /// <summary>
    /// ローリング前の砂煙のプレハブ
    /// </summary>
    public GameObject preRollingPrefabs;

    /// <summary>
    /// 効果線
    /// </summary>
    public ParticleGenerator particle;

    /// <summary>
    /// 磁石
    /// </summary>
    public MagneticFieldController magnet;

    /// <summary>
    /// ファイヤー
    /// </summary>
    public LifeController fire;

    /// <summary>
    /// 無敵
    /// </summary>
    public LifeController unrival;

    /// <summary>
    /// 段階的シャドー登場
    /// </summary>
    public LifeController shadowAppear;

    /// <summary>
    /// 段階的シャドー退場
    /// </summary>
    public LifeController shadowDisappear;

    /// <summary>
    /// バリア
    /// </summary>
    public GameObject barrier;

    /// <summary>
    /// ロケット
    /// </summary>
    public GameObject rocket;

    /// <summary>
    /// ローリング
    /// </summary>
    public GameObject rolling;

    /// <summary>
    /// 走っている時の砂煙
    /// </summary>
    public GameObject run;

    /// <summary>
    /// 回転斬り
    /// </summary>
    public GameObject spin;

    /// <summary>
    /// 持久走用
    /// </summary>
    public GameObject holdOn;

    /// <summary>
    /// バナナ
    /// </summary>
    public GameObject banana;

    /// <summary>
    /// 一段目のジャンプの砂煙
    /// </summary>
    private GameObject firstJump;

    /// <summary>
    /// 二段目以降のジャンプの砂煙
    /// </summary>
    private GameObject secondJump;

    /// <summary>
    /// ローリング前の砂煙
    /// </summary>
    private GameObject preRolling;

    /// <summary>
    /// The flag for whether magnet field is activated or not.
    /// </summary>
    public bool isActiveMagnet
    {
        get
        {
            // Reads the magnet object's active flag; SetMagnet goes through ActiveField and
            // InactiveField rather than setting this flag directly.
            return magnet.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// The flag for whether fire field is activated or not.
    /// </summary>
    public bool isActiveFire
    {
        get
        {
            return fire.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// The flag for whether unrival field is activated or not.
    /// </summary>
    public bool isActiveUnrival
    {
        get
        {
            return unrival.gameObject.activeSelf;
        }
    }

    public bool isActiveBarrier
    {
        get
        {
            return barrier.activeSelf;
        }
    }

    public bool isActiveRocket
    {
        get
        {
            return rocket.activeSelf;
        }
    }

    /// <summary>
    /// The flag for whether rolling effect is activated or not.
    /// </summary>
    public bool isActiveRolling
    {
        get
        {
            return rolling.activeSelf;
        }
    }

    /// <summary>
    /// The flag for whether run effect is activated or not.
    /// </summary>
    public bool isActiveRun
    {
        get
        {
            return run.activeSelf;
        }
    }

    /// <summary>
    /// The flag for whether spin effect is activated or not.
    /// </summary>
    public bool isActiveSpin
    {
        get
        {
            return spin.activeSelf;
        }
    }

    public bool isActiveHoldOn
    {
        get
        {
            return holdOn.activeSelf;
        }
    }

    void Start()
    {
        // An effectSetting of 0 only disables the particle component; the other effects are still
        // set up below.
        if (GameData.effectSetting == 0)
        {
            particle.enabled = false;
        }

        magnet.gameObject.SetActive(false);
        fire.gameObject.SetActive(false);
        unrival.gameObject.SetActive(false);
        shadowAppear.gameObject.SetActive(false);
        shadowDisappear.gameObject.SetActive(false);
        barrier.SetActive(false);
        rocket.SetActive(false);
        rolling.SetActive(false);
        run.SetActive(false);
        spin.SetActive(false);
        holdOn.SetActive(false);
        banana.SetActive(false);
        // Rebind resets the fire Animator's bindings and state.
        fire.GetComponent<Animator>().Rebind();
    }

    void Update()
    {
        //ジャンプの砂埃のエフェクトを遅延生成する。
        if (firstJump == null)
        {
            // Each branch returns after one Instantiate, so the three prefabs are created on three
            // successive frames; each copy starts inactive until a Generate call shows it.
            firstJump = Instantiate(firstJumpPrefabs);

            if (firstJump != null)
            {
                firstJump.SetActive(false);
            }

            return;
        }
        if (secondJump == null)
        {
            secondJump = Instantiate(secondJumpPrefabs);

            if (secondJump != null)
            {
                secondJump.SetActive(false);
            }

            return;
        }
        if (preRolling == null)
        {
            preRolling = Instantiate(preRollingPrefabs);

            if (preRolling != null)
            {
                preRolling.SetActive(false);
            }

            return;
        }

        //初期化処理終了
        enabled = false;
    }

    public void SetMagnet(bool flag)
    {
        if (flag)
        {
            // Every call is passed to the magnet without comparing it with the current state.
            magnet.ActiveField();
        }
        else
        {
            magnet.InactiveField();
        }
    }

    public void SetBarrier(bool flag)
    {
        // This and the similar toggles below compare with activeSelf first, so repeated calls with
        // the same flag leave the object untouched.
        if (flag != barrier.activeSelf)
        {
            barrier.SetActive(flag);
        }
    }

    public void SetRocket(bool flag)
    {
        if (flag != rocket.activeSelf)
        {
            rocket.SetActive(flag);
        }
    }

    public void SetRolling(bool flag)
    {
        if (flag != rolling.gameObject.activeSelf)
        {
            rolling.gameObject.SetActive(flag);
        }
    }

    public void SetRun(bool flag)
    {
        if (flag != run.activeSelf)
        {
            run.SetActive(flag);
        }
    }

    public void SetSpin(bool flag)
    {
        if (flag != spin.activeSelf)
        {
            spin.SetActive(flag);
        }
    }

    public void SetFire(bool flag)
    {
        if (flag)
        {
            // Turning fire on gives it a remaining life of 86400.0f, clears the Animator's
            // finished flag and restarts the Effect@fire state, even if it is already active.
            fire.SetRemainingLife(86400.0f);
            fire.gameObject.SetActive(true);
            fire.GetComponent<Animator>().SetBool("finished", false);
            fire.GetComponent<Animator>().Play("Effect@fire");
        }
        else if (fire.gameObject.activeSelf)
        {
            // Turning it off only acts when fire is showing: it shortens remaining life to 1.0f
            // and sets finished, and leaves the object active here.
            fire.SetRemainingLife(1.0f);
            fire.GetComponent<Animator>().SetBool("finished", true);
        }
    }

    public void SetUnrival(bool flag)
    {
        if (flag != unrival.gameObject.activeSelf)
        {
            unrival.gameObject.SetActive(flag);
        }
    }

    public void SetHoldOn(bool flag)
    {
        if (flag != holdOn.activeSelf)
        {
            holdOn.SetActive(flag);
        }
    }

    public void SetBanana(bool flag)
    {
        // Only true does anything; false leaves the banana effect as it is. Showing it also sets
        // the unrival effect's remaining life to 1.0f.
        if (flag)
        {
            banana.SetActive(true);
            banana.GetComponent<Animator>().Play("Effect@");
            unrival.SetRemainingLife(1.0f);
        }
    }

    public void SetShadowAppear(bool flag)
    {
        // Appear and disappear react only to true, activating the effect with a remaining life of
        // 1.0f; nothing in this class deactivates it.
        if (flag)
        {
            shadowAppear.gameObject.SetActive(true);
            shadowAppear.SetRemainingLife(1.0f);
        }
    }

    public void SetShadowDisappear(bool flag)
    {
        if (flag)
        {
            shadowDisappear.gameObject.SetActive(true);
            shadowDisappear.SetRemainingLife(1.0f);
        }
    }

    /// <summary>
    /// 砂埃のエフェクトを生成する。
    /// </summary>
    public void GenerateFirstJump()
    {
        // Returns silently until Update has created this effect, so calls during the first frames
        // show nothing.
        if (firstJump == null)
        {
            return;
        }

        //エフェクトのポジションを設定
        Vector3 pos = transform.position;
        // Example: a player at (10, 5, 0) puts the dust at (10, 4.25, 0).
        pos.y -= 0.75f;
        firstJump.transform.position = pos;

        //砂埃の再生
        if (!firstJump.activeSelf)
        {
            // Activation happens only when the effect is inactive; if it is still showing, it is
            // moved but not restarted by this method.
            firstJump.SetActive(true);
        }
    }

    /// <summary>
    /// 砂埃のエフェクトを生成する
    /// </summary>
    public void GenerateSecondJump()
    {
        if (secondJump == null)
        {
            return;
        }

        //エフェクトのポジションを設定
        Vector3 pos = transform.position;
        // Second-jump dust sits 3 units below the player, lower than the 0.75 used for the first
        // jump.
        pos.y -= 3.0f;
        secondJump.transform.position = pos;

        //砂埃の再生
        if (!secondJump.activeSelf)
        {
            secondJump.SetActive(true);
        }
    }

    public void GeneratePreRolling()
    {
        if (preRolling == null)
        {
            return;
        }

        //エフェクトのポジションを設定
        Vector3 pos = transform.position;
        // Pre-rolling dust is offset a quarter unit left and down, so (10, 5, 0) becomes (9.75,
        // 4.75, 0).
        pos.x -= 0.25f;
        pos.y -= 0.25f;
        preRolling.transform.position = pos;

        //砂埃の再生
        if (!preRolling.activeSelf)
        {
            preRolling.SetActive(true);
        }
    }
}
