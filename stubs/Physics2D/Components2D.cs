// Stand-in for Unity's 2D physics components: Rigidbody2D, Collider2D (circle, box) and the contact and hit records.
using System;

namespace UnityEngine
{
    /// <summary>A body whose velocity moves its object each physics step (no gravity, no collision response).</summary>
    public class Rigidbody2D : Component
    {
        [field: NonSerialized] public Vector2 velocity { get; set; }

        public Rigidbody2D() { Physics2D.Register(this); }
    }

    /// <summary>A shape on the object's layer, overlap-tested each step while active and enabled.</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal readonly int m_id;

        protected Collider2D() { m_id = Physics2D.Register(this); }

        internal Rigidbody2D Body() => GetComponentInParent<Rigidbody2D>();
        internal abstract Shape2D Shape();

        // The world shape: offset and extents scaled by the lossy scale, turned with the transform.
        internal Shape2D Shape(Vector2 half, float radius)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector2 ax = t.right, ay = t.up;
            Vector2 c = (Vector2)t.position + ax * (offset.x * s.x) + ay * (offset.y * s.y);
            return new Shape2D(c, ax, ay, new Vector2(Mathf.Abs(half.x * s.x), Mathf.Abs(half.y * s.y)),
                radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape2D Shape() => Shape(Vector2.zero, radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape2D Shape() => Shape(size * 0.5f, 0);
    }

    /// <summary>What OnCollisionEnter2D receives: the other object and where they touched.</summary>
    public class Collision2D
    {
        public GameObject gameObject { get; }
        public ContactPoint2D[] contacts { get; }

        internal Collision2D(Collider2D other, Vector2 point)
        {
            Rigidbody2D body = other.Body();
            gameObject = body != null ? body.gameObject : other.gameObject;
            contacts = new[] { new ContactPoint2D(point) };
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; }

        internal ContactPoint2D(Vector2 point) { this.point = point; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public Vector2 point { get; }
        internal readonly float m_distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            m_distance = distance;
        }
    }
}
