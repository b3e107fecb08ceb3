// Stand-in for the Unity engine: 2D physics types (Rigidbody2D, colliders, effector, Physics2D).
// There is no collision: colliders keep what callers set and queries hit nothing; bodies only move by
// their velocity, under gravity when dynamic (Simulate, each fixed step).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }

    public sealed class Rigidbody2D : Component
    {
        /// <summary>
        /// WakeUp and Sleep set this, but Simulate never reads it, so a sleeping body keeps moving.
        /// In Unity a sleeping body stays still until it is woken.
        /// </summary>
        bool awake = true;
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        public Rigidbody2D() { bodies.Add(this); }

        // One fixed step of motion for every live, active, simulated body that is not static.
        internal static void Simulate(float dt)
        {
            bodies.RemoveAll(b => !b);
            foreach (var b in bodies.ToArray())
            {
                if (!b.simulated || b.bodyType == RigidbodyType2D.Static || !b.gameObject.activeInHierarchy) continue;
                if (b.bodyType == RigidbodyType2D.Dynamic) b.velocity += Physics2D.gravity * b.gravityScale * dt;
                if (b.velocity != Vector2.zero) b.position += b.velocity * dt;
            }
        }

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }
        public bool useFullKinematicContacts { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 position
        {
            get { var t = transform; return t != null ? (Vector2)t.position : Vector2.zero; }
            set { var t = transform; if (t != null) t.position = new Vector3(value.x, value.y, t.position.z); }
        }

        public void WakeUp() { awake = true; }
        public void Sleep() { awake = false; }
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
        public float friction { get; set; } = 0.4f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Effector2D : Behaviour
    {
        public bool useColliderMask { get; set; }
        public int colliderMask { get; set; } = -1;
    }

    public sealed class PlatformEffector2D : Effector2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // Collision matrix between the 32 layers: bit j of ignored[i] set = layers i and j do not collide.
        static readonly int[] ignored = new int[32];

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 >= 32 || layer2 < 0 || layer2 >= 32) throw new System.ArgumentException("layer numbers must be between 0 and 31");
            if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
            else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignored[layer1] & (1 << layer2)) != 0; }

        /// <summary>
        /// This returns a hit with a null collider, which converts to false; Unity reports the
        /// first collider crossed.
        /// </summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return new RaycastHit2D(); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return new RaycastHit2D(); }

        /// <summary>
        /// This writes nothing into results or hits, so the arrays keep what they held before.
        /// Unity fills them with the colliders found.
        /// </summary>
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask, float minDepth, float maxDepth) { return 0; }

        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask, float minDepth, float maxDepth) { return 0; }
    }
}
