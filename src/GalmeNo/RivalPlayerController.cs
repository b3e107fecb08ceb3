/*
 * Drives a rival runner's physics: it holds its horizontal velocity at a set speed, applies one or
 * two jumps on request, and switches animation through a four-state machine of grounded, first
 * jump, second jump and falling. SetID subscribes Jump to a per-rival topic and gives that same
 * topic to RivalAI, which publishes it, so jumps arrive here through that topic. jumpCount is set
 * as states are entered and left, and it decides which jump a request gets. SetLayerNo has to run
 * before Start, which moves the object onto that named layer.
 */
using System;
using Kuchen;
using UnityEngine;

namespace GalmeNo
{
    using Physics = UnityEngine.Physics2D;

    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(PlayerAnimation))]
    [RequireComponent(typeof(RivalAI))]
    public class RivalPlayerController : MonoBehaviour
    {
        PlayerAnimation anime;
        Rigidbody2D rigidbody2d;
        Transform groundCheck;

        StateMachine<PhysicsState> pstate;
        int jumpCount;

        Vector2 p0 = Vector2.zero;
        Vector2 p1 = Vector2.one;
        Collider2D[] hits = new Collider2D[1];

        string layerName;
        int groundLayer;

        const string JumpTopicFormat = "Rival.Jump:{0}";
        const float Jump1VelocityY = 27.5f;
        const float Jump2VelocityY = 23.8f;

        string jumpTopic { get; set; }
        float velocityX { get; set; }

        public bool isGrounded
        {
            get
            {
                return pstate.IsStateEquals(PhysicsState.Grounded);
            }
        }
        public bool isFalling
        {
            get
            {
                return pstate.IsStateEquals(PhysicsState.Falling);
            }
        }

        void Start()
        {
            groundLayer = LayerMask.GetMask("Ground", "PlayerCloud");
            gameObject.layer = LayerMask.NameToLayer(layerName);
            // For each of the 32 layers, collisions with this object's layer are ignored unless
            // that layer is in groundLayer, so the rival collides only with Ground and
            // PlayerCloud.
            for (int i = 0; i < 32; i++)
            {
                Physics.IgnoreLayerCollision(gameObject.layer, i, ((1 << i) & groundLayer) == 0);
            }

            anime = GetComponent<PlayerAnimation>();
            rigidbody2d = GetComponent<Rigidbody2D>();
            groundCheck = transform.Find("GroundCheck");

            pstate = new StateMachine<PhysicsState>();
            pstate.Add(PhysicsState.Grounded, GroundedEnter, GroundedUpdate, GroundedExit);
            pstate.Add(PhysicsState.Jumping1, Jumping1Enter, Jumping1Update);
            pstate.Add(PhysicsState.Jumping2, Jumping2Enter, Jumping2Update);
            pstate.Add(PhysicsState.Falling, FallingEnter, FallingUpdate);
            pstate.SetState(PhysicsState.Grounded);
        }

        void Update()
        {
            // While timeScale is zero or below, both the speed override and the state update are
            // skipped.
            if (Time.timeScale <= 0)
            {
                return;
            }

            var vec = rigidbody2d.velocity;
            // Re-imposes the configured horizontal speed every frame, writing velocity only when
            // it differs.
            if (vec.x != velocityX)
            {
                vec.x = velocityX;
                rigidbody2d.velocity = vec;
            }

            pstate.Update();
        }

        public void SetID(string id)
        {
            if (!string.IsNullOrEmpty(jumpTopic))
            {
                this.Unsubscribe(jumpTopic);
            }

            // Example: id "2" gives the topic Rival.Jump:2; any earlier topic was unsubscribed
            // above, so only one stays bound to Jump.
            jumpTopic = String.Format(JumpTopicFormat, id);
            this.Subscribe(jumpTopic, Jump);

            GetComponent<RivalAI>().SetJumpTopic(jumpTopic);
        }

        public void SetLayerNo(int no)
        {
            layerName = String.Format("Battle{0}", no);
        }

        public void SetVelocityX(float velocity)
        {
            velocityX = velocity;
        }

        void Jump()
        {
            // jumpCount 0 gives the 27.5 first jump and 1 gives the 23.8 second jump; at 2 the
            // request does nothing. Only the y component is replaced, which keeps the forced x
            // speed.
            if (jumpCount == 0)
            {
                var vec = rigidbody2d.velocity;
                vec.y = Jump1VelocityY;

                rigidbody2d.velocity = vec;
                pstate.SetState(PhysicsState.Jumping1);
            }
            else if (jumpCount == 1)
            {
                var vec = rigidbody2d.velocity;
                vec.y = Jump2VelocityY;

                rigidbody2d.velocity = vec;
                pstate.SetState(PhysicsState.Jumping2);
            }
        }

        void GroundedEnter()
        {
            anime.SetState(PlayerAnimation.State.Hurry);
            this.Publish<string>("Audio.Play.Single.SE", "Grounded");

            jumpCount = 0;
        }

        void GroundedUpdate()
        {
            if (!IsGrounded())
            {
                pstate.SetState(PhysicsState.Falling);
            }
        }

        /// <summary>
        /// Registered as Grounded's exit, this leaves one jump after leaving the ground; running
        /// off an edge into Falling therefore permits only the second jump.
        /// </summary>
        void GroundedExit()
        {
            jumpCount = 1;
        }

        void Jumping1Enter()
        {
            anime.SetState(PlayerAnimation.State.Jump);
        }

        void Jumping1Update()
        {
            // Stays in this state while still rising; once vertical velocity is zero or below, it
            // lands or starts falling.
            if (IsJumping())
            {
                return;
            }
            if (IsGrounded())
            {
                pstate.SetState(PhysicsState.Grounded);
                return;
            }
            pstate.SetState(PhysicsState.Falling);
        }

        void Jumping2Enter()
        {
            anime.SetState(PlayerAnimation.State.DoubleJump);
            jumpCount = 2;
        }

        void Jumping2Update()
        {
            if (IsJumping())
            {
                return;
            }

            if (IsGrounded())
            {
                pstate.SetState(PhysicsState.Grounded);
                return;
            }
            pstate.SetState(PhysicsState.Falling);
        }

        void FallingEnter()
        {
            anime.SetState(PlayerAnimation.State.Fall);
        }

        void FallingUpdate()
        {
            // Below y -32 the rival is destroyed.
            if (transform.position.y < -32f)
            {
                Destroy(gameObject);
            }

            if (IsGrounded())
            {
                pstate.SetState(PhysicsState.Grounded);
                return;
            }
        }

        bool IsJumping()
        {
            return rigidbody2d.velocity.y > 0;
        }

        bool IsGrounded()
        {
            // Checks a 1 by 1 area centred on GroundCheck: at (5, 2) the corners are (4.5, 1.5)
            // and (5.5, 2.5), limited to GroundCheck's z. One slot in hits suffices because only a
            // nonzero count matters.
            var position = groundCheck.position;
            p0.x = position.x - 0.5f;
            p0.y = position.y - 0.5f;
            p1.x = position.x + 0.5f;
            p1.y = position.y + 0.5f;

            return Physics.OverlapAreaNonAlloc(p0, p1, hits, groundLayer, position.z, position.z) > 0;
        }

        enum PhysicsState
        {
            Grounded,
            Jumping1,
            Jumping2,
            Falling,
        }
    }
}
