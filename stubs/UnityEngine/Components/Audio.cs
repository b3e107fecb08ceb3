// Stand-in for the Unity engine: AudioSource and AudioClip. No sound is made; a source counts as
// playing from Play until its clip's length has passed (for ever when looping).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }

        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startTime;   // realtime at which the clip starts

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool spatialize { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                return loop || Time.realtimeSinceStartup - startTime < clip.length;
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.realtimeSinceStartup + delay;
        }

        // A one-shot plays over the source without changing its clip or state.
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop() { playing = false; }
    }
}
