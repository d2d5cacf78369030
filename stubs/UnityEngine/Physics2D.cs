// A plain stand-in for the Unity engine's 2D physics, not Unity: boxes, gravity, contacts and a raycast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    // A box of the given size around the object's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            var d = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                float near = 0, far = distance;
                Vector2 center = c.transform.position;
                if (Clip(origin.x, d.x, center.x, c.size.x / 2, ref near, ref far) && Clip(origin.y, d.y, center.y, c.size.y / 2, ref near, ref far))
                {
                    distance = near;
                    hit = new RaycastHit2D { collider = c, point = origin + d * near };
                }
            }
            return hit;
        }

        // Narrows [near, far] to the part of the ray inside the box on one axis; false when none is left.
        static bool Clip(float origin, float d, float center, float half, ref float near, ref float far)
        {
            if (d == 0) return Math.Abs(origin - center) <= half;
            float a = (center - half - origin) / d, b = (center + half - origin) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }

        // Moves the bodies, then sends the messages of the contacts that began.
        internal static void Step()
        {
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.velocity += gravity * (body.gravityScale * Time.deltaTime);
                Slide(body, colliders, true);
                Slide(body, colliders, false);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (var b in colliders)
                {
                    var o = Overlap(a, b);
                    if (a == b || o.x < -0.01f || o.y < -0.01f || now.Contains((b, a))) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b)) || contacts.Contains((b, a))) continue;
                    Enter(a, b);
                    Enter(b, a);
                }
            contacts = now;
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (var script in self.GetComponents<MonoBehaviour>())
                if (self.isTrigger || other.isTrigger) script.Send("OnTriggerEnter2D", other);
                else script.Send("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }

        // Moves the body along one axis, then pushes it out of the solid boxes it entered and stops it on that axis.
        static void Slide(Rigidbody2D body, Collider2D[] colliders, bool alongX)
        {
            var t = body.transform;
            var step = body.velocity * Time.deltaTime;
            t.position += alongX ? new Vector3(step.x, 0) : new Vector3(0, step.y);
            var own = body.GetComponent<Collider2D>();
            if (own == null || own.isTrigger || !own.enabled) return;
            foreach (var other in colliders)
            {
                var o = Overlap(own, other);
                if (other == own || other.isTrigger || o.x <= 0.001f || o.y <= 0.001f) continue;
                var away = t.position - other.transform.position;
                if (alongX) { t.position.x += Math.Sign(away.x) * o.x; body.velocity.x = 0; }
                else { t.position.y += Math.Sign(away.y) * o.y; body.velocity.y = 0; }
            }
        }

        // How deep two boxes reach into each other on each axis; negative where they are apart.
        static Vector2 Overlap(Collider2D a, Collider2D b)
        {
            var d = a.transform.position - b.transform.position;
            return new Vector2((a.size.x + b.size.x) / 2 - Math.Abs(d.x), (a.size.y + b.size.y) / 2 - Math.Abs(d.y));
        }
    }
}
