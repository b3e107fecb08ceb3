// Stand-in for the Unity engine: ParticleSystem (play state only; no particles are made).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        // Like Unity, Play and Stop also act on the particle systems of the children.
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = false; }
    }
}
