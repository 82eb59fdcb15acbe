// Stand-in for the Unity engine's 2D physics: each fixed step a non-static body moves by its velocity (no gravity,
// no contacts: the scenes' ground is not written) and box colliders that start or stop overlapping, one a trigger
// and one on a moving body, get OnTriggerEnter2D / OnTriggerExit2D; queries hit nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f;

        /// <summary>
        /// In this stub the velocity changes at once and mass plays no part, as if it were 1; Unity
        /// divides the force by the body's mass and applies it during the next physics step.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * Time.fixedDeltaTime, velocity.y + force.y * Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        internal virtual Vector2 Size => Vector2.zero;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public class Effector2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider;

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public static class Physics2D
    {
        static List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        static bool Moving(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b.bodyType != RigidbodyType2D.Static;
            return false;
        }

        /// <summary>
        /// Compares boxes that stay aligned with the world axes, so rotation is ignored; Unity's
        /// box colliders turn with their transform.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 ca = a.transform.TransformPoint(a.offset), cb = b.transform.TransformPoint(b.offset);
            Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            return Mathf.Abs(ca.x - cb.x) * 2 <= Mathf.Abs(a.Size.x * sa.x) + Mathf.Abs(b.Size.x * sb.x)
                && Mathf.Abs(ca.y - cb.y) * 2 <= Mathf.Abs(a.Size.y * sa.y) + Mathf.Abs(b.Size.y * sb.y);
        }

        // One fixed step of the simulation, run after FixedUpdate.
        internal static void Step()
        {
            var cols = new List<Collider2D>();
            foreach (var g in Headless.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.comps)
                {
                    if (c is Rigidbody2D b && b.bodyType != RigidbodyType2D.Static)
                        g.tr.position += (Vector3)(b.velocity * Time.fixedDeltaTime);
                    if (c is Collider2D col && col.enabled) cols.Add(col);
                }
            }
            var now = new List<(Collider2D, Collider2D)>(); // in scene order, so a step's messages are repeatable
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if ((a.isTrigger || b.isTrigger) && (Moving(a.transform) || Moving(b.transform)) && Overlap(a, b)) now.Add((a, b));
                }
            foreach (var p in now) if (!touching.Contains(p)) Send("OnTriggerEnter2D", p);
            foreach (var p in touching) if (!now.Contains(p)) Send("OnTriggerExit2D", p);
            touching = now;
        }

        static void Send(string message, (Collider2D a, Collider2D b) p)
        {
            if (!p.a.destroyed && !p.b.destroyed) p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
            if (!p.a.destroyed && !p.b.destroyed) p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D();
        }

        public static Collider2D[] OverlapCapsuleAll(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, int layerMask)
        {
            return new Collider2D[0];
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
