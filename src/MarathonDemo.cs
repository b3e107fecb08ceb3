/*
 * Runs a character across the screen for three seconds with a rocket effect attached, then
 * destroys it. Awake makes the body kinematic and places it at the start point. Start launches two
 * coroutines: one forces the dash animation, and the other loads the effect, waits for the shared
 * camera and scene, and drives the movement.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(Animator))]
public class MarathonDemo : MonoBehaviour
{
    Vector3 start = new Vector3(-24, 3, 0);
    Vector3 end = new Vector3(34, 3, 0);
    const float PlaySeconds = 3;

    void Awake()
    {
        var rigidbody = GetComponent<Rigidbody2D>();
        rigidbody.bodyType = RigidbodyType2D.Kinematic;
        rigidbody.useFullKinematicContacts = true;
        transform.position = start;
    }

    void Start()
    {
        StartCoroutine("SetDash");
        StartCoroutine("OnUpdate");
    }

    IEnumerator OnUpdate()
    {
        // ロケットエフェクトを生成する
        var handler = Resources.LoadAsync<GameObject>("Prefabs/GameEffects/PlayerRocketEffect");
        yield return new WaitUntil(() => handler.isDone);
        var rocketEffect = (GameObject)Instantiate(handler.asset as GameObject);
        rocketEffect.transform.SetParent(transform);
        rocketEffect.transform.localPosition = Vector3.zero;
        yield return null;
        var playerSprite = this.transform.Find("SpriteBase/Sprite").GetComponent<SpriteRenderer>();
        var effectSprite = rocketEffect.transform.Find("Sprite").GetComponent<SpriteRenderer>();
        effectSprite.sortingLayerName = playerSprite.sortingLayerName;
        // The effect uses the player's sorting layer with an order one lower, so it draws behind
        // the player sprite.
        effectSprite.sortingOrder = playerSprite.sortingOrder - 1;

        // Camera & Sceneの有効化を待つ
        yield return new WaitWhile(() => RunCommon.camera == null);
        yield return new WaitWhile(() => RunCommon.scene == null);
        yield return new WaitUntil(() => RunCommon.scene.initialized);

        var cameraTransform = RunCommon.camera.transform;
        var startTime = Time.time;
        var endTime = startTime + PlaySeconds;
        while (Time.time < endTime)
        {
            var elapsed = Time.time - startTime;
            var ratio = elapsed / PlaySeconds;
            var position = Easing.Apply(start, end, ratio, Easing.Type.Linear);

            // 縦振動用のオフセット
            position.y += 3 * Mathf.Cos((elapsed + 0.5f) * Mathf.PI);

            // カメラに追従
            position.x += cameraTransform.position.x;
            // start and end are offsets from the camera, so the path stays in view while the
            // camera moves.
            position.y += cameraTransform.position.y;

            transform.position = position;
            yield return null;
        }
        Destroy(this.gameObject);
    }

    IEnumerator SetDash()
    {
        var animator = GetComponent<Animator>();
        // Drops the first five characters, the length of "Demo:", so an object named "Demo:Foo"
        // plays "Foo@dash".
        var name = this.name.Substring("Demo:".Length) + "@dash";
        while (animator.GetCurrentAnimatorStateInfo(0).IsName(name) == false)
        {
            animator.PlayInFixedTime(name, 0, 0);
            yield return null;
        }
    }
}
