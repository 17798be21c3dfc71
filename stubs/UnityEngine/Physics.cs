// Stand-in for Unity's 2D physics, plain: bodies integrated each step, circle and box overlaps send the
// enter messages, ignored pairs honoured, and a body stops at a solid collider that has no body (a wall).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    /// <summary>
    /// Bodies get no gravity here, while a dynamic Unity body falls under Physics2D.gravity scaled
    /// by its gravityScale.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool simulated = true;
        public float mass = 1f;
        public float drag;
        internal Vector2 force;

        public void AddForce(Vector2 value, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += value / mass; else force += value;
        }

        /// <summary>
        /// The position is ignored here, so no torque results; Unity spins the body when the point
        /// lies off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 value, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(value, mode);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal Vector2 center => transform.position;
        internal Vector2 Scale => transform.lossyScale;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Math.Max(Math.Abs(Scale.x), Math.Abs(Scale.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal Vector2 half => new Vector2(Math.Abs(size.x * Scale.x) / 2f, Math.Abs(size.y * Scale.y) / 2f);
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        internal static void Simulate(float dt)
        {
            List<(Collider2D collider, Rigidbody2D rb)> colliders = Engine.components.OfType<Collider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy).Select(c => (c, c.attachedRigidbody))
                .Where(c => c.Item2 == null || c.Item2.simulated).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D rb in Engine.components.OfType<Rigidbody2D>().Where(r => r.simulated && r.gameObject.activeInHierarchy).ToList())
            {
                // A force acts over one fixed step of 0.02 s, as in Unity, whatever the frame's length.
                rb.velocity += rb.force / rb.mass * 0.02f;
                rb.force = Vector2.zero;
                rb.velocity *= 1f / (1f + dt * rb.drag);
                Vector3 from = rb.transform.position;
                rb.transform.position = from + (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0f) rb.transform.Rotate(new Vector3(0f, 0f, rb.angularVelocity * dt));
                foreach (var own in colliders.Where(c => c.rb == rb && !c.collider.isTrigger))
                {
                    // Against a collider without a body, the whole move is undone and the velocity
                    // zeroed here in place of Unity's contact response. Two bodies get no response
                    // at all and pass through each other.
                    foreach (var wall in colliders.Where(w => w.rb == null && !w.collider.isTrigger && Overlap(own.collider, w.collider, out _)))
                    {
                        now.Add((own.collider, wall.collider));
                        rb.transform.position = from;
                        rb.velocity = Vector2.zero;
                    }
                }
            }
            for (int i = 0; i < colliders.Count; i++)
                for (int j = 0; j < colliders.Count; j++)
                    if (colliders[i].rb != null && (colliders[j].rb == null || j > i) && Overlap(colliders[i].collider, colliders[j].collider, out _))
                        now.Add((colliders[i].collider, colliders[j].collider));
            now.ExceptWith(ignored);
            List<(Collider2D, Collider2D)> entered = now.Where(p => !touching.Contains(p)).ToList();
            touching = now;
            // Only enter messages are sent here, while Unity also sends the Stay and Exit messages
            // for triggers and collisions.
            foreach ((Collider2D a, Collider2D b) in entered) Enter(a, b);
        }

        private static void Enter(Collider2D a, Collider2D b)
        {
            if (!Live(a) || !Live(b)) return;
            if (a.isTrigger || b.isTrigger)
            {
                Tell(a, "OnTriggerEnter2D", b);
                Tell(b, "OnTriggerEnter2D", a);
                return;
            }
            Overlap(a, b, out Vector2 point);
            var contacts = new[] { new ContactPoint2D { point = point } };
            Tell(a, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = contacts });
            Tell(b, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = contacts });
        }

        private static bool Live(Collider2D c) => c.enabled && c.gameObject.activeInHierarchy;

        private static void Tell(Collider2D c, string message, object arg)
        {
            foreach (MonoBehaviour m in c.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (c.gameObject.activeInHierarchy) Engine.Send(m, message, arg);
        }

        private static bool Overlap(Collider2D a, Collider2D b, out Vector2 point)
        {
            if (a is BoxCollider2D && b is CircleCollider2D) return Overlap(b, a, out point);
            var circle = (CircleCollider2D)a;
            Vector2 c = circle.center;
            if (b is CircleCollider2D other)
            {
                Vector2 d = other.center - c;
                point = c + d.normalized * circle.worldRadius;
                return d.magnitude < circle.worldRadius + other.worldRadius;
            }
            var box = (BoxCollider2D)b;
            // Here boxes stay axis-aligned and ignore the transform's rotation, which Unity
            // applies to them.
            Vector2 min = box.center - box.half, max = box.center + box.half;
            point = new Vector2(Math.Clamp(c.x, min.x, max.x), Math.Clamp(c.y, min.y, max.y));
            return (point - c).magnitude < circle.worldRadius;
        }
    }
}
