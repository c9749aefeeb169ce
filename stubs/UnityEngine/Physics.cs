/*
 * Stand-in for the Unity engine: 2D bodies and box colliders, the queries and the physics step
 * (gravity, pushing bodies out of static colliders, one-way platforms, touch messages).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Moves each body by gravity and its velocity, pushes it out of overlapping static colliders,
    /// then compares this step's touching pairs with the last step's to send enter, stay and exit
    /// messages. Unlike Unity, bodies never push each other, friction and excludeLayers are
    /// ignored, and triggers get no stay message.
    /// </summary>
    public enum ForceMode2D { Impulse }

    public class PhysicsMaterial2D : Object
    {
        public float friction;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>
        /// The mode is ignored, so every force acts as an impulse that changes velocity by force
        /// over mass at once.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force * (1 / mass);
        }
    }

    public class Collider2D : Component
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
        public LayerMask excludeLayers;

        public Bounds bounds
        {
            get
            {
                Box box = Box.Of(this);
                return new Bounds(box.center, new Vector3(box.Reach(Vector2.right), box.Reach(Vector2.up), 0));
            }
        }

        // The Rigidbody2D on this object or its nearest parent; none for a static collider.
        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb && rb)
                        return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D { }

    // Treated as the box of its size.
    public class CapsuleCollider2D : Collider2D { }

    public class PlatformEffector2D : Component
    {
        public int colliderMask = -1;
    }

    /// <summary>
    /// Holds only the other object and its collider, without the contacts and relative velocity
    /// that Unity's Collision2D gives.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 normal;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static Dictionary<(Collider2D, Collider2D), bool> touches = new Dictionary<(Collider2D, Collider2D), bool>();

        // The nearest hit within distance; triggers count, and a box that strictly holds the origin
        // is skipped.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Unity by default reports a ray that starts inside a collider as a hit at distance 0,
            // whereas this stub passes over such a box.
            RaycastHit2D nearest = default;
            foreach (Collider2D c in Engine.Live<Collider2D>())
                if (InMask(c, layerMask) && Box.Of(c).Ray(origin, direction.normalized, out float at, out Vector2 normal) && at <= distance)
                {
                    nearest = new RaycastHit2D { collider = c, normal = normal };
                    distance = at;
                }
            return nearest;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Engine.Live<Collider2D>().Where(c => InMask(c, layerMask) && Box.Of(c).Holds(point, radius)).ToArray();
        }

        static bool InMask(Collider2D c, int layerMask)
        {
            return (layerMask & 1 << c.gameObject.layer) != 0;
        }

        // A collider with a PlatformEffector2D collides only with the layers in its colliderMask.
        static bool Admits(Collider2D platform, Collider2D other)
        {
            PlatformEffector2D effector = platform.GetComponent<PlatformEffector2D>();
            return !effector || InMask(other, effector.colliderMask);
        }

        internal static void Step()
        {
            List<Collider2D> colliders = Engine.Live<Collider2D>().ToList();
            Dictionary<Collider2D, Rigidbody2D> bodies = colliders.ToDictionary(c => c, c => c.body);
            foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>().ToList())
            {
                rb.velocity += gravity * (rb.gravityScale * Time.fixedDeltaTime);
                rb.transform.position = (Vector2)rb.transform.position + rb.velocity * Time.fixedDeltaTime;
                foreach (Collider2D own in colliders.Where(c => !c.isTrigger && bodies[c] == rb))
                    foreach (Collider2D wall in colliders.Where(c => !c.isTrigger && !bodies[c] && Admits(c, own)))
                        if (Box.Of(own).Overlaps(Box.Of(wall), 0, out Vector2 push) && Pushes(wall, rb, push))
                        {
                            rb.transform.position = (Vector2)rb.transform.position + push;
                            Vector2 normal = push.normalized;
                            float into = Vector2.Dot(rb.velocity, normal);
                            if (into < 0)
                                rb.velocity -= normal * into;
                        }
            }

            Dictionary<Collider2D, Box> boxes = colliders.ToDictionary(c => c, Box.Of);
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (bodies[a] != bodies[b] && (trigger || Admits(a, b) && Admits(b, a)) && boxes[a].Overlaps(boxes[b], 0.01f, out _))
                        now[(a, b)] = trigger;
                }
            foreach (var touch in touches.Where(t => !now.ContainsKey(t.Key)))
                Send(touch.Key, touch.Value ? "OnTriggerExit2D" : "OnCollisionExit2D", touch.Value);
            foreach (var touch in now)
                if (!touches.ContainsKey(touch.Key))
                    Send(touch.Key, touch.Value ? "OnTriggerEnter2D" : "OnCollisionEnter2D", touch.Value);
                else if (!touch.Value)
                    Send(touch.Key, "OnCollisionStay2D", false);
            touches = now;
        }

        // A one-way platform pushes a body only upward, and only while it is not moving up.
        static bool Pushes(Collider2D wall, Rigidbody2D rb, Vector2 push)
        {
            return (push.x != 0 || push.y != 0)
                && (!wall.GetComponent<PlatformEffector2D>() || push.y > 0 && rb.velocity.y <= 0);
        }

        static void Send((Collider2D, Collider2D) pair, string message, bool trigger)
        {
            (Collider2D a, Collider2D b) = pair;
            Engine.Send(a.gameObject, message, trigger ? b : new Collision2D { gameObject = b.gameObject, collider = b });
            Engine.Send(b.gameObject, message, trigger ? a : new Collision2D { gameObject = a.gameObject, collider = a });
        }
    }

    // A collider's world box: its centre, half size and axes (turned by eulerAngles.z).
    internal struct Box
    {
        public Vector2 center, half, u, v;

        public static Box Of(Collider2D c)
        {
            Transform t = c.transform;
            Vector3 scale = t.localScale;
            Vector2 right = t.right;
            return new Box
            {
                center = (Vector2)t.position + new Vector2(c.offset.x * scale.x, c.offset.y * scale.y),
                half = new Vector2(c.size.x * MathF.Abs(scale.x) / 2, c.size.y * MathF.Abs(scale.y) / 2),
                u = right,
                v = Vector2.Perpendicular(right)
            };
        }

        // How far the box reaches from its centre along a direction.
        public float Reach(Vector2 axis)
        {
            return half.x * MathF.Abs(Vector2.Dot(u, axis)) + half.y * MathF.Abs(Vector2.Dot(v, axis));
        }

        // Separating axes: true when the boxes overlap or lie within margin; push is the shortest
        // move that takes this box out of the other.
        public bool Overlaps(Box other, float margin, out Vector2 push)
        {
            push = Vector2.zero;
            float least = float.MaxValue;
            foreach (Vector2 axis in new[] { u, v, other.u, other.v })
            {
                float apart = Vector2.Dot(center - other.center, axis);
                float depth = Reach(axis) + other.Reach(axis) - MathF.Abs(apart);
                if (depth < -margin)
                    return false;
                if (depth < least)
                {
                    least = depth;
                    push = axis * (apart < 0 ? -depth : depth);
                }
            }
            return true;
        }

        // Where a ray enters the box and the normal there; a ray that starts on an edge hits at 0,
        // unless it points away from the box.
        public bool Ray(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            float near = float.MinValue, far = float.MaxValue;
            bool inside = true;
            normal = Vector2.zero;
            distance = 0;
            foreach ((Vector2 axis, float h) in new[] { (u, half.x), (v, half.y) })
            {
                float o = Vector2.Dot(origin - center, axis), d = Vector2.Dot(direction, axis);
                inside &= MathF.Abs(o) < h - 1e-4f;
                if (MathF.Abs(d) < 1e-6f)
                {
                    if (MathF.Abs(o) > h)
                        return false;
                    continue;
                }
                float enter = MathF.Min((-h - o) / d, (h - o) / d), exit = MathF.Max((-h - o) / d, (h - o) / d);
                if (enter > near)
                {
                    near = enter;
                    normal = axis * -MathF.Sign(d);
                }
                far = MathF.Min(far, exit);
            }
            distance = MathF.Max(near, 0);
            return !inside && near <= far && far > 0;
        }

        public bool Holds(Vector2 point, float radius)
        {
            Vector2 local = point - center;
            float dx = MathF.Max(MathF.Abs(Vector2.Dot(local, u)) - half.x, 0);
            float dy = MathF.Max(MathF.Abs(Vector2.Dot(local, v)) - half.y, 0);
            return dx * dx + dy * dy <= radius * radius;
        }
    }
}
