// Stand-in for the Unity engine's physics, written for this project's scripts: not Unity's code.
// Plain on purpose: colliders are axis-aligned boxes, nothing falls or bounces. Each frame the
// overlaps of a trigger with another collider, one of the two with a Rigidbody (its own or a
// parent's), send OnTriggerEnter/Exit, overlaps of two solid colliders of which one has a moving
// (non-kinematic) Rigidbody send OnCollisionEnter/Exit, and a playing ParticleSystem reaches the
// collider straight below it (OnParticleCollision).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                {
                    Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return new Vector3(0.1f, 0.1f, 0.1f); } }

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(LocalCenter);
            Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
            Vector3 h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            min = c - h;
            max = c + h;
        }

        internal bool Live { get { return enabled && !m_destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>
        /// The sphere is treated as a cube with sides of twice the radius, so a radius of 0.5 gives
        /// a 1 by 1 by 1 box. Unity tests the real sphere, which leaves out the box's corners.
        /// </summary>
        internal override Vector3 LocalSize { get { return Vector3.one * (2 * radius); } }
    }

    /// <summary>
    /// A mesh collider keeps the base 0.1 box around its object's origin, scaled by the object,
    /// whatever the mesh is. Unity collides against the mesh's shape.
    /// </summary>
    public class MeshCollider : Collider { }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        internal bool m_sleeping;

        public void Sleep() { m_sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { m_sleeping = false; }
    }

    /// <summary>
    /// Only the other collider is carried, unlike Unity's Collision, which also gives contact
    /// points, impulse and relative velocity.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        /// <summary>
        /// This gives the collider's own transform even when a parent holds the Rigidbody. Unity's
        /// RaycastHit.transform is that of the Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>Plays while its object is active, reaching the collider straight below it.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get { return gameObject.activeInHierarchy; } }
    }

    /// <summary>A component the engine moves on a bit every frame before the physics step.</summary>
    internal interface ISimulated
    {
        void Simulate(float deltaTime);
    }

    public static class Physics
    {
        static HashSet<long> s_ignoredLayers = new HashSet<long>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> s_triggers = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> s_collisions = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            s_ignoredLayers.Add(LayerKey(layer1, layer2));
            s_ignoredLayers.Add(LayerKey(layer2, layer1));
        }

        static long LayerKey(int a, int b) { return ((long)a << 32) | (uint)b; }

        internal static void Reset()
        {
            s_ignoredLayers = new HashSet<long>();
            s_triggers = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            s_collisions = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        }

        /// <summary>The object of the collider and, when different, that of its Rigidbody.</summary>
        static void Notify(Collider self, string message, object arg)
        {
            if (self.m_destroyed) return;
            GameObject go = self.gameObject;
            Engine.SendMessage(go, message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != go) Engine.SendMessage(r.gameObject, message, arg, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Step()
        {
            List<Collider> colliders = new List<Collider>();
            List<ParticleSystem> particles = new List<ParticleSystem>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    ISimulated sim = c as ISimulated;
                    if (sim != null && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    {
                        try { sim.Simulate(Time.deltaTime); }
                        catch (Exception e) { Engine.LogException(e); }
                    }
                    Collider col = c as Collider;
                    if (col != null && col.enabled) colliders.Add(col);
                    ParticleSystem ps = c as ParticleSystem;
                    if (ps != null && ps.isPlaying) particles.Add(ps);
                }
            }

            var triggers = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            var collisions = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            // Boxes sorted by their left side: a box only meets those that start before it ends.
            colliders.Sort((p, q) => p.GetInstanceID().CompareTo(q.GetInstanceID()));
            int n = colliders.Count;
            Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
            Rigidbody[] bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                colliders[i].Bounds(out mins[i], out maxs[i]);
                bodies[i] = colliders[i].attachedRigidbody;
            }
            int[] order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, (p, q) => mins[p].x.CompareTo(mins[q].x));
            for (int oi = 0; oi < n; oi++)
            {
                for (int oj = oi + 1; oj < n && mins[order[oj]].x <= maxs[order[oi]].x; oj++)
                {
                    int i = Math.Min(order[oi], order[oj]), j = Math.Max(order[oi], order[oj]);
                    Collider a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool aMoving = bodies[i] != null && !bodies[i].isKinematic, bMoving = bodies[j] != null && !bodies[j].isKinematic;
                    if (!trigger && !aMoving && !bMoving) continue;
                    // Two colliders neither of which has a Rigidbody never meet.
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if (a.gameObject == b.gameObject || s_ignoredLayers.Contains(LayerKey(a.gameObject.layer, b.gameObject.layer))) continue;
                    if (bodies[i] != null && (object)bodies[i] == bodies[j]) continue;
                    if (mins[i].y > maxs[j].y || mins[j].y > maxs[i].y || mins[i].z > maxs[j].z || mins[j].z > maxs[i].z) continue;
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    (trigger ? triggers : collisions)[key] = new KeyValuePair<Collider, Collider>(a, b);
                }
            }
            // Only Enter and Exit messages go out. This stub sends no OnTriggerStay or
            // OnCollisionStay, which Unity sends on every physics step while a pair keeps
            // touching.
            Dispatch(s_triggers, triggers, "OnTriggerEnter", "OnTriggerExit", false);
            Dispatch(s_collisions, collisions, "OnCollisionEnter", "OnCollisionExit", true);
            s_triggers = triggers;
            s_collisions = collisions;

            foreach (ParticleSystem ps in particles)
            {
                Collider below = Below(ps.transform.position, colliders, ps.gameObject);
                if (below == null) continue;
                Notify(below, "OnParticleCollision", ps.gameObject);
                Engine.SendMessage(ps.gameObject, "OnParticleCollision", below.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }

        static void Dispatch(Dictionary<long, KeyValuePair<Collider, Collider>> before, Dictionary<long, KeyValuePair<Collider, Collider>> now, string enter, string exit, bool collision)
        {
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now)
            {
                if (before.ContainsKey(p.Key)) continue;
                Collider a = p.Value.Key, b = p.Value.Value;
                if (!a.Live || !b.Live) continue;
                Notify(a, enter, collision ? (object)new Collision(b) : b);
                if (!a.Live || !b.Live) continue;
                Notify(b, enter, collision ? (object)new Collision(a) : a);
            }
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in before)
            {
                if (now.ContainsKey(p.Key)) continue;
                Collider a = p.Value.Key, b = p.Value.Value;
                if (!a.Live || !b.Live) continue;
                Notify(a, exit, collision ? (object)new Collision(b) : b);
                Notify(b, exit, collision ? (object)new Collision(a) : a);
            }
        }

        /// <summary>The highest live collider whose box lies under the point, leaving out the given object's tree.</summary>
        internal static Collider Below(Vector3 p, List<Collider> colliders, GameObject exclude)
        {
            Collider best = null;
            float bestTop = float.NegativeInfinity;
            foreach (Collider c in colliders)
            {
                if (!c.Live || IsIn(c.transform, exclude.transform)) continue;
                Vector3 min, max;
                c.Bounds(out min, out max);
                if (p.x < min.x || p.x > max.x || p.z < min.z || p.z > max.z || min.y > p.y) continue;
                if (max.y > bestTop) { bestTop = max.y; best = c; }
            }
            return best;
        }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.Live) list.Add(c);
            return list;
        }

        static bool IsIn(Transform t, Transform root)
        {
            for (; t != null; t = t.m_parent) if (t == root) return true;
            return false;
        }

        /// <summary>The nearest collider box the ray meets, on the layers of the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Vector3 min, max;
                c.Bounds(out min, out max);
                float near = 0f, far = best;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    if (Math.Abs(d[axis]) < 1e-8f)
                    {
                        hit = origin[axis] >= min[axis] && origin[axis] <= max[axis];
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / d[axis], t2 = (max[axis] - origin[axis]) / d[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                // A box that holds the origin gets near 0 and is hit at distance 0 here. In Unity,
                // a ray that starts inside a collider does not detect that collider.
                if (!hit || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
            }
            return hitInfo.collider != null;
        }
    }
}
