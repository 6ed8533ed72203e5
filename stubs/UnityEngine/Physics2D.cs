// Stand-in for Unity's 2D physics, as plain as the level needs. Each fixed step (UnityHost.FixedStep)
// a Rigidbody2D moves by its velocity, which gravity (-9.81 * gravityScale) and AddForce change
// unless it is kinematic; colliders are their axis-aligned bounds. Overlapping pairs with a
// rigidbody on one side, either of them a trigger, get OnTriggerEnter2D/Stay2D/Exit2D, sent to
// every MonoBehaviour on both objects as in Unity; a dynamic body is pushed out of a solid collider that has no dynamic body. Physics2D.Raycast hits
// the nearest bounds on the layers of its mask. Collider (3D) is only the type that OnTriggerEnter
// takes: no 3D physics runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f, mass = 1f;
        public bool isKinematic;
        Vector2 force;

        public Rigidbody2D() { Physics2D.Track(this); }

        public void AddForce(Vector2 f, ForceMode2D mode) { if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f; }

        internal bool dynamic { get { return !isKinematic; } }

        internal void Integrate(float dt)
        {
            if (!isKinematic) velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected Collider2D() { Physics2D.Track(this); }

        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>The shape's outline in its own space (before offset), for the bounds.</summary>
        internal abstract Vector2[] Outline();

        /// <summary>Axis-aligned world bounds of the transformed shape, flat in z.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Vector2[] pts = Outline();
                if (pts.Length == 0) return new Bounds(transform.TransformPoint(offset), Vector3.zero);
                Vector2 lo = new Vector2(float.MaxValue, float.MaxValue), hi = new Vector2(float.MinValue, float.MinValue);
                foreach (Vector2 p in pts)
                {
                    Vector3 w = transform.TransformPoint(p + offset);
                    lo = new Vector2(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y));
                    hi = new Vector2(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y));
                }
                return new Bounds(new Vector3((lo.x + hi.x) / 2, (lo.y + hi.y) / 2, transform.position.z), new Vector3(hi.x - lo.x, hi.y - lo.y, 0));
            }
        }

        internal bool live { get { return !destroyed && gameObject != null && !gameObject.destroyed && gameObject.inScene && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] Outline()
        {
            Vector2 h = size / 2;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Vector2[] Outline() { return points ?? new Vector2[0]; }
    }

    /// <summary>The 3D collider: only a type here (OnTriggerEnter's parameter); it never touches anything.</summary>
    public class Collider : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D() { UnityHost.FixedStep += Step; }

        internal static void Track(Rigidbody2D b) { bodies.Add(b); }
        internal static void Track(Collider2D c) { colliders.Add(c); }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        /// <summary>One fixed step: move the bodies, find the touching pairs, push bodies out of solids, send the messages.</summary>
        static void Step()
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            float dt = Time.deltaTime;
            foreach (Rigidbody2D b in bodies.ToList())
                if (!b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy) b.Integrate(dt);

            var live = colliders.Where(c => c.live).Select(c => new { c, body = c.attachedRigidbody, box = c.bounds }).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i]; var b = live[j];
                    if (a.body == null && b.body == null || a.body == b.body || !Overlap(a.box, b.box)) continue;
                    now.Add(a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c));
                }

            foreach (var (a, b) in now)
                if (!a.isTrigger && !b.isTrigger) { PushOut(a, b); PushOut(b, a); }

            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach (var pair in now) Send(pair, before.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in before) if (!now.Contains(pair)) Send(pair, "Exit");
        }

        /// <summary>Moves a's dynamic body out of b (solid, with no dynamic body) along the shallower axis.</summary>
        static void PushOut(Collider2D a, Collider2D b)
        {
            Rigidbody2D body = a.attachedRigidbody, other = b.attachedRigidbody;
            if (body == null || !body.dynamic || other != null && other.dynamic || !a.live || !b.live) return;
            Bounds p = a.bounds, q = b.bounds;
            float ox = Math.Min(p.max.x, q.max.x) - Math.Max(p.min.x, q.min.x), oy = Math.Min(p.max.y, q.max.y) - Math.Max(p.min.y, q.min.y);
            if (ox <= 0 || oy <= 0) return;
            Vector2 v = body.velocity;
            if (oy <= ox)
            {
                float dir = p.center.y >= q.center.y ? 1 : -1;
                body.transform.position += new Vector3(0, dir * oy, 0);
                if (v.y * dir < 0) body.velocity = new Vector2(v.x, 0);
            }
            else
            {
                float dir = p.center.x >= q.center.x ? 1 : -1;
                body.transform.position += new Vector3(dir * ox, 0, 0);
                if (v.x * dir < 0) body.velocity = new Vector2(0, v.y);
            }
        }

        static void Send((Collider2D, Collider2D) pair, string phase)
        {
            var (a, b) = pair;
            if (!a.isTrigger && !b.isTrigger) return;
            Deliver(a, "OnTrigger" + phase + "2D", b);
            Deliver(b, "OnTrigger" + phase + "2D", a);
        }

        /// <summary>To every behaviour on the collider's object and on its body's object, enabled or not, as Unity does.</summary>
        static void Deliver(Collider2D to, string message, object arg)
        {
            if (to.destroyed || to.gameObject.destroyed || !to.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { to.gameObject };
            Rigidbody2D body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && go.activeInHierarchy) UnityHost.Call(mb, message, new[] { arg });
        }

        /// <summary>The nearest collider whose bounds the ray meets within distance, on the mask's layers; triggers count, and a ray starting inside one hits it at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = distance;
            foreach (Collider2D c in colliders.ToList())
            {
                if (!c.live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (RayBox(origin, d, c.bounds, out float t) && t <= bestT && (best.collider == null || t < best.distance))
                {
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + d * t };
                    bestT = t;
                }
            }
            return best;
        }

        static bool RayBox(Vector2 o, Vector2 d, Bounds b, out float t)
        {
            float tmin = 0, tmax = float.MaxValue;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, lo = { b.min.x, b.min.y }, hi = { b.max.x, b.max.y };
            t = 0;
            for (int k = 0; k < 2; k++)
            {
                if (Math.Abs(ds[k]) < 1e-8f) { if (os[k] < lo[k] || os[k] > hi[k]) return false; continue; }
                float t1 = (lo[k] - os[k]) / ds[k], t2 = (hi[k] - os[k]) / ds[k];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            t = tmin;
            return true;
        }
    }
}
