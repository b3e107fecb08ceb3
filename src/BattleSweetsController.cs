using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown as a collectible sweet that each player slot can collect once, after which the renderer is
/// hidden and the sweet revives after waitingRevivalTime seconds. Both trigger callbacks pass new
/// players to CatchByPlayer, which spawns effect sprites on the player. For the local player it
/// also plays a size-based sound in RUN mode and adds fire points to the scene. Update deactivates
/// the sweet once ExiterTrigger passes it horizontally or it falls below y -32. hitTimer grows only
/// while the sweet is hidden, so after the first catch other players have overTime seconds to
/// collect it too.
/// </summary>
public class BattleSweetsController : MonoBehaviour {
    public SweetsBase.SweetsType sweetsType;
    public SEType seType;
    /// <summary>
    /// Player獲得時に出現する演出
    /// </summary>
    public Sprite[] effects;
    [Range(0, 100)]
    public float additionalEffectsRate;
    public Sprite[] additionalEffects;
    /// <summary>
    /// The renderer's enabled state is read fresh on every access and serves as the "available"
    /// flag.
    /// </summary>
    bool rendererFlag
    {
        get { return gameObject.GetComponent<Renderer>().enabled; }
    }
    bool initialized = false;
    bool innerAwake = false;
    bool isDropSweets = false;
    BattleSceneController scene;
    ObjectFollower exiterTrigger;
    float timer;
    public float hitTimer;
    public int addFirePoint = 1;
    /// <summary>
    /// hitTimer用判定用
    /// </summary>
    public float overTime = 0.2f;
    /// <summary>
    /// Defaults to 8 seconds and is replaced by BattleParameter's value when that is positive.
    /// </summary>
    float waitingRevivalTime = 8f;
    /// <summary>
    /// Slots of players that have collected this sweet since it last revived.
    /// </summary>
    List<int> hittedSlot = new List<int>();
    void OnEnable()
    {
        initialized = false;
        // A sweet taken from the pool hidden is made visible again.
        if (!rendererFlag)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
    }
    void OnDisable()
    {
        transform.position = Vector3.zero;
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    void Update()
    {
        if (!innerAwake)
        {
            InnerAwake();
            return;
        }
        if (!initialized)
        {
            Initialize();
            return;
        }
        if (Time.timeScale == 0)
        {
            return;
        }
        // Once the exit trigger's x is past this sweet, the sweet is left behind and removed.
        if (exiterTrigger.transform.position.x > transform.position.x)
        {
            gameObject.SetActive(false);
            return;
        }
        if (!rendererFlag)
        {
            // For example, a second player touching the sweet 0.1 seconds after the first still
            // collects it, while one touching it at 0.3 seconds is rejected by the default
            // overTime of 0.2.
            hitTimer += Time.deltaTime;
            timer += Time.deltaTime;
            // Revival clears the slot list and hitTimer; timer stops growing once visible and is
            // restarted by the next catch.
            if (timer > waitingRevivalTime)
            {
                hitTimer = 0.0f;
                hittedSlot.Clear();
                gameObject.GetComponent<Renderer>().enabled = true;
            }
        }
        if (transform.position.y < -32)
        {
            gameObject.SetActive(false);
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // This check runs before initialization; Initialize resets hitTimer to 0.
        if (hitTimer > overTime)
        {
            return;
        }
        if (!initialized)
        {
            return;
        }
        if (other.tag == "Player")
        {
            var player = other.GetComponent<BattlePlayerController>();
            // The slot is recorded before catching, and CatchByPlayer removes it again for a dead
            // player so that player can collect later.
            if (hittedSlot.Contains(player.slot))
            {
                return;
            }
            hittedSlot.Add(player.slot);
            CatchByPlayer(player);
        }
    }
    /// <summary>
    /// Stay covers players who are already overlapping when the sweet is enabled or revives, since
    /// Enter does not fire again for them.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (hitTimer > overTime)
        {
            return;
        }
        if (!initialized)
        {
            return;
        }
        if (other.tag == "Player")
        {
            var player = other.GetComponent<BattlePlayerController>();
            if (hittedSlot.Contains(player.slot))
            {
                return;
            }
            hittedSlot.Add(player.slot);
            CatchByPlayer(player);
        }
    }
    void InnerAwake()
    {
        scene = scene ?? RefCache.Get<BattleSceneController>("BattleSceneController");
        if (!scene)
        {
            return;
        }
        exiterTrigger = exiterTrigger ?? RefCache.Get<ObjectFollower>("ExiterTrigger");
        if (!exiterTrigger)
        {
            return;
        }
        BattleParameter parameter = BattleParameter.instance;
        if (parameter.sweetsRevivalTime > 0.0f)
        {
            waitingRevivalTime = parameter.sweetsRevivalTime;
        }
        isDropSweets = false;
        isDropSweets = isDropSweets || sweetsType == SweetsBase.SweetsType.DropSweetsLv1;
        isDropSweets = isDropSweets || sweetsType == SweetsBase.SweetsType.DropSweetsLv2;
        isDropSweets = isDropSweets || sweetsType == SweetsBase.SweetsType.DropSweetsLv3;
        isDropSweets = isDropSweets || sweetsType == SweetsBase.SweetsType.DropSweetsLv4;
        // innerAwake is set before the master data lookup, so a missing entry keeps the
        // inspector's addFirePoint and the lookup is not retried.
        innerAwake = true;
        // Rows of "sweets_base" are matched by their "id" column, parsed as an int, against the
        // numeric value of sweetsType.
        var sweetsData = (SweetsBase)GameData.masterData.GetList("sweets_base").Find((d) => int.Parse(d["id"]) == (int)sweetsType);
        if (sweetsData == null)
        {
            return;
        }
        addFirePoint = sweetsData.add_fire_point;
    }
    void Initialize()
    {
        hitTimer = 0;
        hittedSlot.Clear();
        initialized = true;
    }
    void CatchByPlayer(BattlePlayerController player)
    {
        if (player.IsDead())
        {
            hittedSlot.Remove(player.slot);
            return;
        }
        if (player.effect.particle.enabled)
        {
            var instance = player.effect.particle;
            // Effect sprites are generated in reverse array order.
            for (int i = effects.Length - 1; i >= 0; i--)
            {
                instance.Generate(effects[i]);
            }
            // The 0 to 100 percent rate is scaled to parts of 10000; a rate of 12.5 gives 1250,
            // and Random.Range(0, 10000) returns 0 to 9999, so the chance is 12.5%.
            int value = Mathf.FloorToInt(additionalEffectsRate * 100);
            if (Random.Range(0, 10000) < value)
            {
                instance.Generate(additionalEffects[Random.Range(0, additionalEffects.Length)]);
            }
        }
        // Only the local player gets the sound and fire points, but every player's catch hides the
        // sweet.
        if (player.isMyPlayer)
        {
            if (scene.gameModeType == (int)BattleSceneController.ModeType.RUN)
            {
                switch (seType) {
                    case SEType.S:
                        AudioPlayer.PlaySingleSE("SweetsS");
                        break;
                    case SEType.M:
                        AudioPlayer.PlaySingleSE("SweetsM");
                        break;
                    case SEType.L:
                        AudioPlayer.PlaySingleSE("SweetsL");
                        break;
                    case SEType.LL:
                        AudioPlayer.PlaySingleSE("SweetsLL");
                        break;
                    default:
                        break;
                }
            }
            scene.AddFirePoint(addFirePoint);
            scene.CountUpObject(ToString());
        }
        // Each catch, including later ones inside the overTime window, restarts the revival
        // countdown; hitTimer keeps counting.
        gameObject.GetComponent<Renderer>().enabled = false;
        timer = 0f;
    }
}
