// Stand-in for the Unity engine (not Unity's code): 2D physics. Simulated bodies fall under
// Physics2D.gravity; a collider of a body that starts to overlap another sends OnTriggerEnter2D (either
// one a trigger) or OnCollisionEnter2D to the scripts of both objects. Overlaps are the ball's circle
// against boxes; there is no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        internal static void Step(float dt)
        {
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated))
            {
                body.velocity = new Vector2(body.velocity.x + gravity.x * dt, body.velocity.y + gravity.y * dt);
                body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0f) * dt;
                foreach (Collider2D own in colliders.Where(c => c.gameObject == body.gameObject))
                    foreach (Collider2D other in colliders.Where(c => c.gameObject != body.gameObject))
                        if (own.Overlaps(other)) now.Add((own, other));
            }
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList())
            {
                Collider2D own = pair.Item1, other = pair.Item2;
                if (own.isTrigger || other.isTrigger)
                {
                    SendAll(own.gameObject, "OnTriggerEnter2D", other);
                    SendAll(other.gameObject, "OnTriggerEnter2D", own);
                }
                else
                {
                    SendAll(own.gameObject, "OnCollisionEnter2D", new Collision2D());
                    SendAll(other.gameObject, "OnCollisionEnter2D", new Collision2D());
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static void SendAll(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken && !mb.destroyed) EngineHost.Send(mb, message, argument);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool simulated { get; set; } = true;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal Vector3 Center => transform.position;

        // The ball is the only body, a circle; every other collider is a box.
        internal bool Overlaps(Collider2D other) => ((BoxCollider2D) other).Touches((CircleCollider2D) this);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
            }
        }

        internal bool Touches(CircleCollider2D circle)
        {
            // The circle's centre in the box's frame, clamped onto the box, is the nearest point.
            Vector3 local = transform.InverseTransformPoint(circle.Center);
            Vector3 s = transform.lossyScale;
            Vector2 p = new Vector2(local.x * s.x, local.y * s.y), half = Half;
            float dx = p.x - Mathf.Clamp(p.x, -half.x, half.x), dy = p.y - Mathf.Clamp(p.y, -half.y, half.y);
            return dx * dx + dy * dy <= circle.Radius * circle.Radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float Radius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public class Collision2D { }
}
