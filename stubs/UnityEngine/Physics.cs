// Stand-in for Unity's built-in 3D physics (UnityEngine: Collider, BoxCollider, SphereCollider, MeshCollider,
// CharacterController, Rigidbody, Joint/HingeJoint, Physics, RaycastHit). Written from Unity's documented
// behaviour (Scripting Reference); nothing here is Unity's code. Kept plain: a collider is a world-space
// axis-aligned box (the box that encloses the rotated collider) or a sphere; a MeshCollider is the unit box
// scaled by the object's scale; a CharacterController is the upright box around its capsule.
// Each fixed step (StandIn.Host.OnFixedStep) moves the non-kinematic rigidbodies (forces, gravity, drag,
// velocity; a body stops on the colliders under, over and beside it) and then sends OnTriggerEnter /
// OnTriggerStay / OnTriggerExit where a trigger meets another collider and one side has a Rigidbody or is a
// CharacterController. Disabling, deactivating or destroying a collider forgets its pairs without OnTriggerExit.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    /// <summary>
    /// Each collider is reduced to a Shape (an axis-aligned box or a sphere) every time it is
    /// queried, and Raycast, Linecast, OverlapBox, CharacterController.Move and the fixed step all
    /// test against those shapes. Components register with PhysicsWorld when they are added or
    /// cloned. Each query prunes destroyed entries from its lists and keeps only usable colliders.
    /// A fixed step first integrates the rigidbodies against the colliders that do not belong to
    /// them, then recomputes the shapes and sends trigger messages, so triggers see the positions
    /// after that step's movement.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    /// <summary>A collider's world shape for one query: an axis-aligned box (min, max) or a sphere.</summary>
    internal struct Shape
    {
        public bool sphere;
        public Vector3 center;
        public float radius;
        public Vector3 min, max;

        public static Shape Box(Vector3 center, Vector3 half)
        {
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            return new Shape { center = center, min = center - half, max = center + half };
        }
        public static Shape Ball(Vector3 center, float r)
        {
            r = Mathf.Abs(r);
            var e = new Vector3(r, r, r);
            return new Shape { sphere = true, center = center, radius = r, min = center - e, max = center + e };
        }
        /// <summary>The world box enclosing a local box (center, size) of the transform, rotation included.</summary>
        public static Shape OfBox(Transform t, Vector3 localCenter, Vector3 size)
        {
            Vector3 s = t.lossyScale;
            Vector3 h = Vector3.Scale(size, s) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            float hx = Mathf.Abs(h.x), hy = Mathf.Abs(h.y), hz = Mathf.Abs(h.z);
            var e = new Vector3(
                Mathf.Abs(ax.x) * hx + Mathf.Abs(ay.x) * hy + Mathf.Abs(az.x) * hz,
                Mathf.Abs(ax.y) * hx + Mathf.Abs(ay.y) * hy + Mathf.Abs(az.y) * hz,
                Mathf.Abs(ax.z) * hx + Mathf.Abs(ay.z) * hy + Mathf.Abs(az.z) * hz);
            return Box(t.TransformPoint(localCenter), e);
        }

        public Shape Shifted(Vector3 d)
        {
            Shape s = this;
            s.center += d; s.min += d; s.max += d;
            return s;
        }

        Vector3 Closest(Vector3 p)
        {
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        /// <summary>True when the shapes touch or overlap (touching counts, as Unity's contact offset does).</summary>
        public static bool Overlap(Shape a, Shape b)
        {
            if (a.sphere && b.sphere) return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
            if (a.sphere) return (b.Closest(a.center) - a.center).sqrMagnitude <= a.radius * a.radius;
            if (b.sphere) return (a.Closest(b.center) - b.center).sqrMagnitude <= b.radius * b.radius;
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y
                && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }

        /// <summary>Boxes (spheres by their enclosing box) that overlap by more than eps on every axis.</summary>
        public static bool Penetrate(Shape a, Shape b, float eps)
        {
            return a.min.x < b.max.x - eps && a.max.x > b.min.x + eps && a.min.y < b.max.y - eps && a.max.y > b.min.y + eps
                && a.min.z < b.max.z - eps && a.max.z > b.min.z + eps;
        }
        public static bool Footprint(Shape a, Shape b, float eps)
        {
            return a.min.x < b.max.x - eps && a.max.x > b.min.x + eps && a.min.z < b.max.z - eps && a.max.z > b.min.z + eps;
        }

        /// <summary>Ray against the shape; a ray that starts inside does not hit it (as Unity's Raycast).</summary>
        public bool Ray(Vector3 o, Vector3 d, float maxDistance, out float dist, out Vector3 normal)
        {
            dist = 0f; normal = Vector3.zero;
            if (sphere)
            {
                Vector3 oc = o - center;
                float b = Vector3.Dot(oc, d);
                float c = Vector3.Dot(oc, oc) - radius * radius;
                if (c < 0f) return false;
                float disc = b * b - c;
                if (disc < 0f) return false;
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0f || t > maxDistance) return false;
                dist = t;
                normal = ((o + d * t) - center).normalized;
                return true;
            }
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            Vector3 n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = min[i], hi = max[i];
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                Vector3 axisNormal = Vector3.zero;
                axisNormal[i] = di > 0f ? -1f : 1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tEnter) { tEnter = t1; n = axisNormal; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            if (tEnter < 0f || tEnter > maxDistance) return false;
            dist = tEnter;
            normal = n;
            return true;
        }
    }

    public class Collider : Component
    {
        bool enabledFlag = true;
        bool trigger;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger { get { return trigger; } set { trigger = value; } }
        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentInternal)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (!IsNull(rb)) return rb;
                }
                return null;
            }
        }

        internal override void OnAdded() { PhysicsWorld.Register(this); }
        internal override void OnCloned(Component source) { PhysicsWorld.Register(this); }
        internal virtual Shape WorldShape() { return Shape.OfBox(transform, Vector3.zero, Vector3.one); }
        /// <summary>Enabled, not destroyed, on an object active in the running scene.</summary>
        internal bool Usable { get { return !destroyed && enabledFlag && gameObject != null && gameObject.Live; } }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Shape WorldShape() { return Shape.OfBox(transform, m_Center, m_Size); }
    }

    public class SphereCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float k = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return Shape.Ball(transform.TransformPoint(m_Center), m_Radius * k);
        }
    }

    /// <summary>No mesh is kept: the collider is the unit box scaled by the object's scale.</summary>
    public class MeshCollider : Collider
    {
        bool m_Convex;
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }
        internal override Shape WorldShape() { return Shape.OfBox(transform, Vector3.zero, Vector3.one); }
    }

    public class CharacterController : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f, m_Height = 2f, m_StepOffset = 0.3f;
        CollisionFlags m_Flags;
        Vector3 m_Velocity;
        float fallSpeed;

        public float height { get { return m_Height; } set { m_Height = value; } }
        /// <summary>Whether the last Move touched ground below.</summary>
        public bool isGrounded { get { return (m_Flags & CollisionFlags.Below) != 0; } }

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float h = Mathf.Max(m_Height * Mathf.Abs(s.y) * 0.5f, r);
            return Shape.Box(transform.TransformPoint(m_Center), new Vector3(r, h, r));
        }

        /// <summary>Moves by motion (no gravity), stopped by the colliders in the way; steps up ledges lower than stepOffset.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (destroyed || !enabled || !gameObject.Live) return CollisionFlags.None;
            const float eps = 1e-4f;
            Vector3 start = transform.position;
            Shape box = WorldShape();
            List<Shape> obstacles = PhysicsWorld.Obstacles(this);
            CollisionFlags flags = CollisionFlags.None;
            Vector3 total = Vector3.zero;

            // Unity sweeps the capsule along the whole motion and slides along what it meets. Here
            // the box moves along x, then z, then y, each as a separate step, and an obstacle the
            // box already overlaps does not block it.
            foreach (int axis in new[] { 0, 2 })
            {
                float d = motion[axis];
                if (d == 0f) continue;
                Vector3 dv = Vector3.zero; dv[axis] = d;
                Shape moved = box.Shifted(dv);
                float allowed = d, rise = 0f;
                foreach (Shape o in obstacles)
                {
                    if (!Shape.Penetrate(moved, o, eps) || Shape.Penetrate(box, o, eps)) continue;
                    float up = o.max.y - box.min.y;
                    if (up <= m_StepOffset) { rise = Mathf.Max(rise, up); continue; }
                    flags |= CollisionFlags.Sides;
                    float room = d > 0f ? o.min[axis] - box.max[axis] : o.max[axis] - box.min[axis];
                    if (d > 0f) allowed = Mathf.Clamp(Mathf.Min(allowed, room), 0f, d);
                    else allowed = Mathf.Clamp(Mathf.Max(allowed, room), d, 0f);
                }
                Vector3 step = Vector3.zero; step[axis] = allowed; step.y = rise;
                box = box.Shifted(step);
                total += step;
            }

            float dy = motion.y;
            // Downward moves land only on obstacles whose top is at or below the box center.
            // Unity's slopeLimit and skinWidth have no counterpart here.
            if (dy < 0f)
            {
                bool hit = false; float top = 0f;
                foreach (Shape o in obstacles)
                {
                    if (!Shape.Footprint(box, o, eps)) continue;
                    if (o.max.y <= box.center.y && o.max.y >= box.min.y + dy && (!hit || o.max.y > top)) { hit = true; top = o.max.y; }
                }
                if (hit) { dy = top - box.min.y; flags |= CollisionFlags.Below; }
            }
            else if (dy > 0f)
            {
                bool hit = false; float bottom = 0f;
                foreach (Shape o in obstacles)
                {
                    if (!Shape.Footprint(box, o, eps)) continue;
                    if (o.min.y >= box.center.y && o.min.y <= box.max.y + dy && (!hit || o.min.y < bottom)) { hit = true; bottom = o.min.y; }
                }
                if (hit) { dy = bottom - box.max.y; flags |= CollisionFlags.Above; }
            }
            total.y += dy;

            transform.position = start + total;
            m_Flags = flags;
            m_Velocity = Time.deltaTime > 0f ? total / Time.deltaTime : Vector3.zero;
            return flags;
        }

        /// <summary>Moves at speed (units/s, y ignored) for this frame and applies gravity itself; returns isGrounded.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            if (destroyed || !enabled || !gameObject.Live) return false;
            float dt = Time.deltaTime;
            fallSpeed += Physics.gravity.y * dt;
            Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
            if (isGrounded) fallSpeed = 0f;
            return isGrounded;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The stub has no mass property, so mass stays 1 and Force and Impulse act like
        /// Acceleration and VelocityChange. Unity lets scripts set Rigidbody.mass.
        /// </summary>
        float m_Mass = 1f, m_Drag;
        Vector3 m_Velocity;
        bool m_UseGravity = true, m_IsKinematic, m_FreezeRotation;
        internal Vector3 pendingAcceleration, pendingVelocityChange;

        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        /// <summary>Kept as set; the stand-in never rotates bodies.</summary>
        public bool freezeRotation { get { return m_FreezeRotation; } set { m_FreezeRotation = value; } }

        /// <summary>Applied at the next fixed step; a kinematic body ignores forces.</summary>
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m_Mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force / m_Mass; break;
                case ForceMode.VelocityChange: pendingVelocityChange += force; break;
            }
        }

        internal override void OnAdded() { PhysicsWorld.Register(this); }
        internal override void OnCloned(Component source)
        {
            pendingAcceleration = pendingVelocityChange = Vector3.zero;
            PhysicsWorld.Register(this);
        }
    }

    /// <summary>Holds its body to connectedBody (or to its place in the world when none), as a joint does.</summary>
    public class Joint : Component
    {
        Rigidbody m_ConnectedBody;
        internal bool anchored;
        internal Vector3 offset;
        internal Quaternion relRotation;
        public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; anchored = false; } }
        internal override void OnCloned(Component source) { anchored = false; }
    }
    public class HingeJoint : Joint { }

    public struct RaycastHit
    {
        Collider m_Collider;
        Vector3 m_Point, m_Normal;
        float m_Distance;

        internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance)
        { m_Collider = c; m_Point = point; m_Normal = normal; m_Distance = distance; }

        public Collider collider { get { return m_Collider; } }
        /// <summary>As in Unity: the transform of the collider's attached rigidbody, else of the collider.</summary>
        public Transform transform { get { return m_Collider == null ? null : !Object.IsNull(m_Collider.attachedRigidbody) ? m_Collider.attachedRigidbody.transform : m_Collider.transform; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static Physics() { Host.OnReset += () => { gravity = new Vector3(0f, -9.81f, 0f); queriesHitTriggers = true; }; }

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // ---- Raycast ----
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        { return Cast(origin, direction, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        { return Cast(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, out hitInfo); }

        // ---- Linecast: a ray from start to end ----
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        { return Linecast(start, end, out hitInfo, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Vector3 d = end - start;
            return Cast(start, d, d.magnitude, layerMask, queryTriggerInteraction, out hitInfo);
        }

        // ---- OverlapBox: an oriented box against the colliders ----
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        { return OverlapBox(center, halfExtents, orientation, AllLayers, QueryTriggerInteraction.UseGlobal); }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var found = new List<Collider>();
            Vector3 h = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z));
            Vector3[] axes = { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward };
            foreach (Collider c in PhysicsWorld.Colliders())
            {
                if (!Passes(c, layerMask, queryTriggerInteraction)) continue;
                if (ObbOverlaps(center, axes, h, c.WorldShape())) found.Add(c);
            }
            return found.ToArray();
        }

        static bool ObbOverlaps(Vector3 c, Vector3[] axes, Vector3 h, Shape s)
        {
            if (s.sphere)
            {
                Vector3 d = s.center - c;
                Vector3 closest = c;
                for (int i = 0; i < 3; i++) closest += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -h[i], h[i]);
                return (closest - s.center).sqrMagnitude <= s.radius * s.radius;
            }
            // Separating axes between the oriented box and the world box.
            Vector3 bc = (s.min + s.max) * 0.5f, bh = (s.max - s.min) * 0.5f;
            Vector3 t = bc - c;
            var test = new List<Vector3> { Vector3.right, Vector3.up, Vector3.forward, axes[0], axes[1], axes[2] };
            foreach (Vector3 a in axes)
                foreach (Vector3 w in new[] { Vector3.right, Vector3.up, Vector3.forward })
                {
                    Vector3 x = Vector3.Cross(a, w);
                    if (x.sqrMagnitude > 1e-8f) test.Add(x.normalized);
                }
            foreach (Vector3 L in test)
            {
                float ra = h.x * Mathf.Abs(Vector3.Dot(axes[0], L)) + h.y * Mathf.Abs(Vector3.Dot(axes[1], L)) + h.z * Mathf.Abs(Vector3.Dot(axes[2], L));
                float rb = bh.x * Mathf.Abs(L.x) + bh.y * Mathf.Abs(L.y) + bh.z * Mathf.Abs(L.z);
                if (Mathf.Abs(Vector3.Dot(t, L)) > ra + rb) return false;
            }
            return true;
        }

        static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << (c.gameObject.layer & 31))) == 0) return false;
            if (c.isTrigger)
            {
                if (q == QueryTriggerInteraction.Ignore) return false;
                if (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers) return false;
            }
            return true;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 d = direction.normalized;
            bool any = false;
            float best = maxDistance;
            foreach (Collider c in PhysicsWorld.Colliders())
            {
                if (!Passes(c, layerMask, q)) continue;
                if (!c.WorldShape().Ray(origin, d, best, out float t, out Vector3 n)) continue;
                if (any && t >= hitInfo.distance) continue;
                any = true;
                best = t;
                hitInfo = new RaycastHit(c, origin + d * t, n, t);
            }
            return any;
        }
    }
}

