/*
 * Raises a sprite character above a fixed base point with its own gravity model and picks its
 * animation from that motion. Messages on the "Player.Jump" and "Player.Spin" topics drive Jump
 * and Spin with a float value. Each Update, the physics step updates a height and a velocity, and
 * the animation step reads them to choose a clip.
 */
using Kuchen;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GalmeNo
{
    [RequireComponent(typeof(Animator))]
    public class GachaPlayerController : MonoBehaviour
    {
        public Vector3 basePosition = Vector3.zero;

        public float gravityScale;
        /// <summary>
        /// Scaled world gravity, read fresh on every use; with Physics2D gravity of -9.81 and
        /// gravityScale 2 this is -19.62.
        /// </summary>
        float gravityY => Physics2D.gravity.y * gravityScale;
        float movementY;
        float velocityY;

        [HideInInspector]
        public string cosplayName;

        Animator animator;
        Dictionary<string, string> animationName;

        bool isSpinning;

        const string JumpTopic = "Player.Jump";
        const string SpinTopic = "Player.Spin";

        void Start()
        {
            InitializePhysics2D();
            InitializeAnimation();
            this.Subscribe<float>(JumpTopic, Jump);
            this.SubscribeAndStartCoroutine<float>(SpinTopic, Spin);
        }

        void Update()
        {
            UpdatePhysics2D();
            UpdateAnimation();
        }

        void Jump(float velocity)
        {
            velocityY = velocity + (gravityY * Time.deltaTime);
        }

        IEnumerator Spin(float seconds)
        {
            isSpinning = true;
            yield return new WaitForSeconds(seconds);
            isSpinning = false;
        }

        void InitializePhysics2D()
        {
            velocityY = 0;
            movementY = 0;
            basePosition = transform.position;
        }

        void UpdatePhysics2D()
        {
            // Both values at zero is the resting state, so no gravity is applied until Jump sets a
            // velocity.
            if(velocityY == 0 && movementY == 0) {} else
            {
                velocityY += gravityY * Time.deltaTime;
                movementY += velocityY * Time.deltaTime;
                // Falling below the ground ends the jump and puts the character back in the
                // resting state.
                if (movementY < 0)
                {
                    velocityY = 0;
                    movementY = 0;
                }
            }

            // The position is rebuilt from basePosition every frame, so any other change to this
            // transform's position is overwritten.
            Vector3 _position = basePosition;
            _position.y += movementY;

            transform.position = _position;
        }

        void InitializeAnimation()
        {
            animator = GetComponent<Animator>();
            animationName = new Dictionary<string, string>
            {
                { "@run", cosplayName + "@run" },
                { "@jump", cosplayName + "@jump" },
                { "@fall", cosplayName + "@fall" },
                { "@spin", cosplayName + "@spin" },
            };
        }

        void UpdateAnimation()
        {
            string _name = isSpinning ? "@spin" : "@run";
            if (movementY > 0)
            {
                if (velocityY > 0)
                {
                    _name = "@jump";
                }
                else
                {
                    _name = "@fall";
                }
            }
            // Playing only when the state differs keeps the current clip from restarting every
            // frame.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationName[_name]))
            {
                animator.PlayInFixedTime(animationName[_name], 0, 0);
            }
        }
    }
}
