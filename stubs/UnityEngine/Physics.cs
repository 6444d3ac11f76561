// Stand-in for the Unity engine's 2D physics, kept small: circle and box triggers that send
// OnTriggerEnter2D and OnTriggerStay2D, and ray casts against those shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector2 center { get { return transform.TransformPoint(offset); } }
        internal float Radius(float r) { return r * Math.Abs((transform.TransformPoint(new Vector3(1, 0)) - transform.position).magnitude); }
        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy && gameObject.scene.IsValid(); } }

        /// <summary>Half extents of the box; a circle has none.</summary>
        internal virtual Vector2 Half { get { return Vector2.zero; } }
        internal virtual float CircleRadius { get { return -1f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float CircleRadius { get { return Radius(radius); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Half
        {
            get
            {
                Vector3 s = transform.TransformPoint(new Vector3(1, 1)) - transform.position;
                return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        /// <summary>
        /// Empty bodies: forces and torque never move anything in this stub, unlike Unity.
        /// </summary>
        public void AddForce(Vector2 force) { }
        public void AddTorque(float torque) { }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.CircleRadius < 0 && b.CircleRadius >= 0) return Overlap(b, a);
            Vector2 ca = a.center, cb = b.center;
            if (b.CircleRadius >= 0) return Vector2.Distance(ca, cb) <= a.CircleRadius + b.CircleRadius;
            Vector2 hb = b.Half;
            if (a.CircleRadius >= 0)
            {
                var nearest = new Vector2(Mathf.Clamp(ca.x, cb.x - hb.x, cb.x + hb.x), Mathf.Clamp(ca.y, cb.y - hb.y, cb.y + hb.y));
                return Vector2.Distance(nearest, ca) <= a.CircleRadius;
            }
            Vector2 ha = a.Half;
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
        }

        /// <summary>
        /// Any two live colliders on different GameObjects produce trigger messages, with no
        /// isTrigger flag and no Rigidbody2D needed. No OnTriggerExit2D is ever sent. Unity needs a
        /// Rigidbody2D and a trigger collider for these messages.
        /// </summary>
        internal static void Step()
        {
            Collider2D[] all = Engine.components.OfType<Collider2D>().Where(c => c.Live).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            foreach (var pair in now)
            {
                if (!pair.Item1.Live || !pair.Item2.Live) continue;
                string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Notify(pair.Item1, pair.Item2, message);
                Notify(pair.Item2, pair.Item1, message);
            }
            touching = now;
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            // Disabled MonoBehaviours get no message here. Unity sends trigger messages to
            // disabled scripts as well.
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.awoken && mb.enabled && self.Live) Engine.Send(mb, message, other);
        }

        static float Hit(Collider2D c, Vector2 o, Vector2 d)
        {
            Vector2 center = c.center;
            if (c.CircleRadius >= 0)
            {
                float r = c.CircleRadius;
                Vector2 m = o - center;
                float b = Vector2.Dot(m, d), q = Vector2.Dot(m, m) - r * r;
                if (q <= 0) return 0f;
                float disc = b * b - q;
                if (b > 0 || disc < 0) return -1f;
                return -b - (float)Math.Sqrt(disc);
            }
            Vector2 h = c.Half;
            float tmin = 0f, tmax = float.MaxValue;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, lo = { center.x - h.x, center.y - h.y }, hi = { center.x + h.x, center.y + h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f) { if (os[i] < lo[i] || os[i] > hi[i]) return -1f; continue; }
                float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : -1f;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Engine.components.OfType<Collider2D>().Where(c => c.Live && ((1 << c.gameObject.layer) & layerMask) != 0))
            {
                float t = Hit(c, origin, d);
                if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + d * t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }
    }
}
