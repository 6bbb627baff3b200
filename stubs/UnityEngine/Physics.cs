// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: plain 2D physics. Bodies
// fall and fly; colliders are taken as axis-aligned boxes; overlaps are pushed apart once and their
// velocities solved 8 times over, as Unity's default, inelastic, with plain Coulomb friction at Unity's
// default coefficient 0.4, each pair starting from the impulses it ended the last step with; then they
// send Unity's messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Steps physics in each Step call: every live body gets gravity and its summed force, then
    /// moves. Overlapping collider pairs are then treated as boxes, pushed apart, and their
    /// velocities solved from last step's impulses, and only then are the collision messages sent.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }

    public class PhysicsMaterial2D : Object { }

    public sealed class Rigidbody2D : Component
    {
        internal Vector2 m_force;

        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else m_force += force;
        }

        /// <summary>
        /// Unity reports a sleep state that a body reaches after staying slow for a while; this
        /// stub only checks whether the current speed is below 0.01.
        /// </summary>
        public bool IsSleeping() { return velocity.magnitude < 0.01f; }

        internal bool dynamic { get { return !isKinematic && !m_destroyed; } }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        /// <summary>The collider's half size in local units, before the object's scale.</summary>
        internal abstract Vector2 LocalHalfSize { get; }

        internal Vector2 Center { get { return transform.position; } }

        /// <summary>
        /// Rotation is ignored here, unlike Unity, where a collider's shape turns with its object.
        /// </summary>
        internal Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 h = LocalHalfSize;
                return new Vector2(h.x * Math.Abs(s.x), h.y * Math.Abs(s.y));
            }
        }

        internal Vector2 SpriteSize
        {
            get
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                return sr != null && sr.sprite != null ? sr.sprite.WorldSize : Vector2.zero;
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void OnAdded()
        {
            if (SpriteSize != Vector2.zero) size = SpriteSize;
        }

        internal override Vector2 LocalHalfSize { get { return size / 2f; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void OnAdded()
        {
            Vector2 s = SpriteSize;
            if (s != Vector2.zero) radius = Math.Max(s.x, s.y) / 2f;
        }

        /// <summary>
        /// The circle collides as its bounding square, unlike Unity, which collides a true circle.
        /// </summary>
        internal override Vector2 LocalHalfSize { get { return new Vector2(radius, radius); } }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        /// <summary>
        /// Only the points' bounding box collides, unlike Unity, which collides the polygon's own
        /// shape.
        /// </summary>
        internal override Vector2 LocalHalfSize
        {
            get
            {
                Vector2 h = Vector2.zero;
                foreach (Vector2 p in points) h = new Vector2(Math.Max(h.x, Math.Abs(p.x)), Math.Max(h.y, Math.Abs(p.y)));
                return h;
            }
        }

        internal override void OnCopied(Func<object, object> remap) { points = (Vector2[])points.Clone(); }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    /// <summary>What one collider of a pair is told about the other.</summary>
    public class Collision2D
    {
        public Collider2D collider;
        public Transform transform;
        public GameObject gameObject;
        public Rigidbody2D rigidbody;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>A touching pair's bodies, normal and the total impulses of its solve, kept for the next step.</summary>
        sealed class Contact
        {
            public Rigidbody2D a, b;
            public Vector2 normal;
            public float normalImpulse, frictionImpulse;
        }

        static Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact> s_touching = new Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact>();

        static List<T> Live<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.s_objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is T && !c.m_destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) found.Add((T)c);
            return found;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Live<Collider2D>().FindAll(c =>
            {
                Vector2 d = point - c.Center, h = c.HalfSize;
                Vector2 outside = new Vector2(Math.Max(Math.Abs(d.x) - h.x, 0f), Math.Max(Math.Abs(d.y) - h.y, 0f));
                return outside.magnitude <= radius;
            }).ToArray();
        }

        internal static void Reset() { s_touching.Clear(); }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                if (!body.isKinematic) body.velocity += (gravity * body.gravityScale + body.m_force / body.mass) * dt;
                body.m_force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            List<Collider2D> colliders = Live<Collider2D>();
            Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact> touching = new Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact>();
            List<Contact> contacts = new List<Contact>();
            List<Action> messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (bodyA == null && bodyB == null)) continue;
                    if (!a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                    Vector2 d = a.Center - b.Center, reach = a.HalfSize + b.HalfSize;
                    float overlapX = reach.x - Math.Abs(d.x), overlapY = reach.y - Math.Abs(d.y);
                    if (overlapX <= 0f || overlapY <= 0f) continue;

                    KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    Contact last;
                    bool first = !s_touching.TryGetValue(pair, out last);
                    if (a.isTrigger || b.isTrigger)
                    {
                        touching[pair] = null;
                        // A trigger pair only sends OnTriggerEnter2D here; Unity also sends
                        // OnTriggerStay2D and OnTriggerExit2D.
                        if (!first) continue;
                        Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                        Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                        continue;
                    }

                    // The normal points from b toward a: the way a is pushed out.
                    Vector2 normal = overlapX < overlapY ? new Vector2(d.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, d.y < 0f ? -1f : 1f);
                    float depth = Math.Min(overlapX, overlapY);
                    Vector2 velocityA = bodyA != null ? bodyA.velocity : Vector2.zero, velocityB = bodyB != null ? bodyB.velocity : Vector2.zero;
                    Vector2 point = (Clamp(b.Center, a) + Clamp(a.Center, b)) / 2f;
                    Separate(bodyA, bodyB, normal, depth);
                    Contact contact = last != null && last.normal == normal ? last : new Contact { normal = normal };
                    contact.a = bodyA;
                    contact.b = bodyB;
                    contacts.Add(touching[pair] = contact);
                    string message = first ? "OnCollisionEnter2D" : "OnCollisionStay2D";
                    messages.Add(() =>
                    {
                        Engine.SendToObject(a.gameObject, message, Report(b, velocityA - velocityB, point, normal));
                        Engine.SendToObject(b.gameObject, message, Report(a, velocityB - velocityA, point, -normal));
                    });
                }
            // As in Unity, stacks settle over repeated solves from the last step's impulses, and the messages come after them, so a script's velocity stands.
            contacts.ForEach(c => Apply(c, c.normalImpulse, c.frictionImpulse));
            for (int i = 0; i < 8; i++) contacts.ForEach(Solve);
            messages.ForEach(send => send());
            // A pair missing from the new table gets no OnCollisionExit2D or OnTriggerExit2D here,
            // unlike Unity, which sends them.
            s_touching = touching;
        }

        static Vector2 Clamp(Vector2 p, Collider2D c)
        {
            Vector2 center = c.Center, h = c.HalfSize;
            return new Vector2(Mathf.Clamp(p.x, center.x - h.x, center.x + h.x), Mathf.Clamp(p.y, center.y - h.y, center.y + h.y));
        }

        static Collision2D Report(Collider2D other, Vector2 relativeVelocity, Vector2 point, Vector2 normal)
        {
            return new Collision2D
            {
                collider = other, transform = other.transform, gameObject = other.gameObject, rigidbody = other.attachedRigidbody,
                relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint2D { point = point, normal = normal } }
            };
        }

        static float InverseMass(Rigidbody2D body) { return body != null && body.dynamic ? 1f / body.mass : 0f; }

        /// <summary>Pushes the bodies apart, shared by mass.</summary>
        static void Separate(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float depth)
        {
            float inverseA = InverseMass(a), inverseB = InverseMass(b);
            if (inverseA > 0f) a.transform.position += (Vector3)(normal * depth * inverseA / (inverseA + inverseB));
            if (inverseB > 0f) b.transform.position -= (Vector3)(normal * depth * inverseB / (inverseA + inverseB));
        }

        /// <summary>
        /// Takes away the velocity that drives the bodies together now, shared by mass, keeping the pair's total
        /// normal impulse at or above 0; friction takes the sliding along the surface, its total within 0.4 times that.
        /// </summary>
        static void Solve(Contact c)
        {
            float inverse = InverseMass(c.a) + InverseMass(c.b);
            if (inverse == 0f) return;
            Vector2 relative = (c.a != null ? c.a.velocity : Vector2.zero) - (c.b != null ? c.b.velocity : Vector2.zero);
            Vector2 tangent = new Vector2(-c.normal.y, c.normal.x);
            float normalImpulse = Math.Max(c.normalImpulse - Vector2.Dot(relative, c.normal) / inverse, 0f);
            // Friction is fixed at 0.4 and there is no bounce. Any sharedMaterial is ignored,
            // unlike Unity, which takes friction and bounciness from the material.
            float frictionImpulse = Mathf.Clamp(c.frictionImpulse - Vector2.Dot(relative, tangent) / inverse, -0.4f * normalImpulse, 0.4f * normalImpulse);
            Apply(c, normalImpulse - c.normalImpulse, frictionImpulse - c.frictionImpulse);
            c.normalImpulse = normalImpulse;
            c.frictionImpulse = frictionImpulse;
        }

        /// <summary>Gives a the impulse along the normal and the surface, and b the opposite.</summary>
        static void Apply(Contact c, float normalImpulse, float frictionImpulse)
        {
            Vector2 impulse = c.normal * normalImpulse + new Vector2(-c.normal.y, c.normal.x) * frictionImpulse;
            if (InverseMass(c.a) > 0f) c.a.velocity += impulse * InverseMass(c.a);
            if (InverseMass(c.b) > 0f) c.b.velocity -= impulse * InverseMass(c.b);
        }
    }
}
