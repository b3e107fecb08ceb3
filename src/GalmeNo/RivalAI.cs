/*
 * Decides each frame whether the rival should jump, and if so publishes the topic handed in
 * through SetJumpTopic, which RivalPlayerController subscribes its jump handler to. IsNeedJump
 * reads the controller's grounded and falling flags and probes the level with 2D box casts from
 * just below the body. One cast runs forward to find walls, with its length scaled by horizontal
 * speed, and one runs downward to find floor. After a jump decided on the ground, waitFrame makes
 * the next WAIT calls return false.
 */
using Kuchen;
using UnityEngine;

namespace GalmeNo
{
    using Physics = UnityEngine.Physics2D;

    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(RivalPlayerController))]
    public class RivalAI : MonoBehaviour
    {
        /// <summary>
        /// Shared buffer for BoxCastNonAlloc; only whether the hit count is above zero is used.
        /// </summary>
        readonly RaycastHit2D[] hits = new RaycastHit2D[4];
        Vector2 BOX;
        int GROUND_LAYER, CLOUD_LAYER;
        int WAIT;
        float PARAM1;

        int hitsCount;
        float playerZ;
        int waitFrame;

        RivalPlayerController rival;
        Rigidbody2D rigidbody2d;

        public string jumpTopic { get; private set; }

        public void SetJumpTopic(string topic)
        {
            jumpTopic = topic;
        }

        void Start()
        {
            rival = GetComponent<RivalPlayerController>();
            rigidbody2d = GetComponent<Rigidbody2D>();
            GROUND_LAYER = LayerMask.GetMask("Ground");
            CLOUD_LAYER = LayerMask.GetMask("PlayerCloud");
            BOX = new Vector2(1.4f, 3.2f);
            WAIT = 3;
            PARAM1 = 0.21f;
        }

        void Update()
        {
            if (Time.time > 0f && IsNeedJump())
            {
                this.Publish(jumpTopic);
            }
        }

        bool IsNeedJump()
        {
            // While waitFrame is positive, each call only counts it down, so with WAIT at 3 a
            // grounded jump is followed by three frames with no check.
            if(waitFrame > 0)
            {
                waitFrame--;
                return false;
            }

            var p = new Vector2(transform.position.x, transform.position.y - 0.35f);
            var velocity = rigidbody2d.velocity;
            // The forward probe length scales with horizontal speed: at velocity.x 10 the wall
            // cast reaches 10 * 0.21 = 2.1 units.
            float vecX = velocity.x * PARAM1;
            playerZ = transform.position.z;

            if (rival.isGrounded)
            {
                //法線
                if (IsHitBox(p, Vector2.right, vecX, GROUND_LAYER))
                {
                    waitFrame = WAIT;
                    return true;
                }

                //地形
                p.x += vecX;
                // Shifts the origin ahead by the same distance and casts 32 units down onto ground
                // or cloud; no hit means a gap ahead, so the result is a jump.
                bool result = !IsHitBox(p, Vector2.down, 32f, GROUND_LAYER | CLOUD_LAYER);
                if(result)
                {
                    waitFrame = WAIT;
                }
                return result;
            }
            else if (!rival.isFalling)
            {
                // When rising with nothing below, jump if a cloud lies within 8 units above or the
                // probe point has dropped below y 0.
                if (!IsHitBox(p, Vector2.down, 32f, GROUND_LAYER | CLOUD_LAYER))
                {
                    if (IsHitBox(p, Vector2.up, 8f, CLOUD_LAYER))
                    {
                        return true;
                    }

                    if (p.y < 0f)
                    {
                        return true;
                    }
                }
            }
            else if (rival.isFalling)
            {
                //法線
                if (IsHitBox(p, Vector2.right, vecX, GROUND_LAYER))
                {
                    return true;
                }

                //地形
                if (!IsHitBox(p, Vector2.down, 32f, GROUND_LAYER | CLOUD_LAYER))
                {
                    if (IsHitBox(p, Vector2.up, 8f, CLOUD_LAYER))
                    {
                        return true;
                    }
                    else
                    {
                        // With no floor beneath, a downward speed beyond 24 also forces a jump,
                        // before the height check.
                        if(velocity.y < -24f)
                        {
                            return true;
                        }

                        if (p.y < 0f)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        bool IsHitBox(Vector2 origin, Vector2 direction, float distance, int layer)
        {
            // Both depth limits are playerZ, so only colliders at the rival's own z count; the box
            // is BOX (1.4 by 3.2) with no rotation.
            hitsCount = Physics.BoxCastNonAlloc(origin, BOX, 0f, direction, hits, distance, layer, playerZ, playerZ);
            return hitsCount > 0;
        }
    }
}