namespace StandIn
{
    /// <summary>The collider and rigidbody registries and the fixed-step work (bodies, then triggers).</summary>
    internal static class PhysicsWorld
    {
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();
        const float Friction = 0.6f; // Unity's default dynamic friction

        static PhysicsWorld()
        {
            Host.OnReset += () => { colliders.Clear(); bodies.Clear(); touching.Clear(); };
            Host.OnFixedStep += Step;
        }

        public static void Register(Collider c) { if (!colliders.Contains(c)) colliders.Add(c); }
        public static void Register(Rigidbody r) { if (!bodies.Contains(r)) bodies.Add(r); }

        /// <summary>Usable colliders (enabled, on active objects of the running scene).</summary>
        public static List<Collider> Colliders()
        {
            colliders.RemoveAll(c => c.destroyed);
            var list = new List<Collider>();
            foreach (Collider c in colliders) if (c.Usable) list.Add(c);
            return list;
        }

        /// <summary>Solid colliders a character controller meets: not triggers, not in its own hierarchy.</summary>
        public static List<Shape> Obstacles(CharacterController cc)
        {
            var list = new List<Shape>();
            foreach (Collider c in Colliders())
            {
                if (c.isTrigger || c.transform.IsChildOf(cc.transform)) continue;
                list.Add(c.WorldShape());
            }
            return list;
        }

