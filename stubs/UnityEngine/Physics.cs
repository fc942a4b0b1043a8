// Stand-in for Unity's 2D physics, kept plain: bodies move by velocity and gravity, and trigger overlaps of
// colliders' world boxes are reported once when they begin.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;
        public Vector2 velocity;
        /// <summary>Degrees a second.</summary>
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        /// <summary>A force acting for one physics step: only a dynamic body takes it.</summary>
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += force * Engine.dt / mass;
            }
        }

        public void AddTorque(float torque)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                // Divides by mass, where Unity divides by the body's rotational inertia.
                angularVelocity += torque * Engine.dt / mass * Mathf.Rad2Deg;
            }
        }
    }

    public class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>The corners of the shape in the object's own space.</summary>
        internal virtual Vector2[] Corners() => SpriteCorners(gameObject);

        internal static Vector2[] SpriteCorners(GameObject go)
        {
            var sprite = go.GetComponent<SpriteRenderer>()?.sprite;
            var b = sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.one);
            return new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) };
        }

        internal Rigidbody2D Body()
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

    /// <summary>Sized from the sprite of its object, or a 1x1 box where it has none.</summary>
    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField]
        Vector2[] m_Points;
        /// <summary>A plain sprite's outline: its four corners.</summary>
        public Vector2[] points => m_Points ?? (m_Points = SpriteCorners(gameObject));
        internal override Vector2[] Corners() => points;
    }

    internal static class Physics2D
    {
        const float gravity = -9.81f;
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Unlike Unity, contacts are never resolved here: colliders that are not triggers pass
        /// through each other, and no collision messages are sent.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in Engine.components.OfType<Rigidbody2D>().ToList())
            {
                if (body.destroyed || !body.simulated || body.bodyType != RigidbodyType2D.Dynamic || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                body.velocity += new Vector2(0, gravity * body.gravityScale * Engine.dt);
                var t = body.transform;
                t.position += (Vector3)(body.velocity * Engine.dt);
                if (body.angularVelocity != 0)
                {
                    t.rotation = Quaternion.Euler(0, 0, body.angularVelocity * Engine.dt) * t.rotation;
                }
            }

            var colliders = Engine.components.OfType<Collider2D>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
            var boxes = colliders.Select(WorldBox).ToList();
            var bodies = colliders.Select(c => c.Body()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var began = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ba = bodies[i], bb = bodies[j];
                    // Shapes are compared as world-space axis-aligned boxes, where Unity tests
                    // their real outlines. Only the start of an overlap is reported; Unity also
                    // sends OnTriggerStay2D and OnTriggerExit2D.
                    if (!(a.isTrigger || b.isTrigger) || (ba != null && ba == bb) || !(Simulated(ba) || Simulated(bb)) || !Overlap(boxes[i], boxes[j]))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        began.Add((a, b));
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in began)
            {
                Deliver(a, b);
                Deliver(b, a);
            }
        }

        static bool Simulated(Rigidbody2D body) => body != null && body.simulated && body.gameObject.activeInHierarchy;

        static (Vector2 min, Vector2 max) WorldBox(Collider2D c)
        {
            var pts = c.Corners().Select(p => (Vector2)c.transform.TransformPoint(p)).ToList();
            return (new Vector2(pts.Min(p => p.x), pts.Min(p => p.y)), new Vector2(pts.Max(p => p.x), pts.Max(p => p.y)));
        }

        static bool Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }

        /// <summary>OnTriggerEnter2D goes to the scripts of the collider's object and of its body's object.</summary>
        static void Deliver(Collider2D self, Collider2D other)
        {
            var targets = self.gameObject.components.ToList();
            var body = self.Body();
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.AddRange(body.gameObject.components);
            }
            foreach (var c in targets.Where(c => !c.destroyed))
            {
                Engine.Send(c, "OnTriggerEnter2D", other);
            }
        }
    }
}
