/*
 * Launches players with springForce when they enter its trigger, and drives the Animator's
 * "action" and "reset" bools for the bounce. Update only finishes setup: InnerAwake caches the
 * Animator and raises the sprite's sorting order, and Initialize resets the animation and enables
 * the collider. Disabling clears initialized, so re-enabling runs Initialize again.
 */
using UnityEngine;

public class BattleSpringController : MonoBehaviour {
    /// <summary>
    /// Animator - バネアニメ
    /// </summary>
    Animator anime;
    /// <summary>
    /// 初めのスクリプト挿入時に一回呼ばれるか
    /// </summary>
    bool innerAwaked = false;
    /// <summary>
    /// 一ステージあたり一回呼ばれるか(Scene開始時など)
    /// </summary>
    bool initialized = false;
    public float springForce = 40.0f;
    void OnDisable()
    {
        initialized = false;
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
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!initialized)
        {
            return;
        }
        if (other.tag != "Player")
        {
            return;
        }
        // A Player-tagged collider is expected to carry a BattlePlayerController.
        var player = other.GetComponent<BattlePlayerController>();
        // When the player's springTrigger is set, the force is not applied again and the animation
        // is left as it is.
        if (player.springTrigger)
        {
            return;
        }
        player.Spring(springForce);
        anime.SetBool("action", true);
        anime.SetBool("reset", false);
    }
    /// <summary>
    /// Any collider leaving resets the animation, whatever its tag and whether or not setup has
    /// finished.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        anime.SetBool("action", false);
        anime.SetBool("reset", true);
    }
    /// <summary>
    /// ゲーム中最初に一回だけ呼ばれる処理
    /// </summary>
    void InnerAwake()
    {
        // If no Animator or SpriteRenderer is found, innerAwaked stays false and the lookup
        // repeats on the next frame.
        anime = anime ? anime : GetComponent<Animator>();
        if (!anime)
        {
            return;
        }
        var spriteRend = GetComponent<SpriteRenderer>();
        if (!spriteRend)
        {
            return;
        }
        spriteRend.sortingOrder = 10;
        innerAwaked = true;
    }
    /// <summary>
    /// 各所リセット
    /// シーン遷移やステージ遷移で一回だけ呼ばれる処理
    /// </summary>
    void Initialize()
    {
        anime.SetBool("action", false);
        anime.SetBool("reset", true);

        GetComponent<Collider2D>().enabled = true;

        initialized = true;
    }
}
