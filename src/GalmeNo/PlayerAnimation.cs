/*
 * Plays per-character animator states named from a cosplay prefix, switching only when a different
 * State is requested. Initialize fetches the animator and builds the name table, so it must run
 * before Start and the first Update. SetState only records the request; Update replays it each
 * frame until the animator reports that state, then marks it current.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalmeNo
{
    [RequireComponent(typeof(Animator))]
    public class PlayerAnimation : MonoBehaviour
    {
        Animator animator;
        Dictionary<string, string> animations;
        /// <summary>
        /// current starts as Dead while next defaults to Run, the first enum value, so the first
        /// unpaused Update plays Run unless SetState chose another state.
        /// </summary>
        State current = State.Dead, next;
        Type type;

        public enum Type
        {
            Player,
            Rival,
            Shadow,
        }

        public enum State
        {
            Run,
            Fever,
            Hurry,
            Dash,
            Jump,
            Hop,
            Fall,
            DoubleJump,
            Rolling,
            HoldOn,
            Spin,
            Dead,
            Invincible,
        }

        void Start()
        {
            switch (type)
            {
                case Type.Player:
                    break;
                case Type.Rival:
                    animator.SetLayerWeight(2, 0.5f);
                    break;
                case Type.Shadow:
                    animator.SetLayerWeight(3, 0.5f);
                    break;
            }
        }

        void Update()
        {
            // While paused, a requested state waits and is played once time resumes.
            if (Time.timeScale <= 0)
            {
                return;
            }

            if (current == next)
            {
                return;
            }

            var name = animations[next.ToString()];
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(name))
            {
                current = next;
                return;
            }

            animator.PlayInFixedTime(name, 0, 0);
        }

        public void Initialize(string cosplayName, Type playerType)
        {
            animator = GetComponent<Animator>();
            animations = new Dictionary<string, string>();
            foreach (var state in System.Enum.GetNames(typeof(State)))
            {
                var head = state.Substring(0, 1).ToLower();
                var tail = state.Substring(1);
                // The first letter is lowercased, so DoubleJump with prefix P becomes
                // "P@doubleJump".
                animations[state] = $"{cosplayName}@{head}{tail}";
            }
            type = playerType;
        }

        public void SetState(State state)
        {
            next = state;
        }
    }
}
