/*
 * Flies a rocket sprite in from the left of the camera, holds it near the player with a sine bob,
 * and flies it back out on request. Other code drives it in order: SetDistance and
 * RunWaitStartTime set its parameters, RunStart starts a countdown into the fly-in, RunFinish
 * starts the fly-out, and PlayerDeadStateChange hands the sprite to physics. Each position is an
 * offset added to the camera position every frame, so the rocket follows the camera while it
 * moves.
 */
using UnityEngine;

public class AdultRunController : MonoBehaviourExtends
{
    private enum State
    {
        Initialize,
        Wait,
        SetUpTime,
        StartRocket,
        RunRocket,
        FinishRocket,
        PlayerDead,
    }
    
    /// <summary>private フィールド.</summary>
    private Transform cameraTransform;
    private float waitStartTime;
    private float angle;
    private float distance;
    private float elpsedTime;

    /// <summary>
    /// Camera-relative offsets filled in by StartRocketEnter: defaultPosition is the point the
    /// rocket enters from and leaves to, and endPosition is the point it holds at.
    /// </summary>
    private Vector3 defaultPosition = Vector3.zero;
    private Vector3 endPosition = Vector3.zero;
    private float radius = 2.0f;

    private StateMachine<State> stateMachine = new StateMachine<State>();

    /// <summary>public プロパティ.</summary>
    public int adult_id { get; set; }
    public EffectBase.Type effect_id { get; set; }

    protected void Awake()
    {
        this.stateMachine.Add(State.Initialize, InitializeEnter, InitializeUpdate);
        // Wait has no handlers, so the rocket stays put until RunStart. PlayerDead has only an
        // enter step, so nothing repositions the rocket after it.
        this.stateMachine.Add(State.Wait);
        this.stateMachine.Add(State.SetUpTime, null, SetUpTimeUpdate);
        this.stateMachine.Add(State.StartRocket, StartRocketEnter, StartRocketUpdate);
        this.stateMachine.Add(State.RunRocket, RunRocketEnter, RunRocketUpdate);
        this.stateMachine.Add(State.FinishRocket, FinishRocketEnter, FinishRocketUpdate);
        this.stateMachine.Add(State.PlayerDead, PlayerDeadEnter);
        this.stateMachine.SetState(State.Initialize);
    }

    protected void Update()
    {
        // A zero delta, as when time is paused, skips the update so that neither the timers nor
        // the per-update bob angle advance.
        if (Time.deltaTime > 0.0f)
        {
            this.stateMachine.Update();
        }
    }

    void InitializeEnter()
    {
        // With effectSetting 0 the state jumps to Wait before the camera lookup. Otherwise gravity
        // is zeroed so the Rigidbody2D does not pull the sprite down while its position is written
        // directly.
        if (GameData.effectSetting == 0)
        {
            this.stateMachine.SetState(State.Wait);
            return;
        }
        else
        {
            GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        }
        
    }

    void InitializeUpdate()
    {
        // Retries every frame until the scene and camera are available, because the later states
        // read the camera transform.
        if (Util.AnyNull(RunCommon.scene, RunCommon.camera))
        {
            return;
        }

        this.cameraTransform = RunCommon.camera.transform;
        this.stateMachine.SetState(State.Wait);
    }

    void SetUpTimeUpdate()
    {
        // Counts down the value from RunWaitStartTime. With 3.0 the fly-in starts about three
        // seconds after RunStart; if it was never set it is 0, and the first update moves on.
        this.waitStartTime -= Time.deltaTime;
        if (this.waitStartTime > 0)
        {
            return;
        }
        this.stateMachine.SetState(State.StartRocket);
    }

