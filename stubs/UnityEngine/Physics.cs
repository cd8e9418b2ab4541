// Unity engine stand-in: plain physics. Box and capsule colliders are boxes in their transform's
// space, spheres are spheres; rays, overlaps, sphere casts, rigidbodies with gravity, drag, forces and
// push-out from solid colliders; trigger and collision messages where one side has a Rigidbody.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics with simple shapes. Colliders answer ray, overlap and closest-point
    /// queries, and rigidbodies integrate gravity, drag and accumulated forces. Physics.Simulate
    /// first integrates every active body, then tests each collider pair once, pushes solid
    /// overlaps apart and sends enter and exit messages. The set of touching pairs is kept between
    /// calls so that enter and exit can be told apart, and Reset clears it together with gravity
    /// and the ignored layer pairs.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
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

    public class Collider : Component
    {
        private bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public Vector3 center { get; set; }
        /// <summary>
        /// The material is stored but never read by the simulation, so friction and bounce have no
        /// effect, unlike Unity's physic material.
        /// </summary>
        public Material material { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        internal bool Active { get { return m_Enabled && !m_Destroyed && gameObject.m_Live && gameObject.activeInHierarchy; } }

        // The box in the transform's space that a box or capsule stands for.
        internal virtual Vector3 LocalHalfSize { get { return Vector3.zero; } }
        internal virtual bool IsSphere { get { return false; } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal virtual float WorldRadius { get { return 0f; } }

        public Bounds bounds
        {
            get
            {
                if (IsSphere) return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f);
                var b = new Bounds(WorldCenter, Vector3.zero);
                var h = LocalHalfSize;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
                return b;
            }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            if (IsSphere)
            {
                var d = position - WorldCenter;
                return d.magnitude <= WorldRadius ? position : WorldCenter + d.normalized * WorldRadius;
            }
            var local = transform.InverseTransformPoint(position) - center;
            var h = LocalHalfSize;
            var c = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return transform.TransformPoint(center + c);
        }

        internal bool Contains(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude < 1e-8f; }

        /// <summary>Ray against the shape grown by <paramref name="grow"/>; false when the origin is inside.</summary>
        internal bool Raycast(Vector3 origin, Vector3 dir, float grow, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            if (IsSphere)
            {
                float r = WorldRadius + grow;
                var oc = origin - WorldCenter;
                float c = oc.sqrMagnitude - r * r;
                if (c <= 0f) return false;
                float b = Vector3.Dot(oc, dir);
                float disc = b * b - c;
                if (b > 0f || disc < 0f) return false;
                distance = -b - Mathf.Sqrt(disc);
                normal = (origin + dir * distance - WorldCenter).normalized;
                return true;
            }
            var lo = transform.InverseTransformPoint(origin) - center;
            var ld = transform.InverseTransformPoint(origin + dir) - center - lo;
            var s = transform.lossyScale;
            var h = LocalHalfSize + new Vector3(grow / Nz(s.x), grow / Nz(s.y), grow / Nz(s.z));
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
                float d = i == 0 ? ld.x : i == 1 ? ld.y : ld.z;
                float e = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(d) < 1e-9f) { if (o < -e || o > e) return false; continue; }
                float t1 = (-e - o) / d, t2 = (e - o) / d;
                float sg = -1f;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
                if (t1 > tMin) { tMin = t1; axis = i; sign = sg; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin <= 0f) return false;
            distance = tMin;
            var n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            normal = transform.TransformDirection(n).normalized;
            return true;
        }
        private static float Nz(float v) { return Mathf.Abs(v) < 1e-6f ? 1f : Mathf.Abs(v); }

        /// <summary>How far this shape must move along the returned direction to leave the other; zero when apart.</summary>
        internal bool Overlap(Collider other, float slack, out Vector3 push)
        {
            push = Vector3.zero;
            if (IsSphere || other.IsSphere)
            {
                Collider sphere = IsSphere ? this : other, shape = IsSphere ? other : this;
                var c = sphere.WorldCenter;
                var closest = shape.IsSphere ? shape.WorldCenter + (c - shape.WorldCenter).normalized * shape.WorldRadius : shape.ClosestPoint(c);
                if (shape.IsSphere && (c - shape.WorldCenter).sqrMagnitude < 1e-10f) closest = shape.WorldCenter + Vector3.up * shape.WorldRadius;
                var d = c - closest;
                bool inside = shape.IsSphere ? (c - shape.WorldCenter).magnitude < shape.WorldRadius : shape.Contains(c);
                float depth = inside ? sphere.WorldRadius + d.magnitude : sphere.WorldRadius - d.magnitude;
                if (depth < -slack) return false;
                var dir = d.sqrMagnitude < 1e-10f ? Vector3.up : (inside ? -d.normalized : d.normalized);
                if (!shape.IsSphere && inside) dir = AxisOut(shape.bounds, c, out depth, sphere.WorldRadius);
                push = (sphere == this ? dir : -dir) * Mathf.Max(depth, 0f);
                return true;
            }
            // Two non-sphere colliders are compared by their world axis-aligned bounds. A rotated
            // box therefore collides as the larger box enclosing it, not as the oriented box Unity
            // tests.
            var a = bounds; var b = other.bounds;
            float ox = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
            float oy = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
            float oz = Mathf.Min(a.max.z, b.max.z) - Mathf.Max(a.min.z, b.min.z);
            if (ox < -slack || oy < -slack || oz < -slack) return false;
            if (ox <= 0f || oy <= 0f || oz <= 0f) return true;
            if (oy <= ox && oy <= oz) push = new Vector3(0, a.center.y >= b.center.y ? oy : -oy, 0);
            else if (ox <= oz) push = new Vector3(a.center.x >= b.center.x ? ox : -ox, 0, 0);
            else push = new Vector3(0, 0, a.center.z >= b.center.z ? oz : -oz);
            return true;
        }

        private static Vector3 AxisOut(Bounds b, Vector3 p, out float depth, float radius)
        {
            float[] d = { b.max.x - p.x, p.x - b.min.x, b.max.y - p.y, p.y - b.min.y, b.max.z - p.z, p.z - b.min.z };
            Vector3[] n = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
            int best = 0;
            for (int i = 1; i < 6; i++) if (d[i] < d[best]) best = i;
            depth = d[best] + radius;
            return n[best];
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalHalfSize { get { return size * 0.5f; } }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override bool IsSphere { get { return true; } }
        internal override float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Vector3 LocalHalfSize
        {
            get
            {
                float h = Mathf.Max(height, radius * 2f) * 0.5f;
                return direction == 0 ? new Vector3(h, radius, radius) : direction == 2 ? new Vector3(radius, radius, h) : new Vector3(radius, h, radius);
            }
        }
    }

    /// <summary>
    /// sharedMesh is never read here. A mesh collider is a box of the inherited size (one unit by
    /// default), not the mesh shape Unity uses.
    /// </summary>
    public class MeshCollider : BoxCollider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Rigidbody : Component
    {
        private Vector3 m_Force, m_Torque;
        private Vector3? m_MoveTo;
        private Quaternion? m_RotateTo;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        internal bool Active { get { return !m_Destroyed && gameObject.m_Live && gameObject.activeInHierarchy; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force / mass; break;
                case ForceMode.Acceleration: m_Force += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Torque is divided by mass here, whereas Unity divides it by the body's inertia
            // tensor.
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) m_Torque += mode == ForceMode.Force ? torque / mass : torque;
            else angularVelocity += mode == ForceMode.Impulse ? torque / mass : torque;
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var from = explosionPosition - Vector3.up * upwardsModifier;
            var d = position - from;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((dist < 1e-5f ? Vector3.up : d / dist) * explosionForce * scale, mode);
        }
        public void MovePosition(Vector3 position) { m_MoveTo = position; }

        internal void Integrate(float dt)
        {
            if (m_MoveTo.HasValue) { position = m_MoveTo.Value; m_MoveTo = null; }
            if (m_RotateTo.HasValue) { rotation = m_RotateTo.Value; m_RotateTo = null; }
            if (isKinematic) { m_Force = m_Torque = Vector3.zero; return; }
            var v = velocity + (m_Force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            var w = (angularVelocity + m_Torque * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            angularVelocity = w;
            m_Force = m_Torque = Vector3.zero;
            position += v * dt;
            if (w.sqrMagnitude > 0f) rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rotation;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        private static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        // The layer collision matrix: the pairs of layers (as a mask of the two) that never meet.
        private static readonly HashSet<int> s_IgnoredLayers = new HashSet<int>();

        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            s_Touching.Clear();
            s_IgnoredLayers.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) s_IgnoredLayers.Add(1 << layer1 | 1 << layer2); else s_IgnoredLayers.Remove(1 << layer1 | 1 << layer2);
        }

        private static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            return Engine.LiveObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.m_Components).OfType<Collider>().Where(c => c.Active && (triggers || !c.isTrigger));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out _, float.PositiveInfinity); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, out _, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(origin, direction, out _, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, q);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(origin, direction, 0f, maxDistance, layerMask, q);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(origin, direction, radius, maxDistance, layerMask, q).ToList();
            foreach (var c in OverlapSphere(origin, radius, layerMask, q))
                if (!hits.Any(h => h.collider == c)) hits.Add(new RaycastHit { collider = c, point = Vector3.zero, distance = 0f, normal = -direction.normalized });
            return hits.ToArray();
        }

        private static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            if (direction.sqrMagnitude < 1e-12f) return new RaycastHit[0];
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(mask, q))
            {
                if (c.Raycast(origin, dir, radius, out float d, out Vector3 n) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, normal = n, point = origin + dir * d - n * radius });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, q).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        // ---- the physics step ----
        internal static void Simulate(float dt)
        {
            var bodies = Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<Rigidbody>().ToArray();
            foreach (var b in bodies) b.Integrate(dt);
            var colliders = Colliders(AllLayers, QueryTriggerInteraction.Collide).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider, Vector3)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Only pairs with no rigidbody on either side are skipped. A kinematic body
                    // touching a static collider therefore resolves nothing but still sends
                    // collision messages here. Unity sends collision messages only when one side
                    // is a non-kinematic rigidbody.
                    if (ra == null && rb == null || ra != null && ra == rb || s_IgnoredLayers.Contains(1 << a.gameObject.layer | 1 << b.gameObject.layer)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!a.Overlap(b, trigger ? 0f : 0.01f, out Vector3 push)) continue;
                    var key = (a, b);
                    now.Add(key);
                    if (!trigger) Resolve(a, ra, b, rb, push);
                    if (!s_Touching.Contains(key)) entered.Add((a, b, push));
                }
            }
            // Only enter and exit are reported here. Unity also sends OnTriggerStay and
            // OnCollisionStay each step while a pair keeps touching.
            var exited = s_Touching.Where(k => !now.Contains(k)).ToList();
            s_Touching = now;
            foreach (var (a, b, push) in entered)
            {
                if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                else
                {
                    var rel = (a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector3.zero) - (b.attachedRigidbody ? b.attachedRigidbody.velocity : Vector3.zero);
                    var point = b.ClosestPoint(a.WorldCenter);
                    Send(a, "OnCollisionEnter", MakeCollision(b, a, point, push.normalized, rel));
                    Send(b, "OnCollisionEnter", MakeCollision(a, b, point, -push.normalized, -rel));
                }
            }
            foreach (var (a, b) in exited)
            {
                if (!a || !b || !a.Active || !b.Active) continue;
                if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
                else { Send(a, "OnCollisionExit", MakeCollision(b, a, a.WorldCenter, Vector3.zero, Vector3.zero)); Send(b, "OnCollisionExit", MakeCollision(a, b, b.WorldCenter, Vector3.zero, Vector3.zero)); }
            }
        }

        private static Collision MakeCollision(Collider other, Collider self, Vector3 point, Vector3 normal, Vector3 rel)
        {
            return new Collision
            {
                collider = other, relativeVelocity = rel,
                contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } }
            };
        }

        // Moves the dynamic side (or both halves) out and stops its motion into the other.
        private static void Resolve(Collider a, Rigidbody ra, Collider b, Rigidbody rb, Vector3 push)
        {
            bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
            if (push.sqrMagnitude < 1e-12f || !da && !db) return;
            var n = push.normalized;
            if (da && db) { ra.transform.position += push * 0.5f; rb.transform.position -= push * 0.5f; }
            else if (da) ra.transform.position += push;
            else rb.transform.position -= push;
            if (da && Vector3.Dot(ra.velocity, n) < 0f) ra.velocity -= n * Vector3.Dot(ra.velocity, n);
            if (db && Vector3.Dot(rb.velocity, -n) < 0f) rb.velocity += n * Vector3.Dot(rb.velocity, -n);
        }

        private static void Send(Collider target, string message, object arg)
        {
            if (!target) return;
            Engine.SendMessage(target.gameObject, message, arg);
            var body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject) Engine.SendMessage(body.gameObject, message, arg);
        }
    }
}