        static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            List<Collider> live = Colliders();
            var rbOf = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
            foreach (Collider c in live) rbOf[c] = c.attachedRigidbody;
            foreach (Rigidbody b in bodies.ToArray()) Integrate(b, dt, live, rbOf);
            Triggers(Colliders());
        }

        // ---- rigidbodies ----
        static void Integrate(Rigidbody b, float dt, List<Collider> live, Dictionary<Collider, Rigidbody> rbOf)
        {
            Vector3 acc = b.pendingAcceleration, dv = b.pendingVelocityChange;
            b.pendingAcceleration = b.pendingVelocityChange = Vector3.zero;
            if (b.destroyed || !b.gameObject.Live || b.isKinematic) return;

            Joint joint = b.gameObject.GetComponent<Joint>();
            if (joint != null) { Hold(b, joint); return; }

            Vector3 v = b.velocity + acc * dt + dv;
            if (b.useGravity) v += Physics.gravity * dt;
            if (b.drag > 0f) v *= Mathf.Clamp01(1f - b.drag * dt);

            // The body's solid colliders and what they can hit.
            bool has = false;
            Shape box = default(Shape);
            var obstacles = new List<Shape>();
            foreach (Collider c in live)
            {
                if (c.destroyed || c.isTrigger) continue;
                Shape s = c.WorldShape();
                if (ReferenceEquals(rbOf[c], b))
                {
                    if (!has) { box = Shape.Box(s.center, (s.max - s.min) * 0.5f); has = true; }
                    else { box.min = Vector3.Min(box.min, s.min); box.max = Vector3.Max(box.max, s.max); box.center = (box.min + box.max) * 0.5f; }
                }
                else obstacles.Add(s);
            }

            Vector3 move = v * dt;
            if (has)
            {
                const float eps = 1e-4f;
                Vector3 h = new Vector3(move.x, 0f, move.z);
                // If any obstacle would be entered sideways, the body loses its whole horizontal
                // move and horizontal velocity for this step. Unity instead resolves the contact
                // and lets the body slide along the surface.
                if (h.sqrMagnitude > 0f)
                {
                    Shape moved = box.Shifted(h);
                    foreach (Shape o in obstacles)
                        if (Shape.Penetrate(moved, o, eps) && !Shape.Penetrate(box, o, eps)) { h = Vector3.zero; v.x = 0f; v.z = 0f; break; }
                    box = box.Shifted(h);
                }
                float dy = move.y;
                bool grounded = false;
                if (dy <= 0f)
                {
                    bool hit = false; float top = 0f;
                    foreach (Shape o in obstacles)
                        if (Shape.Footprint(box, o, eps) && o.max.y <= box.center.y && o.max.y >= box.min.y + dy - eps && (!hit || o.max.y > top)) { hit = true; top = o.max.y; }
                    if (hit) { dy = top - box.min.y; grounded = true; if (v.y < 0f) v.y = 0f; }
                }
                else
                {
                    bool hit = false; float bottom = 0f;
                    foreach (Shape o in obstacles)
                        if (Shape.Footprint(box, o, eps) && o.min.y >= box.center.y && o.min.y <= box.max.y + dy && (!hit || o.min.y < bottom)) { hit = true; bottom = o.min.y; }
                    if (hit) { dy = bottom - box.max.y; v.y = 0f; }
                }
                if (grounded)
                {
                    var flat = new Vector3(v.x, 0f, v.z);
                    // Friction here is a fixed deceleration of 0.6 times gravity, whatever the
                    // mass or surfaces. Unity combines the physic materials of both colliders.
                    // Example: with gravity -9.81 and dt 0.02, up to about 0.118 units/s of
                    // horizontal speed is removed per step.
                    float speed = flat.magnitude, slow = Friction * Mathf.Abs(Physics.gravity.y) * dt;
                    if (speed > 0f) { float k = Mathf.Max(0f, speed - slow) / speed; v.x *= k; v.z *= k; }
                }
                move = new Vector3(h.x, dy, h.z);
            }
            b.velocity = v;
            b.transform.position += move;
        }

