// Stand-in for the Unity engine: Animator, AnimatorStateInfo, RuntimeAnimatorController.
// No clips exist, so the animator keeps the state it was told to play, its parameters and layer
// weights; a state's normalized time runs with game time at one second per cycle, scaled by speed.
// Where the code waits for a clip's animation events, the Player's prefab lines give them
// (clipEvents "Function@seconds,...", clipLoops): they are sent to the object's scripts as the
// clip's time (game time scaled by speed) passes them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float m_NormalizedTime;

        // Matches the state's name or its "Layer.State" path.
        public bool IsName(string name)
        {
            if (name == null || stateName == null) return false;
            return name == stateName || name.EndsWith("." + stateName) || stateName.EndsWith("." + name);
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return 1f; } }
        public bool loop { get { return false; } }
    }

    public class Animator : Behaviour
    {
        class LayerState
        {
            public int index;
            public string state;
            public float startTime;      // game time at which normalizedTime was `startNormalized`
            public float startNormalized;
            public float weight;
        }

        class Parameter
        {
            public string name;
            public object value;
        }

        // Lists (not dictionaries) so that Instantiate gives the copy its own state.
        List<LayerState> layers = new List<LayerState>();
        List<Parameter> parameters = new List<Parameter>();
        float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal string clipEvents;
        internal bool clipLoops;
        float clipTime;
        static readonly List<Animator> animators = new List<Animator>();

        public Animator() { animators.Add(this); }

        // Once a frame: the clip events each animator's time passed since the last frame.
        internal static void RunClipEvents()
        {
            animators.RemoveAll(a => !a);
            foreach (var a in animators.ToArray())
            {
                if (a.clipEvents == null || !a.isActiveAndEnabled) continue;
                var events = new List<KeyValuePair<string, float>>();
                foreach (var e in a.clipEvents.Split(','))
                    events.Add(new KeyValuePair<string, float>(e.Split('@')[0], float.Parse(e.Split('@')[1], System.Globalization.CultureInfo.InvariantCulture)));
                float length = events.Max(e => e.Value), from = a.clipTime, to = from + Time.deltaTime * a.m_Speed;
                foreach (var e in events)
                    if (from < e.Value && e.Value <= to) a.gameObject.SendMessage(e.Key);
                if (a.clipLoops && length > 0f && to >= length)
                {
                    to -= length;   // the clip starts again
                    foreach (var e in events)
                        if (e.Value <= to) a.gameObject.SendMessage(e.Key);
                }
                a.clipTime = to;
            }
        }

        static float Now { get { return Time.time; } }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                // Keep each layer's progress so far, then run on at the new speed.
                foreach (var l in layers) { l.startNormalized = Normalized(l); l.startTime = Now; }
                m_Speed = value;
            }
        }

        LayerState Layer(int layer)
        {
            if (layer < 0) layer = 0;
            var l = layers.Find(x => x.index == layer);
            if (l == null) layers.Add(l = new LayerState { index = layer, weight = layer == 0 ? 1f : 0f });
            return l;
        }

        float Normalized(LayerState l) { return l.startNormalized + (Now - l.startTime) * m_Speed; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        // Without a time, replaying the current state keeps its progress; a new state starts at 0.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var l = Layer(layer);
            bool same = l.state == stateName;
            l.state = stateName;
            if (!float.IsNegativeInfinity(normalizedTime)) { l.startNormalized = normalizedTime; l.startTime = Now; }
            else if (!same) { l.startNormalized = 0f; l.startTime = Now; }
        }

        // States last one second, so a fixed time equals a normalized time.
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Play(stateName, layer, fixedTime); }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = Layer(layerIndex);
            return new AnimatorStateInfo { stateName = l.state, m_NormalizedTime = l.state == null ? 0f : Normalized(l) };
        }

        public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }
        public float GetLayerWeight(int layerIndex) { return Layer(layerIndex).weight; }

        void Set(string name, object value)
        {
            var p = parameters.Find(x => x.name == name);
            if (p == null) parameters.Add(p = new Parameter { name = name });
            p.value = value;
        }

        T Get<T>(string name) { var p = parameters.Find(x => x.name == name); return p != null && p.value is T ? (T)p.value : default(T); }

        public void SetBool(string name, bool value) { Set(name, value); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { Set(name, value); }

        // Back to the default state: layers and parameters cleared.
        public void Rebind()
        {
            layers.Clear();
            parameters.Clear();
        }
    }
}
