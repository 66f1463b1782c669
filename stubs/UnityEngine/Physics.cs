// Stand-in for Unity's physics: box and sphere colliders, raycasts against enabled colliders in a
// layer mask, and OnTriggerEnter sent to both objects when an overlap with a trigger begins. No
// rigid bodies or collisions.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public abstract Bounds bounds { get; }
        internal abstract bool Raycast(Ray ray, float max, out float distance);

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                // Rotation is ignored and the box stays aligned to the world axes, unlike Unity,
                // whose bounds enclose the rotated box; Raycast below tests these same bounds.
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override bool Raycast(Ray ray, float max, out float distance)
        {
            Bounds b = bounds;
            float tmin = 0f, tmax = max;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f); } }

        internal override bool Raycast(Ray ray, float max, out float distance)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            distance = 0f;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            // A ray starting inside hits at distance 0, as in the box test when tmin stays 0,
            // unlike Unity, which does not detect a collider holding the ray's origin.
            if (t < 0f) t = q <= 0f ? 0f : -b + Mathf.Sqrt(disc);
            if (t < 0f || t > max) return false;
            distance = t;
            return true;
        }

        internal bool Overlaps(SphereCollider o)
        {
            float r = WorldRadius + o.WorldRadius;
            return (transform.TransformPoint(center) - o.transform.TransformPoint(o.center)).sqrMagnitude <= r * r;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            bool found = false;
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, maxDistance, out float d) && (!found || d < hit.distance))
                {
                    found = true;
                    // The normal is always the reversed ray direction here, unlike Unity's surface
                    // normal at the hit point.
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
                }
            }
            return found;
        }

        /// <summary>One physics step: overlaps that began since the last step send OnTriggerEnter.</summary>
        internal static void Step()
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Engine.Live<Collider>()) if (c.enabled) live.Add(c);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // No Rigidbody is needed here, unlike Unity, which sends trigger messages only
                    // if one of the objects has one; no exit or stay messages are sent.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
                    bool overlap = a is SphereCollider sa && b is SphereCollider sb ? sa.Overlaps(sb) : a.bounds.Intersects(b.bounds);
                    if (overlap) now.Add((a, b));
                }
            HashSet<(Collider, Collider)> before = touching;
            touching = now;
            foreach ((Collider a, Collider b) in now)
            {
                if (before.Contains((a, b))) continue;
                if (a.Live && b.Live) Engine.SendTrigger(a.gameObject, b);
                if (a.Live && b.Live) Engine.SendTrigger(b.gameObject, a);
            }
        }
    }
}
