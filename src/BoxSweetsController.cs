/*
 * Flies a one-shot sweet from the spot where it was enabled toward a randomly blurred goal offset
 * over duration seconds, spinning three turns, and lets one player collect it. Initialize records
 * the start and picks the goal, and Update moves it linearly. Update deactivates it when the path
 * ends, when ExiterTrigger passes it, or when it falls below y -32. Either trigger callback calls
 * CatchByPlayer, which spawns effects and gives sound and fire points to the local player. It then
 * deactivates the box whoever caught it.
 */
using UnityEngine;

public class BoxSweetsController : MonoBehaviour {
    public SweetsBase.SweetsType sweetsType;
    public SEType seType;
    /// <summary>
    /// Player獲得時に出現する演出
    /// </summary>
    public Sprite[] effects;
    [Range(0, 100)]
    public float additionalEffectsRate;
    public Sprite[] additionalEffects;
    float elapsed;
    public int addFirePoint = 1;
    public float duration = 1.0f;
    public float goalPositionBlur = 10.0f;
    public Vector3 goalPosition = new Vector3(-30f, -20f);
    /// <summary>
    /// Stays null until the first Initialize captures the inspector goal, so the blur is always
    /// applied to that first value.
    /// </summary>
    Vector3? baseGoalPosition = null;
    Vector3 startPosition = Vector3.zero;
    bool initialized = false;
    bool innerAwake = false;
    bool hitTrigger = false;
    BattleSceneController scene;
    ObjectFollower exiterTrigger;
    BattleCameraController runCamera;
    void OnEnable()
    {
        initialized = false;
        gameObject.SetActive(true);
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
        if (exiterTrigger.transform.position.x > transform.position.x)
        {
            gameObject.SetActive(false);
            return;
        }
        if (transform.position.y < -32)
        {
            gameObject.SetActive(false);
        }
        // With duration 1 and elapsed 0.5, t is 0.5, putting the box at start plus half of
        // goalPosition and rotated 540 degrees.
        float t = elapsed / duration;
        // Deactivation here does not end the frame, so the box is still placed once with t
        // slightly above 1.
        if (t > 1.0f)
        {
            gameObject.SetActive(false);
        }

        // goalPosition is an offset from startPosition, so the path ends at startPosition +
        // goalPosition.
        Vector3 position = Easing.Apply(Vector3.zero, goalPosition, t, Easing.Type.Linear) + startPosition;
        position.z = 0.0f;
        transform.position = position;

        float spinz = Easing.Apply(0.0f, 1080.0f, t, Easing.Type.Linear);
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, spinz);

        elapsed += Time.deltaTime;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (hitTrigger) {
            return;
        }
        if (!initialized)
        {
            return;
        }
        if (other.tag != "Player")
        {
            return;
        }
        // hitTrigger is set before catching so an Enter and a Stay in the same frame cannot both
        // award the box; Initialize clears it again on reuse.
        hitTrigger = true;
        var player = other.GetComponent<BattlePlayerController>();
        CatchByPlayer(player);
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (hitTrigger)
        {
            return;
        }
        if (!initialized)
        {
            return;
        }
        if (other.tag != "Player")
        {
            return;
        }
        hitTrigger = true;
        var player = other.GetComponent<BattlePlayerController>();
        CatchByPlayer(player);
    }
    void InnerAwake()
    {
        scene = scene ?? RefCache.Get<BattleSceneController>("BattleSceneController");
        if (!scene)
        {
            return;
        }
        runCamera = runCamera ?? RefCache.Get<BattleCameraController>("CameraController");
        if (!runCamera)
        {
            return;
        }
        exiterTrigger = exiterTrigger ?? RefCache.Get<ObjectFollower>("ExiterTrigger");
        if (!exiterTrigger)
        {
            return;
        }
        // innerAwake is set before the master data lookup, so a missing "sweets_base" row keeps
        // the inspector's addFirePoint.
        innerAwake = true;
        var sweetsData = (SweetsBase)GameData.masterData.GetList("sweets_base").Find((d) => int.Parse(d["id"]) == (int)sweetsType);
        if (sweetsData == null)
        {
            return;
        }
        addFirePoint = sweetsData.add_fire_point;
    }
    void Initialize()
    {
        hitTrigger = false;
        elapsed = 0.0f;
        startPosition = transform.position;
        // goalPosition is offset from the original goal on every reuse.
        if (baseGoalPosition == null)
        {
            baseGoalPosition = goalPosition;
        }
        // The goal lands anywhere within goalPositionBlur of the base; an insideUnitCircle value
        // of (0.5, -0.2) with blur 10 gives (-25, -22, 0) from the default (-30, -20).
        Vector2 random = Random.insideUnitCircle * goalPositionBlur;
        goalPosition = new Vector3(random.x, random.y) + baseGoalPosition.Value;
        initialized = true;
    }
    void CatchByPlayer(BattlePlayerController player)
    {
        // For a dead player the method returns with hitTrigger still set, so the box cannot be
        // caught again until Initialize runs.
        if (player.IsDead())
        {
            return;
        }
        if (player.effect.particle.enabled)
        {
            var instance = player.effect.particle;
            for (int i = effects.Length - 1; i >= 0; i--)
            {
                instance.Generate(effects[i]);
            }
            // additionalEffectsRate is a percentage turned into a count out of 10000; a rate of 5
            // gives 500, a 5% chance.
            int value = Mathf.FloorToInt(additionalEffectsRate * 100);
            if (Random.Range(0, 10000) < value)
            {
                instance.Generate(additionalEffects[Random.Range(0, additionalEffects.Length)]);
            }
        }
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
        // Any player's catch removes the box, but only the local player scored above.
        gameObject.SetActive(false);
        hitTrigger = false;
    }
}
