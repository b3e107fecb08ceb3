/*
 * Works as an item box that a player picks up by touching it while it is visible. A pickup hides
 * the renderer, sets the player's item box timer to 5, and for the local player calls ItemBoxGet
 * on the ItemButton. Update retries setup and, while the box is hidden, shows it again after
 * waitingRevivalTime seconds.
 */
using UnityEngine;

public class ItemBoxController : MonoBehaviour {
    bool innerAwaked;
    float timer;
    BattleSceneController scene;
    ItemButton item;
    public float waitingRevivalTime = 0.5f;
    void OnEnable()
    {
        gameObject.SetActive(true);
        // An enabled box is made visible again if it was hidden when disabled.
        if (!gameObject.GetComponent<Renderer>().enabled)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
    }
    void OnDisable()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!innerAwaked)
        {
            return;
        }
        if (!gameObject.GetComponent<Renderer>().enabled)
        {
            return;
        }
        if (other.tag != "Player")
        {
            return;
        }
        var player = other.GetComponent<BattlePlayerController>();
        // A player whose CheckItemBoxTimer returns true is skipped; each pickup sets that player's
        // timer with 5.
        if (player.CheckItemBoxTimer())
        {
            return;
        }
        player.SetItemBoxTimer(5);
        timer = 0.0f;
        // The box hides for every player's pickup, remote ones included; only the local player's
        // pickup reaches ItemBoxGet.
        gameObject.GetComponent<Renderer>().enabled = false;
        if (!player.isMyPlayer)
        {
            return;
        }
        item.ItemBoxGet();
    }
    void Update()
    {
        // Update does not return here, so the revival countdown runs even before setup succeeds.
        if (!innerAwaked)
        {
            InnerAwake();
        }
        if (!gameObject.GetComponent<Renderer>().enabled)
        {
            timer += Time.deltaTime;
            // The timer restarts at each pickup, so with the default 0.5 the box reappears a
            // little over half a second later.
            if (timer > waitingRevivalTime)
            {
                gameObject.GetComponent<Renderer>().enabled = true;
            }
        }
    }
    void InnerAwake()
    {
        scene = RefCache.Get<BattleSceneController>("BattleSceneController");
        if (!scene)
        {
            return;
        }
        item = RefCache.Get<ItemButton>("ItemButton");
        if (!item)
        {
            return;
        }
        BattleParameter parameter = BattleParameter.instance;
        // The inspector value is kept unless BattleParameter supplies a positive time.
        if (parameter.itemBoxRevivalTime > 0.0f)
        {
            waitingRevivalTime = parameter.itemBoxRevivalTime;
        }
        innerAwaked = true;
    }
}
