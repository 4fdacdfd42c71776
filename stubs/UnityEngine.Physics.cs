// Stand-in for the Unity engine's 3D physics (UnityEngine: Collider, BoxCollider, SphereCollider, Rigidbody,
// Physics, RaycastHit, Collision), written for this build. Plain: colliders are oriented boxes and spheres in
// world space, bodies move by velocity, gravity and forces, penetrations are pushed out along the axis of
// least penetration (a body resting on something fixed also turns flat on it), and trigger/collision messages
// go out as Unity sends them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Simulates rigid bodies and colliders as world-space boxes and spheres. Physics.Simulate
    /// first steps each Rigidbody on an active object by its pending forces, gravity and drag. It
    /// then takes the shape of every live collider and pairs nearby shapes by a sweep along x.
    /// Overlapping dynamic bodies are pushed apart, and trigger and collision messages are sent
    /// from a per-pair record that is kept between steps and cleared when the simulation resets.
    /// Raycasts, sphere casts, box casts and overlaps test each live collider's shape directly, and
    /// the casts give their hits nearest first.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    // A collider's shape in world space: an oriented box (axes + half extents) or a sphere.
    internal struct PhysicsShape
    {
        public bool sphere;
        public Vector3 c, ax, ay, az, e;
        public float r;
        public Vector3 min, max;

        public static PhysicsShape Box(Vector3 c, Quaternion rot, Vector3 half)
        {
            var s = new PhysicsShape { c = c, ax = rot * Vector3.right, ay = rot * Vector3.up, az = rot * Vector3.forward, e = half };
            var ext = new Vector3(
                Math.Abs(s.ax.x) * half.x + Math.Abs(s.ay.x) * half.y + Math.Abs(s.az.x) * half.z,
                Math.Abs(s.ax.y) * half.x + Math.Abs(s.ay.y) * half.y + Math.Abs(s.az.y) * half.z,
                Math.Abs(s.ax.z) * half.x + Math.Abs(s.ay.z) * half.y + Math.Abs(s.az.z) * half.z);
            s.min = c - ext;
            s.max = c + ext;
            return s;
        }

        public static PhysicsShape Ball(Vector3 c, float r)
        {
            var ext = new Vector3(r, r, r);
            return new PhysicsShape { sphere = true, c = c, r = r, ax = Vector3.right, ay = Vector3.up, az = Vector3.forward, e = ext, min = c - ext, max = c + ext };
        }

        public void Move(Vector3 d) { c += d; min += d; max += d; }

        public Vector3 Axis(int i) => i == 0 ? ax : i == 1 ? ay : az;

        public Vector3 ClosestPoint(Vector3 p)
        {
            var d = p - c;
            if (sphere)
            {
                return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
            }
            return c + ax * Mathf.Clamp(Vector3.Dot(d, ax), -e.x, e.x)
                     + ay * Mathf.Clamp(Vector3.Dot(d, ay), -e.y, e.y)
                     + az * Mathf.Clamp(Vector3.Dot(d, az), -e.z, e.z);
        }
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;
        [NonSerialized] internal int physicsId;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                var s = GetShape();
                var b = new Bounds();
                b.SetMinMax(s.min, s.max);
                return b;
            }
        }

        public Vector3 ClosestPoint(Vector3 position) => GetShape().ClosestPoint(position);

        internal virtual PhysicsShape GetShape() => PhysicsShape.Ball(transform.position, 0f);

        internal static Vector3 AbsScale(Transform t)
        {
            var s = t.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;
        // False until the box is first read or set; then, like Unity on AddComponent, it fits the mesh.
        private bool m_Fitted;

        public Vector3 center { get { Fit(); return m_Center; } set { m_Fitted = true; m_Center = value; } }
        public Vector3 size { get { Fit(); return m_Size; } set { m_Fitted = true; m_Size = value; } }

        private void Fit()
        {
            if (m_Fitted || gameObject == null) return;
            m_Fitted = true;
            var filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
            {
                var b = filter.sharedMesh.bounds;
                m_Center = b.center;
                m_Size = b.size;
            }
        }

        internal override PhysicsShape GetShape()
        {
            Fit();
            var t = transform;
            return PhysicsShape.Box(t.TransformPoint(m_Center), t.rotation, Vector3.Scale(m_Size * 0.5f, AbsScale(t)));
        }
    }

    public class SphereCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override PhysicsShape GetShape()
        {
            var t = transform;
            var s = AbsScale(t);
            return PhysicsShape.Ball(t.TransformPoint(m_Center), m_Radius * Math.Max(s.x, Math.Max(s.y, s.z)));
        }
    }

    public class Rigidbody : Component
    {
        private float m_Mass = 1f;
        private float m_Drag;
        private float m_AngularDrag = 0.05f;
        private bool m_UseGravity = true;
        private bool m_IsKinematic;
        private RigidbodyConstraints m_Constraints;
        // Unity's default cap on the spin rate (rad/s).
        private float m_MaxAngularVelocity = 7f;

        [NonSerialized] internal Vector3 m_Velocity;
        [NonSerialized] internal Vector3 m_AngularVelocity;
        [NonSerialized] internal Vector3 pendingForce, pendingAcceleration, pendingImpulse, pendingVelocityChange;
        [NonSerialized] internal Vector3 pendingTorque, pendingAngularAcceleration, pendingAngularImpulse, pendingAngularVelocityChange;
        [NonSerialized] internal bool hasMovePosition, hasMoveRotation;
        [NonSerialized] internal Vector3 movePosition;
        [NonSerialized] internal Quaternion moveRotation;

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 linearVelocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }
        public float mass { get => m_Mass; set => m_Mass = Math.Max(1e-7f, value); }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Taken at the next physics step, like Unity.
        public void MovePosition(Vector3 position) { movePosition = position; hasMovePosition = true; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; hasMoveRotation = true; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingForce += force; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingImpulse += force; break;
                default: pendingVelocityChange += force; break;
            }
        }

        // The inertia tensor is taken as mass times identity.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingTorque += torque; break;
                case ForceMode.Acceleration: pendingAngularAcceleration += torque; break;
                case ForceMode.Impulse: pendingAngularImpulse += torque; break;
                default: pendingAngularVelocityChange += torque; break;
            }
        }

        internal void ClearPending()
        {
            pendingForce = pendingAcceleration = pendingImpulse = pendingVelocityChange = Vector3.zero;
            pendingTorque = pendingAngularAcceleration = pendingAngularImpulse = pendingAngularVelocityChange = Vector3.zero;
        }

        // A world-space motion with the frozen position axes taken out.
        internal Vector3 Frozen(Vector3 v)
        {
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        /// <summary>
        /// Unlike Unity, bodies never fall asleep here: every body on an active object is
        /// integrated on every step, even one lying still.
        /// </summary>
        internal void Step(float dt, Vector3 gravity)
        {
            var t = transform;
            if (hasMovePosition) { t.position = movePosition; hasMovePosition = false; }
            if (hasMoveRotation) { t.rotation = moveRotation; hasMoveRotation = false; }
            if (m_IsKinematic)
            {
                ClearPending();
                return;
            }

            var v = m_Velocity + (pendingForce / m_Mass + pendingAcceleration) * dt + pendingImpulse / m_Mass + pendingVelocityChange;
            if (m_UseGravity) v += gravity * dt;
            v *= Math.Max(0f, 1f - m_Drag * dt);
            var w = m_AngularVelocity + (pendingTorque / m_Mass + pendingAngularAcceleration) * dt + pendingAngularImpulse / m_Mass + pendingAngularVelocityChange;
            w *= Math.Max(0f, 1f - m_AngularDrag * dt);
            ClearPending();
            if (w.sqrMagnitude > m_MaxAngularVelocity * m_MaxAngularVelocity) w = w.normalized * m_MaxAngularVelocity;

            // Position constraints are in world space, rotation constraints in the body's local space.
            var c = m_Constraints;
            v = Frozen(v);
            if ((c & RigidbodyConstraints.FreezeRotation) != 0)
            {
                var rot = t.rotation;
                var lw = Quaternion.Inverse(rot) * w;
                if ((c & RigidbodyConstraints.FreezeRotationX) != 0) lw.x = 0f;
                if ((c & RigidbodyConstraints.FreezeRotationY) != 0) lw.y = 0f;
                if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) lw.z = 0f;
                w = rot * lw;
            }
            m_Velocity = v;
            m_AngularVelocity = w;

            if (!v.Equals(Vector3.zero)) t.position += v * dt;
            float speed = w.magnitude;
            if (speed > 1e-7f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
        }
    }

    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Vector3 point { get => m_Point; set => m_Point = value; }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public Collider collider => m_Collider;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;

        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                var rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    // Handed to OnCollisionEnter; it describes the other side. gameObject/transform are its body's root.
    public class Collision
    {
        /// <summary>
        /// Unlike Unity's Collision, this one carries only the other collider, its body and the
        /// relative velocity, with no contact points, contact count or impulse.
        /// </summary>
        private readonly Collider m_Collider;
        private readonly Rigidbody m_Rigidbody;
        private readonly Vector3 m_RelativeVelocity;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity)
        {
            m_Collider = other;
            m_Rigidbody = otherBody;
            m_RelativeVelocity = relativeVelocity;
        }

        public Collider collider => m_Collider;
        public Rigidbody rigidbody => m_Rigidbody;
        public Vector3 relativeVelocity => m_RelativeVelocity;
        public GameObject gameObject => m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject;
        public Transform transform => m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        // Colliders closer than this count as touching for contact state (Unity's default contact offset).
        private const float ContactOffset = 0.01f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        private sealed class Pair
        {
            public Collider a, b;
            public Rigidbody ra, rb;
            public bool trigger;
            public int stamp;
        }

        private struct Entry
        {
            public Collider col;
            public Rigidbody rb;
            public PhysicsShape shape;
        }

        private static readonly Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
        private static int nextId;
        private static int stepStamp;

        static Physics()
        {
            Simulation.Resetting += () => pairs.Clear();
        }

        private static int IdOf(Collider c)
        {
            if (c.physicsId == 0) c.physicsId = ++nextId;
            return c.physicsId;
        }

        private static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        private static List<Collider> LiveColliders()
        {
            var all = Object.FindObjectsOfType<Collider>();
            var list = new List<Collider>(all.Length);
            foreach (var c in all)
            {
                if (Live(c)) list.Add(c);
            }
            return list;
        }

        // ---- the fixed step ----

        public static void Simulate(float step)
        {
            var g = gravity;
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body != null && body.gameObject.activeInHierarchy) body.Step(step, g);
            }

            var cols = LiveColliders();
            var entries = new Entry[cols.Count];
            var bodyShapes = new Dictionary<Rigidbody, List<int>>();
            for (int i = 0; i < entries.Length; i++)
            {
                var c = cols[i];
                var rb = c.attachedRigidbody;
                entries[i] = new Entry { col = c, rb = rb, shape = c.GetShape() };
                IdOf(c);
                if (rb != null)
                {
                    if (!bodyShapes.TryGetValue(rb, out var l)) bodyShapes[rb] = l = new List<int>();
                    l.Add(i);
                }
            }

            // Broad phase: sweep along x over the bounds grown by the contact offset.
            var order = new int[entries.Length];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (p, q) => entries[p].shape.min.x.CompareTo(entries[q].shape.min.x));

            int stamp = ++stepStamp;
            var enters = new List<Pair>();
            var stays = new List<Pair>();
            var collisionEnters = new List<(Pair pair, Vector3 va, Vector3 vb)>();
            for (int oi = 0; oi < order.Length; oi++)
            {
                int i = order[oi];
                for (int oj = oi + 1; oj < order.Length; oj++)
                {
                    int j = order[oj];
                    if (entries[j].shape.min.x > entries[i].shape.max.x + ContactOffset) break;
                    ref var A = ref entries[i];
                    ref var B = ref entries[j];
                    if (A.rb == null && B.rb == null) continue;
                    if (A.rb == B.rb) continue;
                    if (!BoundsNear(A.shape, B.shape, ContactOffset)) continue;

                    bool trigger = A.col.isTrigger || B.col.isTrigger;
                    bool dynA = A.rb != null && !A.rb.isKinematic;
                    bool dynB = B.rb != null && !B.rb.isKinematic;
                    if (!trigger && !dynA && !dynB) continue;

                    float depth = Penetration(A.shape, B.shape, out var n);
                    if (trigger ? depth <= 0f : depth <= -ContactOffset) continue;

                    var va = A.rb != null ? A.rb.m_Velocity : Vector3.zero;
                    var vb = B.rb != null ? B.rb.m_Velocity : Vector3.zero;
                    // A body resting on something fixed turns to lie flat on it, as contact torque turns it in Unity.
                    if (!trigger && depth > 0f && ((!dynB && Settle(entries, bodyShapes, A.rb, dynA, n)) || (!dynA && Settle(entries, bodyShapes, B.rb, dynB, -n))))
                        depth = Penetration(A.shape, B.shape, out n);
                    if (!trigger && depth > 0f) Resolve(entries, bodyShapes, A.rb, dynA, B.rb, dynB, n, depth);

                    long key = Key(A.col, B.col);
                    if (pairs.TryGetValue(key, out var pair) && pair.trigger != trigger)
                    {
                        pairs.Remove(key);
                        if (pair.trigger) SendTrigger("OnTriggerExit", pair);
                        pair = null;
                    }
                    if (pair == null)
                    {
                        pair = new Pair { a = A.col, b = B.col, ra = A.rb, rb = B.rb, trigger = trigger };
                        pairs[key] = pair;
                        if (trigger) enters.Add(pair);
                        else collisionEnters.Add((pair, va, vb));
                    }
                    else
                    {
                        bool same = ReferenceEquals(pair.a, A.col);
                        pair.ra = same ? A.rb : B.rb;
                        pair.rb = same ? B.rb : A.rb;
                        // Only trigger pairs get a message on the steps after they first touch.
                        // Unlike Unity, colliding pairs never receive OnCollisionStay, and when
                        // they part below, no OnCollisionExit is sent either.
                        if (trigger) stays.Add(pair);
                    }
                    pair.stamp = stamp;
                }
            }

            var gone = new List<long>();
            foreach (var kv in pairs)
            {
                if (kv.Value.stamp != stamp) gone.Add(kv.Key);
            }
            foreach (var key in gone)
            {
                var pair = pairs[key];
                pairs.Remove(key);
                if (pair.trigger) SendTrigger("OnTriggerExit", pair);
            }
            foreach (var pair in enters) SendTrigger("OnTriggerEnter", pair);
            foreach (var pair in stays) SendTrigger("OnTriggerStay", pair);
            foreach (var (pair, va, vb) in collisionEnters)
            {
                Send(pair.a, pair.ra, "OnCollisionEnter", new Collision(pair.b, pair.rb, vb - va));
                Send(pair.b, pair.rb, "OnCollisionEnter", new Collision(pair.a, pair.ra, va - vb));
            }
        }

        private static long Key(Collider a, Collider b)
        {
            long x = IdOf(a), y = IdOf(b);
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        private static void SendTrigger(string message, Pair pair)
        {
            Send(pair.a, pair.ra, message, pair.b);
            Send(pair.b, pair.rb, message, pair.a);
        }

        // To the collider's object and, when it differs, its Rigidbody's object; destroyed sides are skipped.
        private static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            if (self == null) return;
            var go = self.gameObject;
            if (go == null) return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != null && body.gameObject != go)
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        // n points from B to A. Pushes the dynamic side(s) out and takes away the velocity into the surface.
        private static void Resolve(Entry[] entries, Dictionary<Rigidbody, List<int>> bodyShapes,
            Rigidbody ra, bool dynA, Rigidbody rb, bool dynB, Vector3 n, float depth)
        {
            float wa = dynA ? 1f / ra.mass : 0f;
            float wb = dynB ? 1f / rb.mass : 0f;
            float sum = wa + wb;
            if (sum <= 0f) return;
            if (dynA) Push(entries, bodyShapes, ra, n * (depth * wa / sum));
            if (dynB) Push(entries, bodyShapes, rb, -n * (depth * wb / sum));

            var va = dynA ? ra.m_Velocity : Vector3.zero;
            var vb = dynB ? rb.m_Velocity : Vector3.zero;
            float closing = Vector3.Dot(va - vb, n);
            if (closing >= 0f) return;
            // Only the velocity along n is taken away, with no bounce and no friction. A body
            // therefore keeps its full speed along the surface, unlike Unity, whose default
            // material brakes sliding with friction.
            float j = -closing / sum;
            if (dynA) ra.m_Velocity = ra.Frozen(va + n * (j * wa));
            if (dynB) rb.m_Velocity = rb.Frozen(vb - n * (j * wb));
        }

        // Turns the body about its position so its box face nearest to the contact normal n lies flat against
        // the surface, about the rotation axes that are not frozen, when that face is tilted less than 30
        // degrees from the surface (a steeper body is not resting on it). True when it turned.
        private static bool Settle(Entry[] entries, Dictionary<Rigidbody, List<int>> bodyShapes, Rigidbody body, bool dynamic, Vector3 n)
        {
            var c = body.constraints;
            if (!dynamic || (c & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation) return false;
            var t = body.transform;
            var rot = t.rotation;
            Vector3 face = Vector3.zero;
            float best = -1f;
            foreach (var axis in new[] { rot * Vector3.right, rot * Vector3.up, rot * Vector3.forward })
            {
                float d = Vector3.Dot(axis, n);
                if (Math.Abs(d) > best) { best = Math.Abs(d); face = d < 0f ? -axis : axis; }
            }
            if (best < 0.866f) return false;
            var turn = Vector3.Cross(face, n);
            float sin = turn.magnitude;
            if (sin < 1e-4f) return false;
            var local = Quaternion.Inverse(rot) * (turn / sin * (float)Math.Asin(Math.Min(1f, sin)));
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) local.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) local.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) local.z = 0f;
            float angle = local.magnitude;
            if (angle < 1e-4f) return false;
            t.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, rot * (local / angle)) * rot;
            foreach (int k in bodyShapes[body]) entries[k].shape = entries[k].col.GetShape();
            return true;
        }

        private static void Push(Entry[] entries, Dictionary<Rigidbody, List<int>> bodyShapes, Rigidbody body, Vector3 d)
        {
            d = body.Frozen(d);
            body.transform.position += d;
            foreach (int k in bodyShapes[body]) entries[k].shape.Move(d);
        }

        private static bool BoundsNear(in PhysicsShape a, in PhysicsShape b, float margin) =>
            a.min.x <= b.max.x + margin && b.min.x <= a.max.x + margin &&
            a.min.y <= b.max.y + margin && b.min.y <= a.max.y + margin &&
            a.min.z <= b.max.z + margin && b.min.z <= a.max.z + margin;

        // ---- narrow phase ----

        // Depth of overlap (negative: a lower bound of the gap) and the unit normal pointing from b to a.
        internal static float Penetration(in PhysicsShape a, in PhysicsShape b, out Vector3 n)
        {
            if (a.sphere && b.sphere)
            {
                var d = a.c - b.c;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : Vector3.up;
                return a.r + b.r - dist;
            }
            if (a.sphere) return SphereBox(a, b, out n);
            if (b.sphere)
            {
                float depth = SphereBox(b, a, out n);
                n = -n;
                return depth;
            }
            return BoxBox(a, b, out n);
        }

        // n points from the box to the sphere.
        private static float SphereBox(in PhysicsShape s, in PhysicsShape box, out Vector3 n)
        {
            var d = s.c - box.c;
            float lx = Vector3.Dot(d, box.ax), ly = Vector3.Dot(d, box.ay), lz = Vector3.Dot(d, box.az);
            if (Math.Abs(lx) <= box.e.x && Math.Abs(ly) <= box.e.y && Math.Abs(lz) <= box.e.z)
            {
                float gx = box.e.x - Math.Abs(lx), gy = box.e.y - Math.Abs(ly), gz = box.e.z - Math.Abs(lz);
                if (gx <= gy && gx <= gz) { n = box.ax * (lx < 0f ? -1f : 1f); return s.r + gx; }
                if (gy <= gz) { n = box.ay * (ly < 0f ? -1f : 1f); return s.r + gy; }
                n = box.az * (lz < 0f ? -1f : 1f);
                return s.r + gz;
            }
            var q = box.ClosestPoint(s.c);
            var diff = s.c - q;
            float dist = diff.magnitude;
            n = dist > 1e-6f ? diff / dist : Vector3.up;
            return s.r - dist;
        }

        // Separating axis test over the 3 + 3 face axes and 9 edge axes; an edge axis must win clearly.
        private static float BoxBox(in PhysicsShape a, in PhysicsShape b, out Vector3 n)
        {
            var t = a.c - b.c;
            float bestScore = float.MaxValue, bestDepth = 0f, minOverlap = float.MaxValue;
            n = Vector3.up;
            for (int k = 0; k < 15; k++)
            {
                Vector3 L;
                if (k < 3) L = a.Axis(k);
                else if (k < 6) L = b.Axis(k - 3);
                else
                {
                    L = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                    float len = L.magnitude;
                    if (len < 1e-4f) continue;
                    L /= len;
                }
                float dist = Vector3.Dot(t, L);
                float overlap = Project(a, L) + Project(b, L) - Math.Abs(dist);
                minOverlap = Math.Min(minOverlap, overlap);
                float score = k < 6 ? overlap : overlap * 1.05f + 1e-3f;
                if (score < bestScore)
                {
                    bestScore = score;
                    bestDepth = overlap;
                    n = dist < 0f ? -L : L;
                }
            }
            return minOverlap < 0f ? minOverlap : bestDepth;
        }

        // Ray against a box grown by 'grow' (per box axis) or a sphere grown by 'grow.x'. Origins inside miss.
        private static bool RayShape(in PhysicsShape s, Vector3 o, Vector3 dir, float maxDistance, Vector3 grow, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (s.sphere)
            {
                float r = s.r + grow.x;
                var m = o - s.c;
                float bq = Vector3.Dot(m, dir);
                float cq = m.sqrMagnitude - r * r;
                if (cq <= 0f) return false;
                float disc = bq * bq - cq;
                if (bq > 0f || disc < 0f) return false;
                t = -bq - (float)Math.Sqrt(disc);
                if (t > maxDistance) return false;
                normal = (o + dir * t - s.c).normalized;
                return true;
            }
            var e = s.e + grow;
            var rel = o - s.c;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int k = 0; k < 3; k++)
            {
                var A = s.Axis(k);
                float ok = Vector3.Dot(rel, A), dk = Vector3.Dot(dir, A), ek = e[k];
                if (Math.Abs(dk) < 1e-9f)
                {
                    if (ok < -ek || ok > ek) return false;
                    continue;
                }
                float t1 = (-ek - ok) / dk, t2 = (ek - ok) / dk;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tmin) { tmin = near; axis = k; sign = dk > 0f ? -1f : 1f; }
                if (far < tmax) tmax = far;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f || tmin > maxDistance) return false;
            t = tmin;
            normal = s.Axis(axis) * sign;
            return true;
        }

        /// <summary>
        /// UseGlobal is handled like Collide. That matches Unity only while its global
        /// queriesHitTriggers setting keeps its default of true, and this stub has no such setting.
        /// </summary>
        private static bool Accept(Collider c, int layerMask, QueryTriggerInteraction qti) =>
            (layerMask & (1 << c.gameObject.layer)) != 0 && !(qti == QueryTriggerInteraction.Ignore && c.isTrigger);

        private delegate bool Caster(in PhysicsShape s, out float t, out Vector3 normal, out Vector3 point);

        private static List<RaycastHit> Cast(Vector3 dir, float maxDistance, int layerMask, QueryTriggerInteraction qti, Caster caster)
        {
            var hits = new List<RaycastHit>();
            if (dir.sqrMagnitude < 1e-12f) return hits;
            foreach (var c in LiveColliders())
            {
                if (!Accept(c, layerMask, qti)) continue;
                if (caster(c.GetShape(), out float t, out var normal, out var point)) hits.Add(new RaycastHit(c, point, normal, t));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        private static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction qti)
        {
            var dir = direction.normalized;
            return Cast(dir, maxDistance, layerMask, qti, (in PhysicsShape s, out float t, out Vector3 nrm, out Vector3 p) =>
            {
                bool hit = RayShape(s, origin, dir, maxDistance, Vector3.zero, out t, out nrm);
                p = origin + dir * t;
                return hit;
            });
        }

        private static List<RaycastHit> SphereHits(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction qti)
        {
            var dir = direction.normalized;
            var grow = new Vector3(radius, radius, radius);
            return Cast(dir, maxDistance, layerMask, qti, (in PhysicsShape s, out float t, out Vector3 nrm, out Vector3 p) =>
            {
                bool hit = RayShape(s, origin, dir, maxDistance, grow, out t, out nrm);
                p = s.ClosestPoint(origin + dir * t);
                return hit;
            });
        }

        private static List<RaycastHit> BoxHits(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask, QueryTriggerInteraction qti)
        {
            var dir = direction.normalized;
            var cast = PhysicsShape.Box(center, orientation, halfExtents);
            return Cast(dir, maxDistance, layerMask, qti, (in PhysicsShape s, out float t, out Vector3 nrm, out Vector3 p) =>
            {
                bool hit;
                if (s.sphere)
                {
                    // The sphere seen from the moving box: a box of the cast's axes grown by the radius.
                    var target = PhysicsShape.Box(s.c, orientation, halfExtents);
                    // Growing a box by the radius fills in the corners that a true sweep would
                    // round off. Near the corners, hits therefore come sooner and nearer than in
                    // Unity's exact box cast.
                    hit = RayShape(target, center, dir, maxDistance, new Vector3(s.r, s.r, s.r), out t, out nrm);
                }
                else
                {
                    // Only the three face axes of the target box are tested, not the cast box's
                    // own axes or the edge axes. When the two boxes are turned against each other,
                    // hits can come earlier than in Unity's exact sweep.
                    var grow = new Vector3(Project(cast, s.ax), Project(cast, s.ay), Project(cast, s.az));
                    hit = RayShape(s, center, dir, maxDistance, grow, out t, out nrm);
                }
                p = s.ClosestPoint(center + dir * t);
                return hit;
            });
        }

        private static float Project(in PhysicsShape box, Vector3 axis) =>
            box.e.x * Math.Abs(Vector3.Dot(box.ax, axis)) + box.e.y * Math.Abs(Vector3.Dot(box.ay, axis)) + box.e.z * Math.Abs(Vector3.Dot(box.az, axis));

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        // ---- queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            First(RayHits(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        /// <summary>
        /// Hits here are sorted nearest first, whereas Unity's RaycastAll promises no order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            RayHits(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            First(SphereHits(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation = default, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            First(BoxHits(center, halfExtents, direction, Orientation(orientation), maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        // A default (all zero) quaternion means "no rotation", as Unity's optional parameter does.
        private static Quaternion Orientation(Quaternion q) => q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f ? Quaternion.identity : q;

        private static Collider[] Overlap(PhysicsShape query, int layerMask, QueryTriggerInteraction qti)
        {
            var found = new List<Collider>();
            foreach (var c in LiveColliders())
            {
                if (!Accept(c, layerMask, qti)) continue;
                var s = c.GetShape();
                if (!BoundsNear(query, s, 0f)) continue;
                if (Penetration(query, s, out _) >= 0f) found.Add(c);
            }
            return found.ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(PhysicsShape.Box(center, Orientation(orientation), halfExtents), layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(PhysicsShape.Ball(position, radius), layerMask, queryTriggerInteraction);
    }
}
