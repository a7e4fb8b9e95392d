// Stand-in for the Unity engine's physics: 2D bodies moved by forces, trigger events between
// overlapping colliders, point queries, and rays against 3D colliders. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1, drag;
        public bool isKinematic;
        public Vector2 velocity;
        Vector2 force;

        internal override void Created() { Physics2D.bodies.Add(this); }
        internal override void Removed() { Physics2D.bodies.Remove(this); }

        public void AddRelativeForce(Vector2 f) { force += (Vector2)(transform.rotation * (Vector3)f); }

        /// <summary>
        /// No gravity is applied here, unlike Unity, where a dynamic body falls under gravity
        /// scaled by its gravityScale.
        /// </summary>
        internal void Move(float dt)
        {
            if (!isKinematic)
            {
                velocity += force / Mathf.Max(mass, 1e-4f) * dt;
                velocity *= 1 / (1 + drag * dt);
                transform.position += (Vector3)(velocity * dt);
            }
            force = Vector2.zero;
        }
    }

    public class Collider2D : Behaviour
    {
        internal readonly int id = ++Physics2D.ids;
        public bool isTrigger;

        internal override void Created() { Physics2D.colliders.Add(this); }
        internal override void Removed() { Physics2D.colliders.Remove(this); }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody2D>(); if (r) return r; }
                return null;
            }
        }

        internal Vector2 Center { get { return transform.position; } }
        internal virtual Vector2 Extents { get { return Vector2.zero; } }
        internal virtual float Radius { get { return -1; } }

        internal bool OverlapPoint(Vector2 p)
        {
            Vector2 c = Center, e = Extents;
            if (Radius >= 0) return (p - c).magnitude <= Radius;
            return Math.Abs(p.x - c.x) <= e.x && Math.Abs(p.y - c.y) <= e.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 Extents { get { float r = Radius; return new Vector2(r, r); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The extents stay axis-aligned and ignore rotation, unlike Unity, where a box collider
        /// turns with its transform.
        /// </summary>
        internal override Vector2 Extents { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public static class Physics2D
    {
        internal static int ids;
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<long> touching = new HashSet<long>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

        /// <summary>
        /// The default mask of -1 takes in every layer, whereas Unity's default,
        /// DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1)
        {
            return colliders.FindAll(c => c.enabled && c.gameObject.activeInHierarchy && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(point)).ToArray();
        }

        struct Entry
        {
            public Collider2D c;
            public float minX, maxX, minY, maxY, radius;
            public Vector2 center, extents;
            public bool body;
        }

        /// <summary>Moves the bodies, then sends OnTriggerEnter2D for pairs that began to overlap: sorted on x and swept.</summary>
        internal static void Step(float dt)
        {
            // Only OnTriggerEnter2D is sent, on the step a pair starts to overlap; Unity also
            // sends OnTriggerStay2D while they stay overlapped and OnTriggerExit2D when they part.
            foreach (Rigidbody2D b in bodies.ToArray()) { if (!b.destroyed && b.gameObject.activeInHierarchy) b.Move(dt); }
            var list = new List<Entry>(colliders.Count);
            foreach (Collider2D c in colliders)
            {
                if (!c.enabled || c.destroyed || !c.gameObject.activeInHierarchy) continue;
                var e = new Entry { c = c, center = c.Center, extents = c.Extents, radius = c.Radius, body = c.attachedRigidbody != null };
                e.minX = e.center.x - e.extents.x; e.maxX = e.center.x + e.extents.x;
                e.minY = e.center.y - e.extents.y; e.maxY = e.center.y + e.extents.y;
                list.Add(e);
            }
            Entry[] all = list.ToArray();
            Array.Sort(all, (a, b) => a.minX.CompareTo(b.minX));
            var now = new HashSet<long>();
            var began = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Length; i++)
            {
                Entry a = all[i];
                int la = a.c.gameObject.layer;
                for (int j = i + 1; j < all.Length && all[j].minX <= a.maxX; j++)
                {
                    Entry b = all[j];
                    if (b.minY > a.maxY || b.maxY < a.minY) continue;
                    if (!a.c.isTrigger && !b.c.isTrigger) continue;
                    if (!a.body && !b.body) continue;
                    if (ignored[la, b.c.gameObject.layer] || a.c.gameObject == b.c.gameObject) continue;
                    if (!Overlap(a, b)) continue;
                    long key = a.c.id < b.c.id ? (long)a.c.id << 32 | (uint)b.c.id : (long)b.c.id << 32 | (uint)a.c.id;
                    now.Add(key);
                    if (!touching.Contains(key)) began.Add(new KeyValuePair<Collider2D, Collider2D>(a.c, b.c));
                }
            }
            touching = now;
            foreach (var pair in began)
            {
                if (Live(pair.Key) && Live(pair.Value)) pair.Key.gameObject.SendMessage("OnTriggerEnter2D", pair.Value, SendMessageOptions.DontRequireReceiver);
                if (Live(pair.Key) && Live(pair.Value)) pair.Value.gameObject.SendMessage("OnTriggerEnter2D", pair.Key, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool Live(Collider2D c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static bool Overlap(Entry a, Entry b)
        {
            if (a.radius >= 0 && b.radius >= 0) return (a.center - b.center).magnitude <= a.radius + b.radius;
            if (a.radius < 0 && b.radius < 0) return true;
            Entry circle = a.radius >= 0 ? a : b, box = a.radius >= 0 ? b : a;
            float dx = Math.Max(Math.Abs(circle.center.x - box.center.x) - box.extents.x, 0);
            float dy = Math.Max(Math.Abs(circle.center.y - box.center.y) - box.extents.y, 0);
            return dx * dx + dy * dy <= circle.radius * circle.radius;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal override void Created() { Physics.colliders.Add(this); }
        internal override void Removed() { Physics.colliders.Remove(this); }
        internal virtual float Hit(Ray ray) { return -1; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box is tested as axis-aligned, ignoring rotation, unlike Unity, where the box
        /// collider follows its transform's rotation.
        /// </summary>
        internal override float Hit(Ray ray)
        {
            Vector3 c = transform.position, h = Vector3.Scale(size, transform.lossyScale) / 2;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - Math.Abs(h.x), c.y - Math.Abs(h.y), c.z - Math.Abs(h.z) }, hi = { c.x + Math.Abs(h.x), c.y + Math.Abs(h.y), c.z + Math.Abs(h.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return -1; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside the box hits it at distance 0, whereas Unity's Raycast does
            // not report a collider that contains the ray's origin.
            return near <= far && far >= 0 ? Math.Max(near, 0) : -1;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in colliders)
            {
                if (!c.enabled || c.destroyed || !c.gameObject.activeInHierarchy || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                float d = c.Hit(ray);
                if (d >= 0 && d <= maxDistance && d < hit.distance) hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
            }
            return hit.collider != null;
        }
    }
}
