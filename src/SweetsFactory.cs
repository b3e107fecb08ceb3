/*
 * Spawns a burst of random sweets from pooled prefabs above the camera once StartSweetsMode is
 * called. StartSweetsMode sets the count and the slice of the sweets array to pick from, and
 * spreads the spawns evenly over duration. Update emits one sweet per interval until the count is
 * used up and then ends the mode. Each spawn picks an index in [minID, maxID), makes that entry
 * the current prefab, and places a pooled instance at y 15, at a random x up to
 * startPositionInterval right of the camera.
 */
using UnityEngine;

public class SweetsFactory : MonoBehaviour {
    public GameObject prefabs;
    public GameObject[] sweets;
    BattleSweetsController battleSweets;
    BoxSweetsController boxSweets;
    bool innerAwake = false;
    bool sweetsMode = false;
    /// <summary>
    /// 初めて出す時に使う。
    /// 既に出した場合はこっちの参照を使用しない。
    /// </summary>
    GameObject instance;
    /// <summary>
    /// 初めて出す時に使う。
    /// 既に出した場合はこっちの参照を使用しない。
    /// </summary>
    PrefabPool pool;
    int factoryCount;
    float timer;
    public float startPositionInterval = 60f;
    public float duration = 10.0f;
    Vector3 startPosition = Vector3.zero;
    float factoryInterval = 0.5f;
    int minID;
    int maxID;
    BattleCameraController runCamera;
    void Update()
    {
        if (!innerAwake)
        {
            InnerAwake();
            return;
        }
        if (!sweetsMode)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer < factoryInterval)
        {
            return;
        }
        // The count is spent down to 0 inclusive, so count 5 spawns six sweets and ends the mode
        // one interval after the last.
        if (factoryCount >= 0)
        {
            SweetsCreate();
            factoryCount--;
            timer = 0f;
        }
        else
        {
            EndSweetsMode();
        }
    }
    void SweetsCreate()
    {
        // Random.Range with ints excludes maxID, so AllSweets picks from 0 to 10 and Cookie always
        // picks 6.
        int id = Random.Range(minID, maxID);
        // A null array entry leaves the previous prefab in use, and with no prefab at all nothing
        // spawns this interval.
        ChangeSweetsObject(sweets[id]);
        if (!prefabs)
        {
            return;
        }
        float x = Random.Range(runCamera.transform.position.x, runCamera.transform.position.x + startPositionInterval);
        startPosition = new Vector3(x, 15);
        pool = PoolContainer.GetPool(prefabs);
        instance = pool.AllocateInstance();
        // Instances are parented to the factory, while the position set next is in world space.
        instance.transform.parent = transform;
        instance.transform.position = startPosition;
    }
    public void ChangeSweetsObject(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        prefabs = obj;
    }
    public void StartSweetsMode(int count, BattleItemRatio.ItemID itemID)
    {
        factoryCount = count;
        ChangeSweetsID(itemID);
        timer = 0;
        // duration 10 and count 5 give one spawn every 2 seconds; count 0 makes the interval
        // infinite, so nothing spawns and the mode never ends by itself.
        factoryInterval = duration / count;
        sweetsMode = true;
    }
    void ChangeSweetsID(BattleItemRatio.ItemID itemID)
    {
        // An item ID not listed below leaves both bounds at 0, and Random.Range(0, 0) returns 0,
        // so sweets[0] is used.
        minID = 0;
        maxID = 0;
        switch (itemID)
        {
            case BattleItemRatio.ItemID.AllSweetsL:
            case BattleItemRatio.ItemID.AllSweetsS:
                minID = 0;
                maxID = 11;
                break;
            case BattleItemRatio.ItemID.ConfeitoL:
            case BattleItemRatio.ItemID.ConfeitoS:
                minID = 0;
                maxID = 3;
                break;
            case BattleItemRatio.ItemID.CandyL:
            case BattleItemRatio.ItemID.CandyS:
                minID = 3;
                maxID = 6;
                break;
            case BattleItemRatio.ItemID.CookieL:
            case BattleItemRatio.ItemID.CookieS:
                minID = 6;
                maxID = 7;
                break;
            case BattleItemRatio.ItemID.DonutL:
            case BattleItemRatio.ItemID.DonutS:
                minID = 7;
                maxID = 9;
                break;
            case BattleItemRatio.ItemID.CakeL:
            case BattleItemRatio.ItemID.CakeS:
                minID = 9;
                maxID = 11;
                break;
        }
    }
    public void EndSweetsMode()
    {
        sweetsMode = false;
    }
    void InnerAwake()
    {
        // Update does nothing but retry this lookup until the camera is found.
        runCamera = RefCache.Get<BattleCameraController>("CameraController");
        if (!runCamera)
        {
            return;
        }
        innerAwake = true;
    }
}
