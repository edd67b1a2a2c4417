// Stands in for Unity (UnityEngine): 2D physics with circle colliders, rigidbodies, triggers and the
// three queries the scripts use. Only the members that the scripts, the start and the tests call;
// not Unity's own code. No solid collisions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius => radius * Math.Abs(transform.lossyScale.x);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public float mass = 1;
        Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }

        /// <summary>
        /// No gravity is applied here, unlike Unity, where a Rigidbody2D with the default gravity
        /// scale falls under Physics2D.gravity.
        /// </summary>
        internal void Step(float dt)
        {
            velocity += force / mass * dt;
            force = Vector2.zero;
            velocity *= 1 / (1 + dt * drag);
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        static List<CircleCollider2D> Colliders() => Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.enabled).ToList();

        static float Distance(CircleCollider2D collider, Vector2 point) => Vector2.Distance(collider.transform.position, point);

        internal static void Reset() => touching.Clear();

        /// <summary>Moves the bodies, then tells both sides of every trigger contact that has just begun.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Step(dt);
            List<CircleCollider2D> colliders = Colliders();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            var begun = new List<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.owner != b.owner
                        && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                        && Distance(a, b.transform.position) < a.worldRadius + b.worldRadius)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                            begun.Add((a, b));
                    }
                }
            }
            touching = now;
            // Only the enter message is sent; Unity also sends OnTriggerStay2D and
            // OnTriggerExit2D, which this stub never does.
            foreach (var (a, b) in begun)
            {
                Host.Send(a.owner, "OnTriggerEnter2D", b);
                Host.Send(b.owner, "OnTriggerEnter2D", a);
            }
        }

        /// <summary>Every collider that the segment crosses, nearest first.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            Vector2 line = end - start;
            float lengthSquared = Math.Max(line.x * line.x + line.y * line.y, 1e-9f);
            return Colliders()
                .Select(c =>
                {
                    Vector2 toCentre = (Vector2)c.transform.position - start;
                    float t = Math.Clamp((toCentre.x * line.x + toCentre.y * line.y) / lengthSquared, 0, 1);
                    return (collider: c, t, hit: Distance(c, start + line * t) <= c.worldRadius);
                })
                .Where(h => h.hit).OrderBy(h => h.t)
                .Select(h => new RaycastHit2D { collider = h.collider }).ToArray();
        }

        /// <summary>With a zero direction, as the scripts call it: the collider under the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored, so a collider away from the origin is never hit, unlike
            // Unity, which casts along the direction.
            return new RaycastHit2D { collider = Colliders().FirstOrDefault(c => Distance(c, origin) <= c.worldRadius) };
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c => Distance(c, point) < c.worldRadius + radius).ToArray();
        }
    }
}