        /// <summary>
        /// The body is pinned to connectedBody in both position and rotation, taken from their
        /// relative pose on the first step after anchored is cleared, and it gets no gravity or
        /// forces. Unity's HingeJoint leaves rotation about its axis free and keeps simulating the
        /// body. With no connectedBody, the body here is only stopped.
        /// </summary>
        static void Hold(Rigidbody b, Joint j)
        {
            b.velocity = Vector3.zero;
            Rigidbody other = j.connectedBody;
            if (other == null) return;
            Transform o = other.transform, t = b.transform;
            if (!j.anchored)
            {
                j.offset = Quaternion.Inverse(o.rotation) * (t.position - o.position);
                j.relRotation = Quaternion.Inverse(o.rotation) * t.rotation;
                j.anchored = true;
            }
            t.position = o.position + o.rotation * j.offset;
            t.rotation = o.rotation * j.relRotation;
        }

        // ---- triggers ----
        static bool Moving(Collider c) { return c is CharacterController || !Object.IsNull(c.attachedRigidbody); }

        static bool Qualifies(Collider a, Collider b)
        {
            if (!a.Usable || !b.Usable) return false;
            if (!a.isTrigger && !b.isTrigger) return false;
            return Moving(a) || Moving(b);
        }

        static void Triggers(List<Collider> live)
        {
            var shapes = new Dictionary<Collider, Shape>(ReferenceEqualityComparer.Instance);
            var rbOf = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
            foreach (Collider c in live) { shapes[c] = c.WorldShape(); rbOf[c] = c.attachedRigidbody; }

            var now = new Dictionary<long, (Collider a, Collider b)>();
            foreach (Collider m in live)
            {
                if (!(m is CharacterController) && Object.IsNull(rbOf[m])) continue;
                foreach (Collider o in live)
                {
                    if (ReferenceEquals(m, o) || (!m.isTrigger && !o.isTrigger)) continue;
                    if (ReferenceEquals(m.gameObject, o.gameObject)) continue;
                    if (!Object.IsNull(rbOf[m]) && ReferenceEquals(rbOf[m], rbOf[o])) continue;
                    Collider a = m.instanceId < o.instanceId ? m : o, b = ReferenceEquals(a, m) ? o : m;
                    long key = ((long)a.instanceId << 32) | (uint)b.instanceId;
                    if (now.ContainsKey(key)) continue;
                    if (Shape.Overlap(shapes[a], shapes[b])) now[key] = (a, b);
                }
            }

            foreach (KeyValuePair<long, (Collider a, Collider b)> kv in touching)
                if (!now.ContainsKey(kv.Key) && Qualifies(kv.Value.a, kv.Value.b)) Send(kv.Value.a, kv.Value.b, "OnTriggerExit");
            var before = new HashSet<long>(touching.Keys);
            touching.Clear();
            foreach (KeyValuePair<long, (Collider a, Collider b)> kv in now)
            {
                if (!Qualifies(kv.Value.a, kv.Value.b)) continue;
                touching[kv.Key] = kv.Value;
                Send(kv.Value.a, kv.Value.b, before.Contains(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        /// <summary>Each side's scripts get the other collider: those on the collider's object and on its rigidbody's object.</summary>
        static void Send(Collider a, Collider b, string message)
        {
            Deliver(a, b, message);
            if (!a.destroyed && !b.destroyed) Deliver(b, a, message);
        }
        static void Deliver(Collider to, Collider other, string message)
        {
            var targets = new List<GameObject> { to.gameObject };
            Rigidbody rb = to.attachedRigidbody;
            if (!Object.IsNull(rb) && !ReferenceEquals(rb.gameObject, to.gameObject)) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && !go.destroyed) Messages.Call(mb, message, other, false);
        }
    }
}
