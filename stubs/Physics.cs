// Stand-in for UnityEngine's colliders, trigger messages, raycasts, Ray, Plane and LayerMask (spheres only).
// This is not UnityEngine: a small plain reimplementation for a console host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual Vector3 WorldCenter { get { return transform.position; } }
        internal virtual float WorldRadius { get { return 0f; } }
        internal bool Live { get { return enabled && gameObject.Live; } }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin { get { return o; } set { o = value; } }
        public Vector3 direction { get { return d; } set { d = value.normalized; } }
        public Vector3 GetPoint(float distance) { return o + d * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            float toPlane = -Vector3.Dot(ray.origin, normal) - distance;
            if (Math.Abs(along) < 1e-6f) { enter = 0f; return false; }
            enter = toPlane / along;
            return enter > 0f;
        }
    }

    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

        /// <summary>
        /// Only these three names are known in this stub, while Unity looks names up in the
        /// project's layer settings; as in Unity, an unknown name gives -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "Enemy": return 8;
                case "Ally": return 9;
                default: return -1;
            }
        }
    }

    public static class Physics
    {
        internal static List<(Collider trigger, Collider other)> pairs = new List<(Collider, Collider)>();

        // Nearest sphere collider on an active object of the mask's layers that the ray enters.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Host.colliders)
            {
                // Only sphere colliders can be hit here; Unity's raycast also hits box, capsule
                // and mesh colliders.
                if (!(c is SphereCollider) || !c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 oc = ray.origin - c.WorldCenter;
                float r = c.WorldRadius, b = Vector3.Dot(oc, ray.direction);
                float disc = b * b - (Vector3.Dot(oc, oc) - r * r);
                if (disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
            }
            return best <= maxDistance;
        }

        // Trigger messages for one fixed step: each trigger sphere against each non-trigger collider.
        internal static void TriggerPass()
        {
            var live = new List<Collider>();
            foreach (Collider c in Host.colliders) if (c.Live) live.Add(c);
            var now = new List<(Collider, Collider)>();
            foreach (Collider a in live)
            {
                // Unlike Unity, a pair gets trigger messages with no Rigidbody on either object,
                // and a collider that is not a sphere is measured as a point at its WorldCenter.
                if (!a.isTrigger || !(a is SphereCollider)) continue;
                foreach (Collider b in live)
                {
                    if (b.isTrigger || Related(a.transform, b.transform)) continue;
                    if (Vector3.Distance(a.WorldCenter, b.WorldCenter) <= a.WorldRadius + b.WorldRadius) now.Add((a, b));
                }
            }
            var before = new HashSet<(Collider, Collider)>(pairs);
            var after = new HashSet<(Collider, Collider)>(now);
            pairs = now;
            foreach (var p in now)
            {
                if (!before.Contains(p)) Send(p.Item1, p.Item2, 0);
                Send(p.Item1, p.Item2, 1);
            }
            foreach (var p in before)
                if (!after.Contains(p) && p.Item1.Live && p.Item2.Live) Send(p.Item1, p.Item2, 2);
        }

        static bool Related(Transform a, Transform b)
        {
            for (Transform p = a; p != null; p = p.parentT) if (p == b) return true;
            for (Transform p = b; p != null; p = p.parentT) if (p == a) return true;
            return false;
        }

        // kind 0 enter, 1 stay, 2 exit; to every MonoBehaviour of both objects, with the other's collider.
        static void Send(Collider a, Collider b, int kind)
        {
            Deliver(a, b, kind);
            Deliver(b, a, kind);
        }

        static void Deliver(Collider to, Collider other, int kind)
        {
            foreach (Component c in to.gameObject.components.ToArray())
            {
                if (!to.Live || !other.Live) return;
                if (c is MonoBehaviour b) b.Call(kind == 0 ? b.H.enter : kind == 1 ? b.H.stay : b.H.exit, other);
            }
        }
    }
}