    void StartRocketEnter()
    {
        // With distance 5 the rocket starts at x -30 and settles at x -5, both 2 units above the
        // camera.
        defaultPosition = new Vector3(-25.0f - distance, 2.0f, 0.0f);
        endPosition = new Vector3(-distance, 2.0f, 0.0f);
        Vector3 position = this.defaultPosition + this.cameraTransform.position;
        position.z = 0;
        this.transform.position = position;
        this.elpsedTime = 0.0f;
    }
    void StartRocketUpdate()
    {
        // Progress is elpsedTime / 10, so the fly-in takes 10 seconds. The sine adds up to plus or
        // minus radius, 2 units, of vertical bob.
        Vector3 position = Easing.Apply(this.defaultPosition, this.endPosition, this.elpsedTime / 10.0f, Easing.Type.OutCubic);
        position.y += Mathf.Sin(this.angle / 3) * this.radius;
        position += this.cameraTransform.position;
        position.z = 0;
        this.transform.position = position;
        this.elpsedTime += Time.deltaTime;
        // The angle grows per update, not per second. At 0.065 with angle / 3, one bob cycle takes
        // about 290 updates.
        this.angle += 0.065f;
        if (this.elpsedTime < 10.0f)
        {
            return;
        }
        this.stateMachine.SetState(State.RunRocket);
    }

    void RunRocketEnter()
    {

    }

    void RunRocketUpdate()
    {
        Vector3 position = endPosition;
        position.y += Mathf.Sin(this.angle / 3) * this.radius;
        position += this.cameraTransform.position;
        position.z = 0;
        this.transform.position = position;
        this.angle += 0.065f;
    }

    void FinishRocketEnter()
    {
        Vector3 position = endPosition + this.cameraTransform.position;
        position.z = 0;
        this.transform.position = position;
        this.elpsedTime = 0.0f;
        SpriteRenderer renderer = this.gameObject.GetComponent<SpriteRenderer>();
        renderer.sortingLayerName = "Default";
        renderer.sortingOrder = 2;
        // A child named RocketEffect must exist. Moving both sprites to the Default layer with
        // orders 2 and 1 keeps the rocket drawn above its effect.
        Transform effect = this.transform.Find("RocketEffect");
        SpriteRenderer effectRenderer = effect.GetComponent<SpriteRenderer>();
        effectRenderer.sortingLayerName = "Default";
        effectRenderer.sortingOrder = 1;
    }

    void FinishRocketUpdate()
    {
        // Reverses the fly-in over 10 seconds with linear easing and a smaller angle step, then
        // deactivates the object.
        Vector3 position = Easing.Apply(this.endPosition, this.defaultPosition, this.elpsedTime / 10.0f, Easing.Type.Linear);
        position.y += Mathf.Sin(this.angle / 3) * this.radius;
        position += this.cameraTransform.position;
        position.z = 0;
        this.transform.position = position;
        this.elpsedTime += Time.deltaTime;
        this.angle += 0.055f;
        if (this.elpsedTime < 10.0f)
        {
            return;
        }
        ActiveFalse();
    }

    void PlayerDeadEnter()
    {
        var ground = RunCommon.ground;
        if (ground == null)
        {
            return;
        }

        // Positioning by this script stops here. The body moves by physics at the ground's
        // horizontal speed, with gravity still off if InitializeEnter disabled it.
        GetComponent<Rigidbody2D>().velocity = new Vector2(ground.velocityX, 0);
    }

    /// <summary>
    /// プレイヤーが死んだ場合の挙動の切り替え
    /// </summary>
    public void PlayerDeadStateChange()
    {
        this.stateMachine.SetState(State.PlayerDead);
    }

    /// <summary>
    /// このオブジェクトを非アクティブにします.
    /// </summary>
    public void ActiveFalse()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 走行開始を知らせます.
    /// </summary>
    public void RunStart()
    {
        this.stateMachine.SetState(State.SetUpTime);
    }

    public void RunFinish()
    {
        this.stateMachine.SetState(State.FinishRocket);
    }

    public void RunWaitStartTime(float time)
    {
        this.waitStartTime = time;
    }

    public void SetDistance(float dist)
    {
        this.distance = dist;
    }
}
