// Stand-in for the engine's physics: colliders (box, sphere, capsule; a plain Collider is a point), Linecast and
// SphereCastAll against the enabled colliders of live objects, Rigidbody (moved by its velocity each fixed step by
// the host, no gravity or collision response), trigger entries, layers and layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Ignore (value 1) is not defined in this stub, unlike Unity's QueryTriggerInteraction.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }

    public struct LayerMask
    {
        // The project's layer table.
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enemy", "Corpses" };
        private int mask;

        public static implicit operator int(LayerMask mask) => mask.mask;
        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) m |= 1 << layer;
            }
            return m;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; set; }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            // A collider that already contains start is hit at distance 0 here, whereas Unity's
            // Linecast does not detect colliders that enclose its start point.
            return cast(start, 0f, d.normalized, d.magnitude, layerMask, queryTriggerInteraction).Any();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            cast(origin, radius, direction.normalized, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        // Sweeps a sphere along the ray against every collider. Each step moves the sphere forward by its clearance
        // from the collider's closest point, which never passes through it, until it touches or runs out of ray.
        private static IEnumerable<RaycastHit> cast(Vector3 origin, float radius, Vector3 dir, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Host.components.OfType<Collider>().ToArray())
            {
                if (!c.enabled || c.destroyed || !c.gameObject.live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !triggers) continue;
                float t = 0f;
                for (int i = 0; i < 200 && t <= maxDistance; i++)
                {
                    Vector3 p = origin + dir * t;
                    Vector3 closest = c.ClosestPoint(p);
                    float gap = Vector3.Distance(p, closest) - radius;
                    if (gap <= 1e-4f)
                    {
                        yield return new RaycastHit { collider = c, distance = t };
                        break;
                    }
                    t += gap;
                }
            }
        }

        // The pairs of colliders that overlapped at the last fixed step.
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Run by the host after the bodies move: a collider and a trigger collider that begin to overlap (one of their
        // objects holding a Rigidbody) each get OnTriggerEnter with the other's collider, once per entry.
        internal static void sendTriggers()
        {
            Collider[] all = Host.components.OfType<Collider>().Where(c => c.enabled && c.gameObject.live).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.gameObject.live || !b.gameObject.live) continue;
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null || !overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Only OnTriggerEnter is sent here, while Unity also sends OnTriggerStay while
                    // the pair overlaps and OnTriggerExit when it separates.
                    a.gameObject.SendMessage("OnTriggerEnter", b);
                    b.gameObject.SendMessage("OnTriggerEnter", a);
                }
            touching = now;
        }

        // Two convex shapes overlap when alternately taking the closest point of each to the other's meets a common point.
        private static bool overlap(Collider a, Collider b)
        {
            Vector3 p = b.bounds.center;
            for (int i = 0; i < 32; i++)
            {
                Vector3 q = a.ClosestPoint(p);
                p = b.ClosestPoint(q);
                if (Vector3.Distance(p, q) <= 1e-4f) return true;
            }
            return false;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The point of the collider nearest to the position (the position itself when inside).
        public virtual Vector3 ClosestPoint(Vector3 position) => transform.position;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal float scaled(float length)
        {
            Vector3 s = transform.lossyScale;
            return length * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
        internal static Vector3 toSphere(Vector3 position, Vector3 centre, float radius)
        {
            Vector3 d = position - centre;
            return d.magnitude <= radius ? position : centre + d.normalized * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position), min = center - size * 0.5f, max = center + size * 0.5f;
            return transform.TransformPoint(new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z)));
        }

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Vector3 ClosestPoint(Vector3 position) => toSphere(position, transform.TransformPoint(center), scaled(radius));
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * scaled(radius) * 2f);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        // The axis of the capsule: 0 = x, 1 = y, 2 = z.
        public int direction { get; set; } = 1;

        private void segment(out Vector3 a, out Vector3 b)
        {
            Vector3 axis = Vector3.zero;
            axis[direction] = Math.Max(0f, height * 0.5f - radius);
            a = transform.TransformPoint(center - axis);
            b = transform.TransformPoint(center + axis);
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            segment(out Vector3 a, out Vector3 b);
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(position - a, ab) / ab.sqrMagnitude) : 0f;
            // The radius is scaled by the largest of all three scale axes here, while Unity scales
            // a capsule's radius by the larger of the two axes across its direction only.
            return toSphere(position, a + ab * t, scaled(radius));
        }

        public override Bounds bounds
        {
            get
            {
                segment(out Vector3 a, out Vector3 b);
                Vector3 r = Vector3.one * scaled(radius);
                var box = new Bounds(a, Vector3.zero);
                box.Encapsulate(b);
                box.Encapsulate(box.min - r);
                box.Encapsulate(box.max + r);
                return box;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        internal void move(float dt)
        {
            if (isKinematic) return;
            transform.position += velocity * dt;
            float spin = angularVelocity.magnitude;
            if (spin > 0f) transform.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }
}
