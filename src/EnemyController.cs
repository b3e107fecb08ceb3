/*
 * Runs the shared lifecycle and collision response of an enemy. Awake builds a state machine that
 * UpdateProxy ticks each frame. Construct waits for player, scene, camera and animator, then
 * copies the per-enemy settings out of constParameter. Refresh waits for the scene to be ready
 * again, Initialize restarts the default animation, and Run arms hitAction and deactivates the
 * enemy once it falls behind the camera. Trigger callbacks forward to hitAction, so HitOtherObject
 * settles damage, stomp or headbutt, awards score and fire points, rolls a sweets drop from
 * EnemyParameters and plays the defeat. OnEnable and OnDisable register and unregister with
 * UpdateProxy and EnemyContainers so pooled enemies can be reused.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

// 敵の共通基底
public class EnemyController : MonoBehaviourExtends
{
    /// <summary>
    /// Lifecycle states. Construct and Refresh wait for scene objects, Initialize resets the
    /// animation, Run is the only state with collisions armed, and Stop has no callbacks, so the
    /// enemy idles in it.
    /// </summary>
    protected enum State
    {
        Construct,
        Refresh,
        Initialize,
        Run,
        Stop,
    }

    /// <summary>
    /// For flying enemy types only, chooses how an airborne contact is resolved in HitOtherObject.
    /// Normal decides by whether the player is falling, Upper always counts as a stomp, and Lower
    /// always counts as a hit from below.
    /// </summary>
    public enum ReflectType
    {
        Normal,
        Upper,
        Lower,
    }

    public RunSetting.Enemy enemyType;
    public ReflectType reflect = ReflectType.Normal;
    public EnemyConstParameter constParameter;
    public Animator animator { get { return GetAnimator(); } }
    public SpriteRenderer sprite { get { return GetSpriteRenderer(); } }
    /// <summary>
    /// These read EnemyParameters on every access, so the table must be initialized and filled for
    /// enemyType before the first defeat.
    /// </summary>
    protected int scorePoint { get { return EnemyParameters.GetScore(enemyType); } }
    protected int firePoint { get { return EnemyParameters.GetFirePoint(enemyType); } }
    protected float dropRate { get { return EnemyParameters.GetDropRate(enemyType); } }

    protected StateMachine<State> stateMachine;
    /// <summary>
    /// Set only in RunEnter, and cleared on entering the other states and after a defeat. Trigger
    /// events outside Run, or after the first hit, are therefore ignored.
    /// </summary>
    protected Action<Collider2D> hitAction;
    protected bool constructed;
    protected bool refreshed;
    /// <summary>
    /// Distance in world x that the enemy may fall behind the camera before RunUpdate deactivates
    /// it.
    /// </summary>
    protected const float EnableRangeX = 24.0f;

    private Animator animator___;
    private SpriteRenderer sprite___;

    protected float hoppingForce;                   // 踏みつけた時に跳ねる強さ
    protected Vector2 dropItemVelocity;         // お菓子をドロップさせた時の初速度
    protected string defaultAnimeName;
    protected string deadAnimeName;
    protected Vector3 burstEffectPosition;
    protected Vector3 tackleEffectPosition;
    protected Vector3 stampEffectPosition;
    protected bool enableBurstEffect;
    protected bool enableTackleEffect;
    protected bool enableStampEffect;
    protected GameObject burstEffect;
    protected GameObject tackleEffect;
    protected GameObject stampEffect;
    protected GameObject[] dropSweetsList;

    private void Awake()
    {
        // ステートマシンを作る
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Construct, ConstructEnter, ConstructUpdate, ConstructExit);
        this.stateMachine.Add(State.Refresh, RefreshEnter, RefreshUpdate, null);
        this.stateMachine.Add(State.Initialize, InitializeEnter, InitializeUpdate, null);
        this.stateMachine.Add(State.Run, RunEnter, RunUpdate, null);
        this.stateMachine.Add(State.Stop, null, null, null);
        this.stateMachine.SetState(State.Construct);

        // 自身で更新を行う
        UpdateProxy.Add(UpdateImpl);

        // 有効な敵キャラクタのリストに登録
        EnemyContainers.Add(this);
    }

    /// <summary>
    /// Enter and stay both forward to hitAction, so a contact that begins before Run is still
    /// handled once the enemy reaches Run.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (this.hitAction != null)
        {
            this.hitAction(other);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (this.hitAction != null)
        {
            this.hitAction(other);
        }
    }

    private void OnEnable()
    {
        // 生成（Instantiate）での処理
        if (this.stateMachine != null)
        {
            // A pooled enemy that has finished Construct goes straight to Refresh and keeps the
            // settings it already copied.
            this.stateMachine.SetState(this.constructed ? State.Refresh : State.Construct);

            // 自身で更新を行う
            UpdateProxy.Add(UpdateImpl);

            // 有効な敵キャラクタのリストに登録
            EnemyContainers.Add(this);

            // 物理演算
            this.rigidbody2D.simulated = true;
        }
    }

    private void OnDisable()
    {
        // One Update here, before UpdateImpl is passed to UpdateProxy.Remove, gives the machine a
        // tick to process the switch to Stop, since it gets no further ticks while disabled.
        this.stateMachine.SetState(State.Stop);
        this.stateMachine.Update();

        // 自身で更新を行う
        UpdateProxy.Remove(UpdateImpl);

        // 有効な敵キャラクタのリストから除外
        EnemyContainers.Remove(this);

        // 物理演算
        this.rigidbody2D.simulated = false;

        // 非表示
        this.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // 自身で更新を行う
        UpdateProxy.Remove(UpdateImpl);

        // ステートマシンを廃棄
        this.stateMachine.Clear();
        this.stateMachine = null;
    }

    // 自身の更新
    private void UpdateImpl()
    {
        this.stateMachine.Update();
    }

    protected void ConstructEnter()
    {
        // 当たり判定を無効化
        this.hitAction = null;
    }

    protected void ConstructUpdate()
    {
        // オブジェクトがそろってない場合は初期化を待つ
        if (Util.AnyNull(new object[] { RunCommon.player, RunCommon.scene, RunCommon.camera, this.animator })) return;

        // シーン側の初期化
        if (!RunCommon.scene.initialized) return;

        // 追加情報の初期化
        this.hoppingForce = this.constParameter.hoppingForce;
        this.dropItemVelocity = this.constParameter.dropItemVelocity;
        this.defaultAnimeName = this.constParameter.defaultAnimeName;
        this.deadAnimeName = this.constParameter.deadAnimeName;
        this.burstEffectPosition = this.constParameter.burstEffectPosition;
        this.tackleEffectPosition = this.constParameter.tackleEffectPosition;
        this.stampEffectPosition = this.constParameter.stampEffectPosition;
        this.enableBurstEffect = this.constParameter.enableBurstEffect;
        this.enableTackleEffect = this.constParameter.enableTackleEffect;
        this.enableStampEffect = this.constParameter.enableStampEffect;
        // effectList is read by position as burst, tackle and stamp, so it must hold at least
        // three entries in that order.
        this.burstEffect = this.constParameter.dependencyObjects.effectList[0];
        this.tackleEffect = this.constParameter.dependencyObjects.effectList[1];
        this.stampEffect = this.constParameter.dependencyObjects.effectList[2];
        this.dropSweetsList = this.constParameter.dependencyObjects.sweetsList;

        // リフレッシュ（この時点で再生が行われて初期化シーケンスへ移行する）
        this.stateMachine.SetState(State.Refresh);
    }

    /// <summary>
    /// constructed becomes true only if the same readiness checks pass. If Construct is left early,
    /// for example through OnDisable's switch to Stop, it stays false and the next enable runs
    /// Construct again.
    /// </summary>
    protected void ConstructExit()
    {
        // オブジェクトがそろってない場合は初期化を待つ
        if (Util.AnyNull(new object[] { RunCommon.player, RunCommon.scene, RunCommon.camera, this.animator })) return;

        // シーン側の初期化
        if (!RunCommon.scene.initialized) return;

        // 完了
        this.constructed = true;
    }

    protected void RefreshEnter()
    {
        // 当たり判定を無効化
        this.hitAction = null;
    }

    protected void RefreshUpdate()
    {
        // シーンがなければ待つ
        if (RunCommon.scene == null) return;

        // モードが移行するのを待つ
        if (!this.refreshed && RunCommon.scene.resurrected)
        {
            this.refreshed = RunCommon.player != null;
            if (!this.refreshed) return;
        }

        // オブジェクトがそろってなければ初期化を待つ
        if (Util.AnyNull(new object[] { RunCommon.player, RunCommon.scene, RunCommon.camera, this.animator })) return;

        // 再生
        this.stateMachine.SetState(State.Initialize);
    }

    protected void InitializeEnter()
    {
        // 当たり判定を無効化
        this.hitAction = null;
    }

    /// <summary>
    /// Restarts defaultAnimeName at normal speed with a white tint, which undoes the defeat
    /// animation on a reused enemy, then moves on to Run.
    /// </summary>
    protected void InitializeUpdate()
    {
        // アニメの再生／停止
        this.animator.Play(this.defaultAnimeName);
        this.animator.speed = 1.0f;
        this.sprite.color = Color.white;

        // 再生
        this.stateMachine.SetState(State.Run);
    }

    protected void RunEnter()
    {
        // 当たり判定を有効化
        this.hitAction = HitOtherObject;
    }

    protected void RunUpdate()
    {
        // オブジェクトがそろってなければ初期化を待つ
        if (Util.AnyNull(new object[] { RunCommon.player, RunCommon.scene, RunCommon.camera, this.animator })) return;
        
        // 非活性化
        if (RunCommon.camera.transform.position.x - this.transform.position.x > EnableRangeX)
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs for each trigger enter and stay while in Run. Dash contact only plays a sound. Grounded
    /// contact damages the player unless this enemy type is marked invincible for them, and it
    /// returns without a defeat if the player then dies. Airborne contact is a stomp, or for flying
    /// types it may be a hit from below that pushes the player down. Each path that does not return
    /// early defeats the enemy.
    /// </summary>
    protected virtual void HitOtherObject(Collider2D other)
    {
        // プレイヤー以外だったら無視
        if (!other.tag.Equals("Player")) return;

        // プレイヤーの存在チェック
        PlayerController player = RunCommon.player;
        if (player == null) return;

        // プレイヤーが死亡していたら無視
        if (player.IsDead()) return;

        // ダッシュモードなら効果音だけ鳴らす
        if (player.isDashMode)
        {
            // 効果音
            AudioPlayer.PlaySE("Tackle");
        }
        // 地上にいる場合はダメージ
        else if (player.isGrounded)
        {
            // 敵の無敵状態で判定を変化させる
            bool isInvincibleEnemy = player.GetEnemyInvincible(this.enemyType);

            if (!isInvincibleEnemy)
            {
                player.Damage();
            }

            // エフェクトを出す
            this.InstantiateTackleEffect();
            
            // ダメージ以後に死亡することは許可する
            if (player.IsDead()) return;

            // 効果音
            AudioPlayer.PlaySE("Tackle");
        }
        else
        {
            // 上から踏みつけているか
            bool isUpper = !player.isGrounded;

            // 飛行中の敵か
            bool isFlyingEnemy = false;

            // フライングカラーの敵限定
            if (this.enemyType == RunSetting.Enemy.FlyingEnemy || this.enemyType == RunSetting.Enemy.FlyingRedEnemy || this.enemyType == RunSetting.Enemy.FlyingYellowEnemy)
            {
                // 通常なら下降してるかで判定
                if (this.reflect == ReflectType.Normal)
                {
                    isUpper = player.isFalling;
                }

                // 上からしか落ちてこないなら、上から踏む
                if (this.reflect == ReflectType.Upper)
                {
                    isUpper = true;
                }

                // 下からしか落ちてこないなら、下から攻撃
                if (this.reflect == ReflectType.Lower)
                {
                    isUpper = false;
                }

                // 上から踏みつけているかを反転して、下から攻撃判定へ
                isFlyingEnemy = !isUpper;
            }

            // 下から攻撃
            if (isFlyingEnemy)
            {
                // 効果音
                AudioPlayer.PlaySE("HeadButt");
                
                // A hit from below keeps the player's x velocity, sets y to -8 to send them back
                // down, and the enemy is still defeated below.
                Vector2 velocity = player.GetComponent<Rigidbody2D>().velocity;
                velocity.y = -8.0f;
                player.GetComponent<Rigidbody2D>().velocity = velocity;
            }
            // 踏みつけ処理を実行
            else if (isUpper)
            {
                // Non-flying enemies always reach here from the airborne branch, because isUpper
                // starts true whenever the player is not grounded.
                player.Hop(this.hoppingForce);

                // エフェクトを出す
                this.InstantiateStampEffect();
            }
        }

        // シーン取得
        RunSceneController scene = RunCommon.scene;
        
        // スコア加算
        scene.AddScore(this.scorePoint, string.Format("{0}(Enemy)", this.ToString()), this.enemyType);

        // 火の玉エネルギーを加算
        scene.AddFirePoint(this.firePoint);

        // お菓子をドロップ
        this.DropItem();

        // アニメの再生／停止
        this.animator.Play(deadAnimeName);

        this.InstantiateBurstEffect();

        // 物理演算
        // 途中で止まるのを防ぐため
        this.rigidbody2D.simulated = false;

        // 当たり判定削除
        this.hitAction = null;
    }

    protected void InstantiateTackleEffect()
    {
        // タックルエフェクトを無効化している場合
        if (!enableTackleEffect)
        {
            return;
        }

        // Takes an instance from the effect's pool and places it at the enemy position plus the
        // offset. An enemy at (10, 2, 0) with offset (0, 1, 0) gives (10, 3, 0).
        GameObject instance = PoolContainer.GetPool(tackleEffect).AllocateInstance();
        instance.transform.position = this.transform.position + tackleEffectPosition;
    }

    protected void InstantiateStampEffect()
    {
        // スタンプエフェクトを無効化している場合
        if (!enableStampEffect)
        {
            return;
        }

        GameObject instance = PoolContainer.GetPool(stampEffect).AllocateInstance();
        instance.transform.position = this.transform.position + stampEffectPosition;
    }

    protected void InstantiateBurstEffect()
    {
        // バーストエフェクトを無効化している場合
        if (!enableBurstEffect)
        {
            return;
        }

        GameObject instance = PoolContainer.GetPool(burstEffect).AllocateInstance();
        instance.transform.position = this.transform.position + burstEffectPosition;
    }

    // お菓子のドロップ処理
    protected void DropItem()
    {
        // 強化に応じてアップ
        float rate = this.dropRate + EffectUtil.GetValue(EffectBase.Type.RateUp_DropSweets, 100.0f);

        // 最大値をガード
        rate = Mathf.Min(rate, 100.0f);

        // 抽選
        if (Util.TrueOrFalse(rate / 100.0f))
        {
            // 重みに応じて選択
            int index = EnemyParameters.GetDropSweetsIndex(this.enemyType);
            // The chance is dropRate plus the sweets-drop bonus effect, capped at 100 and divided
            // by 100, so 30 plus 20 gives 0.5. An index of -1 means no weights were set for this
            // enemy type, so nothing drops. Otherwise the index follows the RunSetting.DropSweets
            // order used by SetDropWeight, so dropSweetsList must use that same order.
            if (index >= 0)
            {
                // 子要素に生成
                GameObject instance = PoolContainer.GetPool(this.dropSweetsList[index]).AllocateInstance();
                instance.transform.position = this.transform.position;

                // ドロップできるモノに対して初速度で放り投げる
                instance.GetComponent<Rigidbody2D>().velocity = this.dropItemVelocity;
            }
        }
    }

    /// <summary>
    /// Resolves the Animator once and caches it: first the base class's animator, else an Animator
    /// on a child named AnimationSprite. While none is found, the lookup repeats on each call, and
    /// ConstructUpdate waits until it succeeds.
    /// </summary>
    protected Animator GetAnimator()
    {
        // キャッシュから実体を取得する
        if (this.animator___ == null)
        {
            // 自身のコンポーネントから取得する
            if (base.animator != null)
            {
                this.animator___ = base.animator;
            }
            // 子要素から取得する
            else
            {
                Transform transform = this.transform.Find("AnimationSprite");
                if (transform != null)
                {
                    this.animator___ = transform.GetComponent<Animator>();
                }
            }
        }
        return this.animator___;
    }

    /// <summary>
    /// Caches the same way as GetAnimator: a SpriteRenderer on this object, else one on the
    /// AnimationSprite child.
    /// </summary>
    protected SpriteRenderer GetSpriteRenderer()
    {
        // キャッシュから実体を取得する
        if (this.sprite___ == null)
        {
            // 自身のコンポーネントから取得する
            this.sprite___ = GetComponent<SpriteRenderer>();
            if (this.sprite___ == null)
            {
                // 子要素から取得する
                Transform transform = this.transform.Find("AnimationSprite");
                if (transform != null)
                {
                    this.sprite___ = transform.GetComponent<SpriteRenderer>();
                }
            }
        }
        return this.sprite___;
    }
}
