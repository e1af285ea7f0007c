// Stand-in for the Unity engine's 2D physics: rigid bodies with velocity, drag, mass and impulses,
// circle colliders, static box walls, bounce, OnCollisionEnter2D / OnTriggerEnter2D and OverlapCircle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    public partial class PhysicsMaterial2D : Object
    {
        [field: SerializeField] public float bounciness { get; set; }
    }

    public partial class Rigidbody2D : Component
    {
        [field: SerializeField] public float mass { get; set; } = 1;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 velocity { get; set; }
        internal Vector2 force;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }
    }

    public abstract partial class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }
        [field: SerializeField] public PhysicsMaterial2D sharedMaterial { get; set; }
        [field: SerializeField] public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(offset);

        internal float Bounciness => (sharedMaterial ?? attachedRigidbody?.sharedMaterial)?.bounciness ?? 0;
    }

    public partial class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    /// <summary>Axis-aligned; used for static walls.</summary>
    public partial class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// Half extents come from size and scale alone, so the transform's rotation is ignored,
        /// whereas Unity's BoxCollider2D turns with its object.
        /// </summary>
        internal Vector2 HalfSize
        {
            get { var s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) / 2; }
        }
    }

    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static partial class Physics2D
    {
        private const float Skin = 0.005f;
        private const float MaxStep = 1f / 240f;
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        /// <summary>The first active collider that overlaps the circle, triggers included.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled && CircleVs(point, radius, c, out _, out float pen) && pen > 0) return c;
            }
            return null;
        }

        /// <summary>Circle against a collider: the normal points from the circle toward it.</summary>
        private static bool CircleVs(Vector2 p, float r, Collider2D c, out Vector2 n, out float pen)
        {
            if (c is CircleCollider2D cc)
            {
                var d = cc.Center - p;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : new Vector2(1, 0);
                pen = r + cc.WorldRadius - dist;
            }
            else if (c is BoxCollider2D bc)
            {
                Vector2 center = bc.Center, half = bc.HalfSize;
                float dx = half.x - Math.Abs(p.x - center.x), dy = half.y - Math.Abs(p.y - center.y);
                if (dx > 0 && dy > 0)
                {
                    n = dx < dy ? new Vector2(Math.Sign(center.x - p.x), 0) : new Vector2(0, Math.Sign(center.y - p.y));
                    pen = r + Math.Min(dx, dy);
                }
                else
                {
                    var closest = new Vector2(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y));
                    var d = closest - p;
                    float dist = d.magnitude;
                    n = dist > 1e-6f ? d / dist : new Vector2(1, 0);
                    pen = r - dist;
                }
            }
            else
            {
                n = Vector2.zero;
                pen = 0;
                return false;
            }
            return pen > -Skin;
        }

        /// <summary>
        /// Only pairs with at least one circle make contact, so two boxes never collide or trigger
        /// here, unlike Unity, which detects box against box.
        /// </summary>
        private static bool Contact(Collider2D a, Collider2D b, out Vector2 n, out float pen)
        {
            if (a is CircleCollider2D ca) return CircleVs(ca.Center, ca.WorldRadius, b, out n, out pen);
            if (b is CircleCollider2D cb && CircleVs(cb.Center, cb.WorldRadius, a, out n, out pen))
            {
                n = -n;
                return true;
            }
            n = Vector2.zero;
            pen = 0;
            return false;
        }

        internal static void Simulate(float dt)
        {
            if (dt <= 0) return;
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            var bodyOf = colliders.Select(c => c.attachedRigidbody).ToArray();
            var bodies = Object.FindObjectsOfType<Rigidbody2D>();
            // No gravity is applied to any body, unlike Unity, where each Rigidbody2D falls under
            // Physics2D.gravity scaled by its gravityScale.
            foreach (var b in bodies)
            {
                b.velocity += b.force / b.mass * dt;
                b.force = Vector2.zero;
            }
            var events = new List<(Collider2D a, Collider2D b)>();
            int steps = Math.Max(1, (int)Math.Ceiling(dt / MaxStep));
            float h = dt / steps;
            for (int s = 0; s < steps; s++)
            {
                foreach (var b in bodies)
                {
                    b.velocity *= 1f / (1f + h * b.drag);
                    b.transform.position += (Vector3)(b.velocity * h);
                }
                var now = new HashSet<(Collider2D, Collider2D)>();
                for (int i = 0; i < colliders.Length; i++)
                {
                    for (int j = i + 1; j < colliders.Length; j++)
                    {
                        Collider2D a = colliders[i], b = colliders[j];
                        Rigidbody2D ra = bodyOf[i], rb = bodyOf[j];
                        if (ra == rb || !Contact(a, b, out var n, out float pen)) continue;
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) events.Add((a, b));
                        if (!a.isTrigger && !b.isTrigger) Resolve(ra, rb, n, pen, Math.Max(a.Bounciness, b.Bounciness));
                    }
                }
                touching = now;
            }
            // Only enter messages are sent, while Unity also sends the Stay and Exit variants of
            // OnCollisionEnter2D and OnTriggerEnter2D.
            foreach (var (a, b) in events)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Send(b, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        private static void Send(Collider2D target, string message, object arg)
        {
            if (target.destroyed) return;
            EngineLoop.SendMessage(target.gameObject, message, arg);
            var body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject) EngineLoop.SendMessage(body.gameObject, message, arg);
        }

        /// <summary>Pushes the bodies apart and bounces them along the normal, bodies without a Rigidbody2D being fixed.</summary>
        private static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Vector2 n, float pen, float bounciness)
        {
            float ia = ra == null ? 0 : 1f / ra.mass, ib = rb == null ? 0 : 1f / rb.mass;
            if (ia + ib == 0) return;
            var va = ra?.velocity ?? Vector2.zero;
            var vb = rb?.velocity ?? Vector2.zero;
            float vn = Vector2.Dot(vb - va, n);
            if (vn < 0)
            {
                float j = -(1 + bounciness) * vn / (ia + ib);
                if (ra != null) ra.velocity = va - n * (j * ia);
                if (rb != null) rb.velocity = vb + n * (j * ib);
            }
            if (pen > 0)
            {
                float corr = pen / (ia + ib);
                if (ra != null) ra.transform.position -= (Vector3)(n * (corr * ia));
                if (rb != null) rb.transform.position += (Vector3)(n * (corr * ib));
            }
        }
    }
}
