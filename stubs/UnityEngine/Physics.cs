// Stand-in for Unity: box and sphere colliders in world space, sphere queries by layer mask, and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool Active { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        // world-space shape: a sphere (radius > 0) or an axis-aligned box (half extents)
        internal virtual void Shape(out Vector3 center, out Vector3 half, out float radius) { center = transform.position; half = Vector3.zero; radius = 0; }

        internal bool Overlaps(Vector3 center, Vector3 half, float radius)
        {
            Vector3 c, h;
            float r;
            Shape(out c, out h, out r);
            if (r > 0 && radius > 0) return (c - center).sqrMagnitude < (r + radius) * (r + radius);
            if (r > 0) return SphereBox(c, r, center, half);
            if (radius > 0) return SphereBox(center, radius, c, h);
            return Math.Abs(c.x - center.x) < h.x + half.x && Math.Abs(c.y - center.y) < h.y + half.y && Math.Abs(c.z - center.z) < h.z + half.z;
        }

        static bool SphereBox(Vector3 s, float r, Vector3 c, Vector3 h)
        {
            Vector3 closest = new Vector3(Mathf.Clamp(s.x, c.x - h.x, c.x + h.x), Mathf.Clamp(s.y, c.y - h.y, c.y + h.y), Mathf.Clamp(s.z, c.z - h.z, c.z + h.z));
            return (closest - s).sqrMagnitude < r * r;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// A rotated box is widened into the axis-aligned box that encloses it, so a turned
        /// BoxCollider overlaps more space here than in Unity, which tests the oriented box.
        /// </summary>
        internal override void Shape(out Vector3 c, out Vector3 half, out float radius)
        {
            c = transform.TransformPoint(center);
            Quaternion q = transform.rotation;
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 ax = q * new Vector3(s.x, 0, 0), ay = q * new Vector3(0, s.y, 0), az = q * new Vector3(0, 0, s.z);
            half = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            radius = 0;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Shape(out Vector3 c, out Vector3 half, out float r)
        {
            c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            half = Vector3.zero;
        }
    }

    public static class LayerMask
    {
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int i = Array.IndexOf(Engine.LayerNames, n);
                if (i >= 0) mask |= 1 << i;
            }
            return mask;
        }
    }

    public static class Physics
    {
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Engine.Colliders.FindAll(c => c.Active && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(position, Vector3.zero, radius)).ToArray();
        }

        internal static void Reset() { touching.Clear(); }

        static bool Listens(Collider c)
        {
            foreach (MonoBehaviour m in c.gameObject.Behaviours())
                if (Engine.Method(m.GetType(), "OnTriggerEnter") != null || Engine.Method(m.GetType(), "OnTriggerStay") != null) return true;
            return false;
        }

        // trigger messages: OnTriggerEnter when two colliders, one a trigger, start to overlap; OnTriggerStay while they do
        internal static void Step()
        {
            // Unlike Unity, this stub needs no Rigidbody on either object for trigger messages,
            // and it never sends OnTriggerExit; a pair only stays in touching while it is found
            // again on each step.
            List<Collider> all = Engine.Colliders.FindAll(c => c.Active);
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            foreach (Collider a in all)
            {
                if (!Listens(a)) continue;
                Vector3 center, half;
                float radius;
                a.Shape(out center, out half, out radius);
                foreach (Collider b in all)
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && b.Overlaps(center, half, radius))
                        now.Add(new KeyValuePair<Collider, Collider>(a, b));
            }
            foreach (KeyValuePair<Collider, Collider> pair in now)
            {
                if (!pair.Key.Active || !pair.Value.Active) continue;
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                foreach (MonoBehaviour m in pair.Key.gameObject.Behaviours()) Engine.Call(m, message, pair.Value);
            }
            touching = new HashSet<KeyValuePair<Collider, Collider>>(now);
        }
    }
}
