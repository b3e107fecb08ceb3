// Stand-in for Kuchen (kyubuns/Kuchen), the string-topic publish/subscribe library the game's
// components talk over. Written from how the game's files call it (see README, "Stand-ins").
//
// Behaviour:
// - Publish delivers synchronously, before it returns, in Subscriber registration order and then
//   subscription order; publishes from inside a callback are delivered at once (nested).
// - A subscription topic is a pattern: "prefix.*" matches every topic beginning with "prefix.",
//   anything else matches only the same topic.
// - Arguments are passed by position: a missing one arrives as default(T), extra ones are
//   ignored, one of another type is converted where Convert can (numbers, enums) else default(T).
// - The extension methods keep one Subscriber per GameObject; its subscriptions end when the
//   GameObject is destroyed (not when it is deactivated or a single component is removed).
// - Subscribe / Unsubscribe / Mute / Unmute take effect at once, also during a delivery: the
//   delivery in progress runs over a snapshot, skipping subscriptions removed or muted meanwhile
//   and not calling ones added meanwhile. So ModalController's Mute(Modal.Open) inside its own
//   Open really keeps nested Modal.Open publishes from re-entering it, as its comment says.
//   A .Once() subscription is removed just before its callback runs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Kuchen
{
    /// <summary>A set of subscriptions; the extension methods keep one per GameObject.</summary>
    public class Subscriber : IDisposable
    {
        internal static readonly List<Subscriber> all = new List<Subscriber>();

        internal readonly GameObject owner; // null: lives until Dispose
        internal readonly List<Subscription> subscriptions = new List<Subscription>();
        internal readonly HashSet<string> muted = new HashSet<string>();
        bool disposed;

        public Subscriber() : this(null) { }

        internal Subscriber(GameObject owner)
        {
            this.owner = owner;
            all.Add(this);
        }

        internal bool IsAlive
        {
            get { return !disposed && (ReferenceEquals(owner, null) || owner); }
        }

        public SubscribeEventChain Subscribe(string topic, Action callback)
        {
            return Add(topic, (t, args) => callback());
        }

        public void Unsubscribe(string topic)
        {
            foreach (var s in subscriptions)
            {
                if (s.pattern == topic) s.removed = true;
            }
            subscriptions.RemoveAll(s => s.removed);
        }

        public void Dispose()
        {
            disposed = true;
            foreach (var s in subscriptions) s.removed = true;
            subscriptions.Clear();
            all.Remove(this);
        }

        internal SubscribeEventChain Add(string topic, Action<string, object[]> callback)
        {
            var s = new Subscription(this, topic, callback);
            subscriptions.Add(s);
            return new SubscribeEventChain(s);
        }

        internal void Remove(Subscription s)
        {
            s.removed = true;
            subscriptions.Remove(s);
        }

        internal static Subscriber Of(MonoBehaviour behaviour)
        {
            var go = behaviour.gameObject;
            foreach (var sub in all)
            {
                if (ReferenceEquals(sub.owner, go)) return sub;
            }
            return new Subscriber(go);
        }

        internal static int Deliver(string topic, object[] args)
        {
            // Subscribers whose GameObject is gone are dropped here.
            for (int i = all.Count - 1; i >= 0; i--)
            {
                if (!all[i].IsAlive) all[i].Dispose();
            }
            var snapshot = new List<Subscription>();
            foreach (var sub in all)
            {
                foreach (var s in sub.subscriptions)
                {
                    if (Matches(s.pattern, topic)) snapshot.Add(s);
                }
            }
            int called = 0;
            foreach (var s in snapshot)
            {
                if (s.removed || !s.owner.IsAlive || s.owner.muted.Contains(s.pattern)) continue;
                if (s.once) s.owner.Remove(s);
                s.callback(topic, args);
                called++;
            }
            return called;
        }

        static bool Matches(string pattern, string topic)
        {
            if (pattern == topic) return true;
            return pattern.EndsWith(".*") && topic.StartsWith(pattern.Substring(0, pattern.Length - 1), StringComparison.Ordinal);
        }
    }

    public class Subscription
    {
        internal readonly Subscriber owner;
        internal readonly string pattern;
        internal readonly Action<string, object[]> callback;
        internal bool once;
        internal bool removed;

        internal Subscription(Subscriber owner, string pattern, Action<string, object[]> callback)
        {
            this.owner = owner;
            this.pattern = pattern;
            this.callback = callback;
        }
    }

    /// <summary>What Subscribe returns; .Once() makes the subscription end after its first call.</summary>
    public class SubscribeEventChain
    {
        internal readonly Subscription[] subscriptions;

        internal SubscribeEventChain(params Subscription[] subscriptions)
        {
            this.subscriptions = subscriptions;
        }
    }

    public static class SubscribeEventOnce
    {
        public static SubscribeEventChain Once(this SubscribeEventChain chain)
        {
            foreach (var s in chain.subscriptions) s.once = true;
            return chain;
        }
    }

    /// <summary>Publishing without a component.</summary>
    public static class Publisher
    {
        public static int Publish(string topic)
        {
            return Subscriber.Deliver(topic, new object[0]);
        }

        public static int Publish<T1>(string topic, T1 arg1)
        {
            return Subscriber.Deliver(topic, new object[] { arg1 });
        }

        public static int Publish<T1, T2>(string topic, T1 arg1, T2 arg2)
        {
            return Subscriber.Deliver(topic, new object[] { arg1, arg2 });
        }
    }

    public static class GameObjectExtension
    {
        public static int Publish(this MonoBehaviour behaviour, string topic)
        {
            return Publisher.Publish(topic);
        }

        public static int Publish<T1>(this MonoBehaviour behaviour, string topic, T1 arg1)
        {
            return Publisher.Publish(topic, arg1);
        }

        public static int Publish<T1, T2>(this MonoBehaviour behaviour, string topic, T1 arg1, T2 arg2)
        {
            return Publisher.Publish(topic, arg1, arg2);
        }

        public static SubscribeEventChain Subscribe(this MonoBehaviour behaviour, string topic, Action callback)
        {
            return Subscriber.Of(behaviour).Add(topic, (t, a) => callback());
        }

        public static SubscribeEventChain Subscribe(this MonoBehaviour behaviour, string[] topics, Action callback)
        {
            var sub = Subscriber.Of(behaviour);
            var list = new List<Subscription>();
            foreach (var topic in topics)
            {
                list.AddRange(sub.Add(topic, (t, a) => callback()).subscriptions);
            }
            return new SubscribeEventChain(list.ToArray());
        }

        public static SubscribeEventChain Subscribe<T1>(this MonoBehaviour behaviour, string topic, Action<T1> callback)
        {
            return Subscriber.Of(behaviour).Add(topic, (t, a) => callback(Arg<T1>(a, 0)));
        }

        public static SubscribeEventChain Subscribe<T1, T2>(this MonoBehaviour behaviour, string topic, Action<T1, T2> callback)
        {
            return Subscriber.Of(behaviour).Add(topic, (t, a) => callback(Arg<T1>(a, 0), Arg<T2>(a, 1)));
        }

        public static SubscribeEventChain SubscribeWithTopic<T1>(this MonoBehaviour behaviour, string topic, Action<string, T1> callback)
        {
            return Subscriber.Of(behaviour).Add(topic, (t, a) => callback(t, Arg<T1>(a, 0)));
        }

        public static SubscribeEventChain SubscribeAndStartCoroutine(this MonoBehaviour behaviour, string topic, Func<IEnumerator> callback)
        {
            return Subscriber.Of(behaviour).Add(topic, (t, a) => behaviour.StartCoroutine(callback()));
        }

        public static SubscribeEventChain SubscribeAndStartCoroutine<T1>(this MonoBehaviour behaviour, string topic, Func<T1, IEnumerator> callback)
        {
            return Subscriber.Of(behaviour).Add(topic, (t, a) => behaviour.StartCoroutine(callback(Arg<T1>(a, 0))));
        }

        public static SubscribeEventChain SubscribeAndStartCoroutine<T1, T2>(this MonoBehaviour behaviour, string topic, Func<T1, T2, IEnumerator> callback)
        {
            return Subscriber.Of(behaviour).Add(topic, (t, a) => behaviour.StartCoroutine(callback(Arg<T1>(a, 0), Arg<T2>(a, 1))));
        }

        public static void Unsubscribe(this MonoBehaviour behaviour, string topic)
        {
            Subscriber.Of(behaviour).Unsubscribe(topic);
        }

        public static void Mute(this MonoBehaviour behaviour, string topic)
        {
            Subscriber.Of(behaviour).muted.Add(topic);
        }

        public static void Unmute(this MonoBehaviour behaviour, string topic)
        {
            Subscriber.Of(behaviour).muted.Remove(topic);
        }

        /// <summary>
        /// For `yield return`: resumes (at the earliest on the next frame) once the topic is
        /// published, or when timeout seconds have passed; a timeout of 0 waits for ever.
        /// </summary>
        public static Coroutine WaitForMessage(this MonoBehaviour behaviour, string topic, float timeout = 0f)
        {
            return behaviour.StartCoroutine(WaitFor(behaviour, topic, timeout));
        }

        static IEnumerator WaitFor(MonoBehaviour behaviour, string topic, float timeout)
        {
            bool received = false;
            var sub = Subscriber.Of(behaviour);
            var chain = sub.Add(topic, (t, a) => received = true);
            float start = Time.time;
            do
            {
                yield return null;
            } while (!received && (timeout <= 0f || Time.time - start < timeout));
            sub.Remove(chain.subscriptions[0]);
        }

        static T Arg<T>(object[] args, int index)
        {
            if (args == null || index >= args.Length || args[index] == null) return default(T);
            object value = args[index];
            if (value is T) return (T)value;
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum) return (T)Enum.ToObject(type, Convert.ToInt64(value));
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                    return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            return default(T);
        }
    }
}
