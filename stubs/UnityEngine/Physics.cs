// Stand-in for Unity's 2-D physics (bodies, colliders, queries, triggers) and the 3-D Rigidbody the wheel uses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 m_Force;
        float m_Torque;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }

        public void AddForce(Vector2 force) => m_Force += force;
        public void AddTorque(float torque) => m_Torque += torque;

        internal void Integrate(float dt)
        {
            velocity = (velocity + m_Force / mass * dt) / (1 + drag * dt);
            angularVelocity += m_Torque / mass * dt;
            m_Force = Vector2.zero;
            m_Torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        internal Vector2 Centre => (Vector2)transform.position + new Vector2(offset.x * transform.lossyScale.x, offset.y * transform.lossyScale.y);

        /// <summary>The Rigidbody2D on this object or a parent.</summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>Half extents for a box, or the radius in x for a circle (y is negative then).</summary>
        internal abstract Vector2 Extents { get; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector2 Extents => new Vector2(radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y)), -1);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 Extents => new Vector2(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y)) / 2;
    }

    /// <summary>Taken as its box.</summary>
    public class CapsuleCollider2D : BoxCollider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        /// <summary>The transform of the collider's Rigidbody2D where it has one.</summary>
        public Transform transform => collider == null ? null : (collider.Body ?? (Component)collider).transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int layerMask) => Engine.s_Objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
            .SelectMany(o => o.m_Components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
            => Cast(origin, 0, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
            => Raycast(start, end - start, (end - start).magnitude, layerMask);

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
            => Cast(origin, radius, direction, distance, layerMask).ToArray();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
            => Colliders(layerMask).Where(c => Overlap(point, new Vector2(radius, -1), c)).OrderBy(c => (c.Centre - point).sqrMagnitude).ToArray();

        /// <summary>The angle is ignored.</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
            => Colliders(layerMask).Where(c => Overlap(point, size / 2, c)).OrderBy(c => (c.Centre - point).sqrMagnitude).FirstOrDefault();

        /// <summary>Sweeps a circle (radius 0: a ray) and returns the hits, nearest first.</summary>
        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders(layerMask))
            {
                Vector2 e = c.Extents, m = origin - c.Centre;
                float? t = e.y < 0 ? RayCircle(m, d, e.x + radius) : RayBox(m, d, e + Vector2.one * radius);
                if (t <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = t.Value, point = origin + d * t.Value });
                }
            }
            return hits.OrderBy(h => h.distance);
        }

        /// <summary>Distance along d from m (relative to the centre) to a circle, 0 when inside.</summary>
        static float? RayCircle(Vector2 m, Vector2 d, float r)
        {
            float c = m.sqrMagnitude - r * r, b = m.x * d.x + m.y * d.y;
            if (c <= 0)
            {
                return 0;
            }
            float disc = b * b - c;
            return b >= 0 || disc < 0 ? null : -b - (float)Math.Sqrt(disc);
        }

        /// <summary>Slab test against a box of half extents e, 0 when inside.</summary>
        static float? RayBox(Vector2 m, Vector2 d, Vector2 e)
        {
            float near = 0, far = float.MaxValue;
            foreach (var (o, dir, half) in new[] { (m.x, d.x, e.x), (m.y, d.y, e.y) })
            {
                if (Math.Abs(dir) < 1e-8f)
                {
                    if (Math.Abs(o) > half)
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (-half - o) / dir, t2 = (half - o) / dir;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : null;
        }

        /// <summary>Whether a shape at point (extents as Collider2D.Extents) overlaps the collider.</summary>
        static bool Overlap(Vector2 point, Vector2 extents, Collider2D c)
        {
            Vector2 e = c.Extents, m = point - c.Centre;
            if (extents.y < 0 && e.y < 0)
            {
                return m.magnitude <= extents.x + e.x;
            }
            if (extents.y >= 0 && e.y >= 0)
            {
                return Math.Abs(m.x) <= extents.x + e.x && Math.Abs(m.y) <= extents.y + e.y;
            }
            // A circle and a box: the box point nearest the circle's centre.
            Vector2 box = extents.y < 0 ? e : extents, fromBox = extents.y < 0 ? m : -m;
            float r = extents.y < 0 ? extents.x : e.x;
            var nearest = new Vector2(Mathf.Clamp(fromBox.x, -box.x, box.x), Mathf.Clamp(fromBox.y, -box.y, box.y));
            return (fromBox - nearest).sqrMagnitude <= r * r;
        }

        /// <summary>A physics step: bodies move, then new trigger overlaps send OnTriggerEnter2D to both objects.</summary>
        internal static void Step()
        {
            foreach (var body in Engine.s_Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components.OfType<Rigidbody2D>()).ToList())
            {
                body.Integrate(Time.fixedDeltaTime);
            }
            var colliders = Colliders(~0);
            var bodied = colliders.Select(c => c.Body != null).ToArray();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (bodied[i] || bodied[j]) && Overlap(a.Centre, a.Extents, b))
                    {
                        touching.Add((a, b));
                        if (!s_Touching.Contains((a, b)))
                        {
                            Send(a, b);
                            Send(b, a);
                        }
                    }
                }
            }
            s_Touching = touching;
        }

        static void Send(Collider2D to, Collider2D other)
        {
            foreach (var behaviour in to.gameObject.m_Components.OfType<MonoBehaviour>().Where(b => b.enabled && !b.m_Destroyed).ToList())
            {
                if (to.gameObject.activeInHierarchy)
                {
                    Engine.Call(behaviour, "OnTriggerEnter2D", other);
                }
            }
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7;
        public Vector3 angularVelocity { get; set; }

        /// <summary>Acceleration: the spin grows by the torque in world space times fixedDeltaTime, up to maxAngularVelocity.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 spin = angularVelocity + transform.rotation * torque * Time.fixedDeltaTime;
            angularVelocity = spin.magnitude > maxAngularVelocity ? spin.normalized * maxAngularVelocity : spin;
        }
    }
}
