/*
 * Works as a sensor: when the local player's collider enters it, it shows a guide marker, waits
 * appearTime seconds, and then places a pooled meteor instance ahead of the camera.
 * OnTriggerEnter2D arms the state by setting hit, spawnTime and a random height. Update keeps the
 * guide following the camera until that time arrives, then calls Spawn and hides the guide.
 * ReleaseInstance returns the current instance to its inactive state, and ClearGuide cancels a
 * pending spawn while the guide is showing.
 */
using UnityEngine;

public class BattleMeteoSensorController : MonoBehaviour {
    public GameObject prefabs;
    public string targetTag = "Player";
    public float appearTime = 1.5f;
    public float guidePositionX = 17.5f;
    public float spawnY = 0;
    public Transform guide;
    GameObject instance;
    float spawnTime;
    bool spawned;
    bool hit;
    float randomY;
    bool innerAwaked = false;
    bool initialized = false;
    BattleSceneController scene;
    BattleCameraController runCamera;
    void OnEnable()
    {
        initialized = false;
    }
    void OnDisable()
    {

    }
    void Update()
    {
        if (!innerAwaked)
        {
            InnerAwake();
            return;
        }
        if (!initialized)
        {
            Initialize();
            return;
        }
        // Nothing happens until a trigger has armed the sensor; once spawned is true, Update does
        // no further work for that trigger.
        if (!hit)
        {
            return;
        }
        if (!spawned)
        {
            if (Time.time >= spawnTime)
            {
                Spawn();
                guide.gameObject.SetActive(false);
            }
            else
            {
                // Until spawn time, the guide stays guidePositionX to the right of the camera, at
                // the sensor's height plus spawnY plus randomY.
                var pos = guide.transform.position;
                pos.x = runCamera.transform.position.x + guidePositionX;
                pos.y = transform.position.y + spawnY + randomY;
                guide.transform.position = pos;
            }
            return;
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!initialized)
        {
            return;
        }
        if (!scene.initialized)
        {
            return;
        }
        if (other.tag != targetTag)
        {
            return;
        }
        var player = other.gameObject.GetComponent<BattlePlayerController>();
        // Other tagged colliders without a BattlePlayerController, and players that are not the
        // local player, are ignored.
        if (!player || !player.isMyPlayer)
        {
            return;
        }
        if (scene.gameModeType == (int)BattleSceneController.ModeType.RUN)
        {
            AudioPlayer.PlaySE("Alert");
        }
        // Entering again re-arms the sensor and pushes the spawn back; at Time.time 10 with
        // appearTime 1.5, Spawn runs at 11.5.
        spawnTime = Time.time + appearTime;
        spawned = false;
        hit = true;
        guide.gameObject.SetActive(true);
        if (spawnY == 0)
        {
            // A random height is chosen only when spawnY is 0; otherwise randomY keeps whatever
            // value it already had.
            randomY = Random.Range(2f, 12f);
        }
    }
    void InnerAwake()
    {
        // Both lookups are retried each frame until they succeed, and the ?? keeps references
        // already found.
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
        innerAwaked = true;
    }
    void Initialize()
    {
        hit = false;
        spawned = false;
        instance = null;
        GetComponent<Renderer>().enabled = false;
        guide.gameObject.SetActive(false);
        initialized = true;
    }
    void Spawn()
    {
        // The meteor starts 21 units right of the camera, at the sensor's own y and z.
        Vector3 position = runCamera.transform.position;
        position.x += 21;
        position.y = transform.position.y;
        position.z = transform.position.z;
        // An instance still held from an earlier trigger is reused; the pool is asked only when
        // none is held.
        if (!instance)
        {
            var pool = PoolContainer.GetPool(prefabs);
            instance = pool.AllocateInstance();
            // Parenting to the sensor makes the localPosition edit below relative to the sensor.
            instance.transform.parent = transform;
        }
        if (!instance.activeSelf)
        {
            instance.SetActive(true);
        }
        instance.transform.position = position;
        // The world position is read back as a local position so that only y is replaced, with
        // randomY or spawnY counted from the sensor.
        position = instance.transform.localPosition;
        if (spawnY == 0)
        {
            position.y = randomY;
        }
        else
        {
            position.y = spawnY;
        }
        instance.transform.localPosition = position;
        spawned = true;
    }
    public void ReleaseInstance()
    {
        // Dropping the reference makes the next Spawn allocate a fresh instance from the pool.
        if (!instance)
        {
            return;
        }
        if (instance.activeSelf)
        {
            instance.SetActive(false);
        }
        instance = null;
    }
    public void ClearGuide()
    {
        if (guide.gameObject.activeSelf)
        {
            guide.gameObject.SetActive(false);
            // Marking the spawn as done stops Update from spawning for the trigger that showed
            // this guide.
            spawned = true;
        }
    }
}
