// Stand-in for Unity's Physics2D: steps bodies, sends trigger and collision messages, answers ray, shape and overlap queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
        static readonly bool[,] s_ignore = new bool[32, 32];
        static Dictionary<long, (Collider2D a, Collider2D b)> s_touching = new Dictionary<long, (Collider2D, Collider2D)>();
        static int s_nextId;

        static Physics2D()
        {
            PlayerLoopHooks.Physics += Step;
            PlayerLoopHooks.Reset += Clear;
        }

        internal static int Register(Collider2D c) { s_colliders.Add(c); return ++s_nextId; }
        internal static void Register(Rigidbody2D b) { s_bodies.Add(b); }

        static void Clear()
        {
            s_colliders.Clear();
            s_bodies.Clear();
            s_touching.Clear();
            Array.Clear(s_ignore, 0, s_ignore.Length);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_ignore[layer1, layer2] = s_ignore[layer2, layer1] = ignore;
        }

        // One step: move the bodies, find the touching pairs, then message what started, stayed and ended.
        // Like Unity's fixed step it does not run while scaled time stands still.
        static void Step()
        {
            if (Time.deltaTime <= 0) return;
            s_colliders.RemoveAll(c => c == null);
            s_bodies.RemoveAll(b => b == null);
            foreach (Rigidbody2D b in s_bodies)
                if (b.gameObject.activeInHierarchy && b.velocity != Vector2.zero)
                    b.transform.position += (Vector3)(b.velocity * Time.deltaTime);

            Collider2D[] live = s_colliders.Where(c => c.isActiveAndEnabled).ToArray();
            Shape2D[] shapes = live.Select(c => c.Shape()).ToArray();
            Rigidbody2D[] bodies = live.Select(c => c.Body()).ToArray();
            // Sweep along x so only shapes whose reaches meet there are tested.
            float[] reach = shapes.Select(s => s.Reach).ToArray();
            int[] order = Enumerable.Range(0, live.Length).OrderBy(k => shapes[k].c.x - reach[k]).ToArray();
            var now = new List<(long key, Collider2D a, Collider2D b, Vector2 point)>();
            for (int p = 0; p < order.Length; p++)
                for (int q = p + 1; q < order.Length && shapes[order[q]].c.x - reach[order[q]] <= shapes[order[p]].c.x + reach[order[p]]; q++)
                {
                    int i = Math.Min(order[p], order[q]), j = Math.Max(order[p], order[q]);
                    // Two static colliders, or two on one body, never touch.
                    if (s_ignore[live[i].gameObject.layer & 31, live[j].gameObject.layer & 31] || bodies[i] == bodies[j]) continue;
                    float r = reach[i] + reach[j];
                    if ((shapes[i].c - shapes[j].c).sqrMagnitude > r * r || Shape2D.Cast(shapes[i], Vector2.zero, 0, shapes[j]) < 0) continue;
                    Vector2 point = (shapes[i].Closest(shapes[j].c) + shapes[j].Closest(shapes[i].c)) * 0.5f;
                    now.Add((((long)live[i].m_id << 32) | (uint)live[j].m_id, live[i], live[j], point));
                }
            now.Sort((x, y) => x.key.CompareTo(y.key));

            var prev = s_touching;
            s_touching = new Dictionary<long, (Collider2D, Collider2D)>();
            foreach (var (key, a, b, point) in now)
            {
                // A callback may have disabled, deactivated or destroyed either one: it then ends below.
                if (!a.isActiveAndEnabled || !b.isActiveAndEnabled) continue;
                bool was = prev.ContainsKey(key);
                s_touching[key] = (a, b);
                if (a.isTrigger || b.isTrigger)
                {
                    string message = was ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Send(a, message, b);
                    Send(b, message, a);
                }
                else if (!was)
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D(b, point));
                    Send(b, "OnCollisionEnter2D", new Collision2D(a, point));
                }
            }
            foreach (var pair in prev)
                if (!s_touching.ContainsKey(pair.Key) && (pair.Value.a.isTrigger || pair.Value.b.isTrigger))
                {
                    Send(pair.Value.a, "OnTriggerExit2D", pair.Value.b);
                    Send(pair.Value.b, "OnTriggerExit2D", pair.Value.a);
                }
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (to != null && to.gameObject.activeInHierarchy)
                to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(new Shape2D(origin, 0, Vector2.zero, 0), direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Cast(new Shape2D(origin, 0, Vector2.zero, radius), direction, distance, layerMask);

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            BoxCastAll(origin, size, angle, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Cast(new Shape2D(origin, angle, new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y)) * 0.5f, 0), direction, distance, layerMask);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            CircleCastAll(point, radius, Vector2.zero, 0, layerMask).Select(h => h.collider).ToArray();

        // Sweeps the shape along direction (triggers included, as Unity's queries do); hits nearest first,
        // each with the collider's point nearest the shape's centre where it first touches.
        static RaycastHit2D[] Cast(Shape2D shape, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) distance = 0;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in s_colliders)
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << (c.gameObject.layer & 31))) == 0) continue;
                Shape2D s = c.Shape();
                float t = Shape2D.Cast(shape, dir, distance, s);
                if (t >= 0) hits.Add(new RaycastHit2D(c, s.Closest(shape.c + dir * t), t));
            }
            return hits.OrderBy(h => h.m_distance).ToArray();
        }
    }

    /// <summary>A world shape: a box of half extents h along axes ax, ay, rounded by r (a circle has h zero).</summary>
    internal struct Shape2D
    {
        public Vector2 c, ax, ay, h;
        public float r;

        public Shape2D(Vector2 c, Vector2 ax, Vector2 ay, Vector2 h, float r)
        {
            this.c = c; this.ax = ax; this.ay = ay; this.h = h; this.r = r;
        }
        public Shape2D(Vector2 c, float angle, Vector2 h, float r)
            : this(c, new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)),
                new Vector2(-Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad)), h, r) { }

        // A circle round the whole shape, a hair wide so the sweep never drops a touch.
        public float Reach => h.magnitude + r + 1e-4f;
        Vector2 Local(Vector2 p) => Dir(p - c);
        Vector2 Dir(Vector2 d) => new Vector2(Vector2.Dot(d, ax), Vector2.Dot(d, ay));
        float Extent(Vector2 n) => h.x * Math.Abs(Vector2.Dot(ax, n)) + h.y * Math.Abs(Vector2.Dot(ay, n)) + r;

        public Vector2 Closest(Vector2 p)
        {
            Vector2 l = Local(p), q = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y)), d = l - q;
            q = d.magnitude > r ? q + d.normalized * r : l;
            return c + ax * q.x + ay * q.y;
        }

        // The least t in [0, max] at which m moved by dir * t (dir a unit vector or zero) overlaps s, or -1.
        public static float Cast(Shape2D m, Vector2 dir, float max, Shape2D s)
        {
            if (m.h == Vector2.zero) return s.RayRounded(s.Local(m.c), s.Dir(dir), m.r, max);
            if (s.h == Vector2.zero) return m.RayRounded(m.Local(s.c), -m.Dir(dir), s.r, max);
            // Two boxes: on each of their four axes the projections overlap for an interval of t.
            float lo = 0, hi = max;
            foreach (Vector2 n in new[] { m.ax, m.ay, s.ax, s.ay })
                if (!Clip(Vector2.Dot(m.c - s.c, n), Vector2.Dot(dir, n), m.Extent(n) + s.Extent(n), ref lo, ref hi)) return -1;
            return lo;
        }

        // A ray from local point o along d against this shape grown by extra: two slabs and four corner circles.
        float RayRounded(Vector2 o, Vector2 d, float extra, float max)
        {
            float rr = r + extra, qx = Math.Max(Math.Abs(o.x) - h.x, 0), qy = Math.Max(Math.Abs(o.y) - h.y, 0);
            if (qx * qx + qy * qy <= rr * rr) return 0;
            if (d == Vector2.zero) return -1;
            float best = Math.Min(Slab(o, d, h.x + rr, h.y, max), Slab(o, d, h.x, h.y + rr, max));
            if (rr > 0)
                for (int i = 0; i < 4; i++)
                    best = Math.Min(best, RayCircle(o - new Vector2(i % 2 == 0 ? h.x : -h.x, i < 2 ? h.y : -h.y), d, rr));
            return best <= max ? best : -1;
        }

        static float Slab(Vector2 o, Vector2 d, float ex, float ey, float max)
        {
            float lo = 0, hi = max;
            return Clip(o.x, d.x, ex, ref lo, ref hi) && Clip(o.y, d.y, ey, ref lo, ref hi) ? lo : float.PositiveInfinity;
        }

        static float RayCircle(Vector2 o, Vector2 d, float r)
        {
            float b = Vector2.Dot(o, d), c = Vector2.Dot(o, o) - r * r, disc = b * b - c;
            if (c <= 0) return 0;
            return b > 0 || disc < 0 ? float.PositiveInfinity : -b - (float)Math.Sqrt(disc);
        }

        // Narrows [lo, hi] to the t where |o + t * d| <= e; false when nothing is left.
        static bool Clip(float o, float d, float e, ref float lo, ref float hi)
        {
            if (Math.Abs(d) < 1e-9f) return Math.Abs(o) <= e;
            float t1 = (-e - o) / d, t2 = (e - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            lo = Math.Max(lo, t1);
            hi = Math.Min(hi, t2);
            return lo <= hi;
        }
    }
}
