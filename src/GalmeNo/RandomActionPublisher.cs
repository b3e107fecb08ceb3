/*
 * Runs an endless coroutine that waits a random time between minWaitSeconds and maxWaitSeconds,
 * then publishes either the jump topic with JumpVelocity or the spin topic with SpinSeconds,
 * choosing between them with Util.TrueOrFalse(0.7f).
 */
using Kuchen;
using UnityEngine;

namespace GalmeNo
{
    public class RandomActionPublisher : MonoBehaviour
    {
        public float minWaitSeconds;
        public float maxWaitSeconds = 1.0f;

        void Start()
        {
            StartCoroutine(Execution());
        }

        System.Collections.IEnumerator Execution()
        {
            float waitSeconds = 0;

            while (true)
            {
                // A new delay is drawn on every loop; with the defaults 0 and 1.0, each delay
                // falls between 0 and 1 second.
                waitSeconds = UnityEngine.Random.Range(minWaitSeconds, maxWaitSeconds);
                yield return new WaitForSeconds(waitSeconds);

                if (Util.TrueOrFalse(0.7f))
                {
                    this.Publish(JumpTopic, JumpVelocity);
                }
                else
                {
                    this.Publish(SpinTopic, SpinSeconds);
                }
            }
        }

        const string JumpTopic = "Player.Jump";
        const float JumpVelocity = 27.5f;

        const string SpinTopic = "Player.Spin";
        const float SpinSeconds = 2.5f;
    }
}
