// Stand-in for UnityEngine's physics, plain: colliders as oriented boxes (a sphere as its own shape),
// rays against them with layer masks, trigger and collision messages between overlapping colliders
// (one side with a rigidbody, as in Unity), and rigidbodies that move by their velocity, forces and
// gravity. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Step moves each rigidbody, then compares the world bounding boxes of collider pairs
    /// and, against the pairs kept from the previous step in _touching, sends Enter and trigger
    /// Exit messages; rays test spheres exactly and every other shape as its local box.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Collider : Component
    {
        internal bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        /// <summary>The collider's box in its own space.</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }
        public Bounds bounds
        {
            get
            {
                SphereCollider sphere = this as SphereCollider;
                if (sphere != null)
                {
                    Vector3 s = transform.lossyScale;
                    float r = sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                    return new Bounds(transform.TransformPoint(sphere.center), Vector3.one * r * 2f);
                }
                Bounds local = LocalBox;
                Vector3 e = local.extents;
                Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
        public Vector3 ClosestPointOnBounds(Vector3 p)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, p));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        /// <summary>
        /// The capsule is treated as its enclosing box in bounds, rays and contacts, so points near
        /// its rounded ends count as hits here where Unity would miss them.
        /// </summary>
        internal override Bounds LocalBox
        {
            get
            {
                Vector3 s = Vector3.one * radius * 2f;
                s[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(center, s);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Only the mesh's bounding box is used, so rays and overlaps strike that box rather than
        /// the triangles as in Unity; a null mesh gives an empty box at the origin.
        /// </summary>
        internal override Bounds LocalBox { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public class Rigidbody : Component
    {
        internal Vector3 _force;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public float maxAngularVelocity = 7f;
        public Vector3 centerOfMass;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: _force += force / mass; break;
                case ForceMode.Acceleration: _force += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            // Torque is divided by mass, not by an inertia tensor as in Unity, so the body's shape
            // does not change how fast it spins up.
            angularVelocity += (mode == ForceMode.Force || mode == ForceMode.Impulse ? torque / mass : torque) * dt;
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
        /// <summary>
        /// Sleep only zeroes both velocities and WakeUp does nothing, since there is no sleep
        /// state: gravity and forces act again on the next step.
        /// </summary>
        public void Sleep() { velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() { }

        internal void Step(float dt)
        {
            if (isKinematic) { _force = Vector3.zero; return; }
            velocity += ((useGravity ? Physics.gravity : Vector3.zero) + _force) * dt;
            _force = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 1E-10f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();
        static readonly HashSet<int> _ignoredLayers = new HashSet<int>();

        internal static void Reset() { _touching.Clear(); _ignoredLayers.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, distance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hit = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
        /// <summary>Every collider on the ray within distance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in EngineHost.Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit h;
                if (RayCollider(c, ray, distance, out h)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        internal static bool RayCollider(Collider c, Ray ray, float distance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Transform t = c.transform;
            SphereCollider sphere = c as SphereCollider;
            if (sphere != null)
            {
                Vector3 center = t.TransformPoint(sphere.center);
                Vector3 s = t.lossyScale;
                float r = sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                Vector3 oc = ray.origin - center;
                float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
                if (disc < 0f) return false;
                float d = -b - Mathf.Sqrt(disc);
                // A ray starting inside the sphere hits it at distance 0 here, whereas Unity's
                // raycasts do not report a collider that holds the origin.
                if (d < 0f) d = q <= 0f ? 0f : -1f;
                if (d < 0f || d > distance) return false;
                hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                hit.normal = (hit.point - center).normalized;
                return true;
            }
            Bounds box = c.LocalBox;
            Vector3 lo = t.InverseTransformPoint(ray.origin);
            Vector3 ld = t.InverseTransformPoint(ray.origin + ray.direction) - lo;
            if (ld.sqrMagnitude < 1E-12f) return false;
            float ld_len = ld.magnitude;
            Ray local = new Ray(lo, ld);
            float ldist;
            if (!box.IntersectRay(local, out ldist)) return false;
            float worldDist = ldist / ld_len;
            if (worldDist > distance) return false;
            Vector3 lp = local.GetPoint(ldist);
            Vector3 rel = lp - box.center, e = box.extents, n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Mathf.Abs(Mathf.Abs(rel[i]) - e[i]);
                if (gap < best) { best = gap; n = Vector3.zero; n[i] = rel[i] >= 0 ? 1f : -1f; }
            }
            hit = new RaycastHit { point = t.TransformPoint(lp), normal = t.TransformDirection(n).normalized, distance = worldDist, collider = c };
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            // Colliders are tested by their world bounding box, not their shape, so a rotated
            // collider or a sphere's corner region can count as overlapping where Unity would not.
            return EngineHost.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }
        /// <summary>The layer collision matrix of the project's physics settings.</summary>
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { _ignoredLayers.Add(a * 32 + b); _ignoredLayers.Add(b * 32 + a); }
            else { _ignoredLayers.Remove(a * 32 + b); _ignoredLayers.Remove(b * 32 + a); }
        }

        /// <summary>One physics step: rigidbodies move, then trigger and collision messages are sent.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);
            Collider[] all = EngineHost.Colliders().ToArray();
            Bounds[] boxes = all.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if (bodies[i] == bodies[j]) continue;
                    if (_ignoredLayers.Contains(all[i].gameObject.layer * 32 + all[j].gameObject.layer)) continue;
                    bool trigger = all[i].isTrigger || all[j].isTrigger;
                    if (!trigger && (bodies[i] == null || bodies[i].isKinematic) && (bodies[j] == null || bodies[j].isKinematic)) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    Tuple<Collider, Collider> pair = Tuple.Create(all[i], all[j]);
                    now.Add(pair);
                    if (_touching.Contains(pair)) continue;
                    if (trigger) { Message(all[i], "OnTriggerEnter", all[j]); Message(all[j], "OnTriggerEnter", all[i]); }
                    else
                    {
                        Vector3 vi = bodies[i] != null ? bodies[i].velocity : Vector3.zero, vj = bodies[j] != null ? bodies[j].velocity : Vector3.zero;
                        Vector3 p = (Vector3.Max(boxes[i].min, boxes[j].min) + Vector3.Min(boxes[i].max, boxes[j].max)) * 0.5f;
                        Message(all[i], "OnCollisionEnter", Hit(all[j], all[i], p, vj - vi));
                        Message(all[j], "OnCollisionEnter", Hit(all[i], all[j], p, vi - vj));
                    }
                }
            }
            // Only Enter messages and OnTriggerExit are sent; OnTriggerStay, OnCollisionStay and
            // OnCollisionExit, which Unity also sends, never go out here.
            foreach (Tuple<Collider, Collider> pair in _touching)
            {
                if (now.Contains(pair) || pair.Item1._destroyed || pair.Item2._destroyed) continue;
                if (!pair.Item1.isTrigger && !pair.Item2.isTrigger) continue;
                Message(pair.Item1, "OnTriggerExit", pair.Item2);
                Message(pair.Item2, "OnTriggerExit", pair.Item1);
            }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        static Collision Hit(Collider other, Collider self, Vector3 p, Vector3 relative)
        {
            // Each collision carries one contact, at the middle of the two boxes' overlap, with
            // its normal pointing from the other box's center toward this one's, instead of
            // Unity's contacts on the real surfaces.
            Vector3 n = (self.bounds.center - other.bounds.center).normalized;
            return new Collision
            {
                collider = other, relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } }
            };
        }

        // Sent to the collider's object and, when the rigidbody sits on another object, to that one too.
        static void Message(Collider c, string name, object arg)
        {
            if (c._destroyed || !c.gameObject.activeInHierarchy) return;
            EngineHost.Send(c.gameObject, name, arg);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject && rb.gameObject.activeInHierarchy) EngineHost.Send(rb.gameObject, name, arg);
        }
    }
}
