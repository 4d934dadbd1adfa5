// Stand-in for Unity's 2D physics: circle and box colliders overlap-tested every fixed step between enabled colliders of
// active objects where one side has a Rigidbody2D; OnTriggerEnter2D/OnTriggerExit2D go to both sides. Rigidbody2D moves
// its object by its velocity, forces and gravity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.position; } }
        internal bool Live { get { return Alive(this) && enabled && gameObject.activeInHierarchy; } }
        internal abstract Vector2 Extent { get; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        internal override Vector2 Extent { get { return new Vector2(WorldRadius, WorldRadius); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extent
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Mathf.Abs(s.x) / 2, size.y * Mathf.Abs(s.y) / 2); }
        }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        Vector2 velocity, force;

        public void AddForce(Vector2 f, ForceMode2D mode) { force += f; }

        internal void Integrate(float dt)
        {
            if (bodyType != RigidbodyType2D.Dynamic) { force = Vector2.zero; return; }
            velocity += (force + new Vector2(0, -9.81f * gravityScale)) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public static class Physics2D
    {
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Register(Collider2D c) { if (!colliders.Contains(c)) colliders.Add(c); }

        internal static void Reset() { colliders.Clear(); touching.Clear(); }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in GameObject.All.ToList().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null))
                rb.Integrate(dt);

            colliders.RemoveAll(c => !Object.Alive(c) && !touching.Any(p => p.Item1 == (object)c || p.Item2 == (object)c));
            List<Collider2D> live = colliders.Where(c => c.Live).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject) continue;
                    // Pairs of two solid colliders are skipped, so nothing here blocks, pushes
                    // apart or sends OnCollisionEnter2D, which Unity does for such pairs when one
                    // has a dynamic body.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (Overlaps(a, b)) now.Add(Key(a, b));
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(pair);
                Notify(pair.Item1, pair.Item2, "OnTriggerExit2D");
                Notify(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                touching.Add(pair);
                Notify(pair.Item1, pair.Item2, "OnTriggerEnter2D");
                Notify(pair.Item2, pair.Item1, "OnTriggerEnter2D");
            }
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (!Object.Alive(self) || !self.gameObject.activeInHierarchy) return;
            EngineLoop.Send(self.gameObject, message, other);
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            Vector2 d = b.Center - a.Center;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) return d.magnitude <= ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D c1) return CircleBox(c1, b);
            if (b is CircleCollider2D c2) return CircleBox(c2, a);
            // Boxes are tested as upright rectangles and the object's rotation is ignored; in
            // Unity a box collider turns with its transform.
            return Mathf.Abs(d.x) <= a.Extent.x + b.Extent.x && Mathf.Abs(d.y) <= a.Extent.y + b.Extent.y;
        }

        static bool CircleBox(CircleCollider2D c, Collider2D box)
        {
            Vector2 center = box.Center, e = box.Extent, p = c.Center;
            var closest = new Vector2(Mathf.Clamp(p.x, center.x - e.x, center.x + e.x), Mathf.Clamp(p.y, center.y - e.y, center.y + e.y));
            return (p - closest).magnitude <= c.WorldRadius;
        }
    }
}
