// Stand-in for the Unity engine's 2D physics, kept plain: bodies move by their velocity and gravity,
// stop against solid colliders by their bounds, and trigger overlaps send their messages by name.
// Queries answer by the colliders' bounds. It is not a rebuilt physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private bool m_IsKinematic;
        public float mass = 1;
        public float gravityScale = 1;
        public Vector2 velocity;
        internal Vector2 force;
        /// <summary>With a material, the body loses sideways speed to friction where it stands; without one it slides freely.</summary>
        public PhysicsMaterial2D sharedMaterial;

        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        /// <summary>Forces move only a dynamic body; a kinematic one ignores them.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        /// <summary>A sleeping body loses its velocity and the forces not yet applied.</summary>
        public void Sleep()
        {
            velocity = Vector2.zero;
            force = Vector2.zero;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        protected Vector3 Center => transform.TransformPoint(offset);
        protected Vector3 Scale => new Vector3(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y), 1);

        /// <summary>
        /// Every shape answers collisions, triggers and queries by these axis-aligned bounds,
        /// unlike Unity, which uses the collider's true shape; box, capsule and circle bounds also
        /// do not turn with the object's rotation.
        /// </summary>
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds => new Bounds(Center, Vector3.Scale(size, Scale));
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        public override Bounds bounds => new Bounds(Center, Vector3.Scale(size, Scale));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public override Bounds bounds => new Bounds(Center, Vector3.Scale(new Vector3(radius * 2, radius * 2, 0), Scale));
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };

        /// <summary>A copy of the points, as the engine hands out; set them back to change the shape.</summary>
        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = (Vector2[])value.Clone(); }

        public override Bounds bounds
        {
            get
            {
                var world = m_Points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
                float minX = world.Min(p => p.x), maxX = world.Max(p => p.x), minY = world.Min(p => p.y), maxY = world.Max(p => p.y);
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0));
            }
        }
    }

    /// <summary>A 3D collider; only the box shape is stood in for.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public class BoxCollider : Collider
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Collider> colliders3D = new List<Collider>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider, Collider)> touching3D = new HashSet<(Collider, Collider)>();
        static readonly int[] ignoredLayers = new int[32];

        /// <summary>Colliders on these two layers neither stop nor trigger each other.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        /// <summary>
        /// The same layer table also filters the 3D colliders' triggers here, while in Unity the
        /// Physics2D layer settings touch 2D physics only.
        /// </summary>
        static bool Collide(Component a, Component b) => (ignoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) == 0;

        internal static void Reset()
        {
            bodies.Clear();
            colliders.Clear();
            colliders3D.Clear();
            touching.Clear();
            touching3D.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
        }

        internal static void Register(Component c)
        {
            if (c is Rigidbody2D rb) bodies.Add(rb);
            if (c is Collider2D col) colliders.Add(col);
            if (c is Collider col3) colliders3D.Add(col3);
        }

        internal static void Unregister(Component c)
        {
            if (c is Rigidbody2D rb) bodies.Remove(rb);
            if (c is Collider2D col) colliders.Remove(col);
            if (c is Collider col3) colliders3D.Remove(col3);
        }

        static bool Live(Collider2D c) => c.isActiveAndEnabled;
        static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        internal static void Step(float dt)
        {
            foreach (var rb in bodies.ToArray())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (!rb.isKinematic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                }
                rb.force = Vector2.zero;
                rb.position += rb.velocity * dt;
                // Contacts found in Resolve send no OnCollisionEnter2D, OnCollisionStay2D or
                // OnCollisionExit2D messages, which Unity does send.
                if (!rb.isKinematic) Resolve(rb, dt);
            }
            SendTriggers();
        }

        /// <summary>Pushes a body out of the solid colliders it overlaps, along the shallower axis, and stops it on that axis.</summary>
        static void Resolve(Rigidbody2D rb, float dt)
        {
            var own = rb.gameObject.GetComponents<Collider2D>().Where(c => Live(c) && !c.isTrigger).ToArray();
            foreach (var mine in own)
            {
                foreach (var other in colliders.ToArray())
                {
                    if (!Live(other) || other.isTrigger || other.attachedRigidbody == rb || !Collide(mine, other)) continue;
                    Bounds a = mine.bounds, b = other.bounds;
                    if (!a.Intersects(b)) continue;
                    float pushUp = b.max.y - a.min.y, pushDown = a.max.y - b.min.y;
                    float pushRight = b.max.x - a.min.x, pushLeft = a.max.x - b.min.x;
                    float dy = pushUp <= pushDown ? pushUp : -pushDown;
                    float dx = pushRight < pushLeft ? pushRight : -pushLeft;
                    var v = rb.velocity;
                    if (Math.Abs(dy) <= Math.Abs(dx))
                    {
                        rb.position += new Vector2(0, dy);
                        if (v.y * dy < 0) v.y = 0;
                        // Friction comes from the body's material alone and only takes speed off
                        // while resting on something below, unlike Unity, where friction acts at
                        // every contact and also draws on the colliders' materials.
                        float slow = dy > 0 && rb.sharedMaterial != null ? rb.sharedMaterial.friction * -gravity.y * rb.gravityScale * dt : 0;
                        v.x = Math.Abs(v.x) <= slow ? 0 : v.x - Math.Sign(v.x) * slow;
                    }
                    else
                    {
                        rb.position += new Vector2(dx, 0);
                        if (v.x * dx < 0) v.x = 0;
                    }
                    rb.velocity = v;
                }
            }
        }

        static void SendTriggers()
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            var live = colliders.Where(Live).ToArray();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject || !Collide(a, b)) continue;
                    // No Rigidbody2D is required on either side, unlike Unity, which raises
                    // trigger messages only when at least one collider of the pair has a body.
                    var body = a.attachedRigidbody;
                    if (body != null && body == b.attachedRigidbody) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            }
            foreach (var pair in touching)
            {
                if (!now.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed) Send(pair.Item1, pair.Item2, "OnTriggerExit2D");
            }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair)) Send(pair.Item1, pair.Item2, "OnTriggerEnter2D");
                if (Live(pair.Item1) && Live(pair.Item2)) Send(pair.Item1, pair.Item2, "OnTriggerStay2D");
            }
            touching = now;

            var now3D = new HashSet<(Collider, Collider)>();
            var live3D = colliders3D.Where(c => c.isActiveAndEnabled).ToArray();
            for (int i = 0; i < live3D.Length; i++)
            {
                for (int j = i + 1; j < live3D.Length; j++)
                {
                    Collider a = live3D[i], b = live3D[j];
                    // Only OnTriggerEnter is sent for 3D pairs, with no stay or exit message, and
                    // no Rigidbody is needed, unlike Unity, which sends all three and needs a
                    // Rigidbody on one side.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Collide(a, b) && a.bounds.Intersects(b.bounds)) now3D.Add((a, b));
                }
            }
            foreach (var pair in now3D)
            {
                if (touching3D.Contains(pair)) continue;
                EngineHost.SendMessageToObject(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
                EngineHost.SendMessageToObject(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
            }
            touching3D = now3D;
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            EngineHost.SendMessageToObject(a.gameObject, message, b);
            EngineHost.SendMessageToObject(b.gameObject, message, a);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (var c in colliders)
            {
                if (!Live(c) || !InMask(c, layerMask)) continue;
                Bounds b = c.bounds;
                float nx = Mathf.Clamp(point.x, b.min.x, b.max.x), ny = Mathf.Clamp(point.y, b.min.y, b.max.y);
                if (Vector2.Distance(point, new Vector2(nx, ny)) <= radius) return c;
            }
            return null;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).ToArray();

        /// <summary>
        /// The angle argument is ignored, so the box never turns, unlike Unity, which sweeps the
        /// box rotated by that angle.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, size / 2, direction, distance, layerMask).FirstOrDefault();

        /// <summary>
        /// Sweeps a square of half size radius rather than a circle, so it can hit where Unity's
        /// circle sweep would pass by a corner.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, new Vector2(radius, radius), direction, distance, layerMask).FirstOrDefault();

        /// <summary>Sweeps a box of the given half size along the direction; hits come nearest first.</summary>
        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 halfSize, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in colliders)
            {
                if (!Live(c) || !InMask(c, layerMask)) continue;
                Bounds b = c.bounds;
                Vector2 min = (Vector2)b.min - halfSize, max = (Vector2)b.max + halfSize;
                if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y)
                {
                    // Starting inside: the hit is at the origin, facing out through the nearest side.
                    float left = origin.x - min.x, right = max.x - origin.x, down = origin.y - min.y, up = max.y - origin.y;
                    float least = Math.Min(Math.Min(left, right), Math.Min(down, up));
                    Vector2 normal = least == left ? Vector2.left : least == right ? Vector2.right : least == down ? Vector2.down : Vector2.up;
                    hits.Add(new RaycastHit2D { collider = c, point = origin, normal = normal, distance = 0 });
                    continue;
                }
                float tMin = 0, tMax = distance;
                Vector2 hitNormal = Vector2.zero;
                bool missed = false;
                for (int axis = 0; axis < 2 && !missed; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (Math.Abs(d) < 1e-6f)
                    {
                        if (o < lo || o > hi) missed = true;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                    if (near > tMin)
                    {
                        tMin = near;
                        hitNormal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d));
                    }
                    tMax = Math.Min(tMax, far);
                    if (tMin > tMax) missed = true;
                }
                if (!missed) hits.Add(new RaycastHit2D { collider = c, point = origin + dir * tMin, normal = hitNormal, distance = tMin });
            }
            return hits.OrderBy(h => h.distance);
        }
    }
}
