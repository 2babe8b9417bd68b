// Stand-in for the Unity engine's physics (UnityEngine.Physics, Collider, BoxCollider, SphereCollider,
// WheelCollider, Rigidbody, RigidbodyConstraints, ForceMode, RaycastHit, Collision, LayerMask): plain, written
// from the game's calls; no engine code. Colliders are world-aligned boxes and spheres (no rotation of boxes);
// each fixed step moves the bodies by their velocity, stops them against colliders (no friction, no joints)
// and sends OnCollisionEnter / OnTriggerEnter on first contact.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct LayerMask
    {
        // The project's layer names by index; Host.SetLayerName writes them.
        internal static string[] layerNames = DefaultLayerNames();

        int mask;

        static string[] DefaultLayerNames()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }

        // The layer index of that name, or -1.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return System.Array.IndexOf(LayerMask.layerNames, layerName);
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= LayerMask.layerNames.Length) return "";
            return LayerMask.layerNames[layer] ?? "";
        }

        // The mask with the bits of the named layers (unknown names add nothing).
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames ?? new string[0])
            {
                int layer = NameToLayer(n);
                if (layer >= 0) m |= 1 << layer;
            }
            return m;
        }
    }

    public struct RaycastHit
    {
        Collider hitCollider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider) : this()
        {
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            hitCollider = collider;
        }

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return hitCollider; } }
        public Rigidbody rigidbody { get { return hitCollider == null ? null : hitCollider.AttachedBody(); } }

        // The hit body's transform, or the collider's when it has no body.
        public Transform transform
        {
            get
            {
                if (hitCollider == null) return null;
                var body = rigidbody;
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }

    // What OnCollisionEnter receives: the other side of the contact.
    public class Collision
    {
        readonly Collider other;

        internal Collision(Collider other) { this.other = other; }

        public Collider collider { get { return other; } }
        public GameObject gameObject { get { return other == null ? null : other.gameObject; } }
    }

    // A collider's volume in world space: a world-aligned box, or a sphere (with its bounds).
    internal struct PhysShape
    {
        internal bool sphere;
        internal Vector3 center, min, max;
        internal float radius;

        internal static PhysShape Box(Vector3 center, Vector3 size)
        {
            var half = new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)) * 0.5f;
            return new PhysShape { center = center, min = center - half, max = center + half };
        }

        internal static PhysShape Ball(Vector3 center, float radius)
        {
            radius = System.Math.Abs(radius);
            var half = new Vector3(radius, radius, radius);
            return new PhysShape { sphere = true, center = center, radius = radius, min = center - half, max = center + half };
        }

        internal PhysShape Moved(Vector3 d)
        {
            var s = this;
            s.center += d;
            s.min += d;
            s.max += d;
            return s;
        }

        // Whether the bounds overlap or come within skin (the quick test before the exact one).
        internal static bool BoundsNear(PhysShape a, PhysShape b, float skin)
        {
            return a.min.x < b.max.x + skin && b.min.x < a.max.x + skin && a.min.y < b.max.y + skin
                && b.min.y < a.max.y + skin && a.min.z < b.max.z + skin && b.min.z < a.max.z + skin;
        }
    }

    public class Collider : Component
    {
        // Every collider made (the core creates components with their constructor, copies too); destroyed ones
        // are dropped at the next physics call.
        internal static readonly List<Collider> all = new List<Collider>();

        public Collider() { all.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The world volume; false for colliders that are not solid (wheels).
        internal virtual bool GetShape(out PhysShape shape)
        {
            shape = default(PhysShape);
            return false;
        }

        // Live, enabled and on an active object.
        internal bool InPlay { get { return !destroyed && enabled && owner != null && owner.activeInHierarchy; } }

        // The body this collider moves with: on its object or the nearest parent that has one.
        internal Rigidbody AttachedBody()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var rb = t.gameObject.GetComponent<Rigidbody>();
                if (rb != null) return rb;
            }
            return null;
        }

        // A local point in world space (the common zero centre is the transform's position).
        internal static Vector3 WorldPoint(Transform t, Vector3 local)
        {
            return local.x == 0f && local.y == 0f && local.z == 0f ? t.position : t.TransformPoint(local);
        }

        internal static float MaxScale(Transform t)
        {
            var s = t.lossyScale;
            return System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // center and size scaled by the transform's world scale, not turned with it.
        internal override bool GetShape(out PhysShape shape)
        {
            shape = PhysShape.Box(WorldPoint(transform, center), Vector3.Scale(size, transform.lossyScale));
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool GetShape(out PhysShape shape)
        {
            shape = PhysShape.Ball(WorldPoint(transform, center), radius * MaxScale(transform));
            return true;
        }
    }

    // A wheel: not solid; a short ray down from its centre finds the ground, which holds the body up.
    public class WheelCollider : Collider
    {
        // Ground state as found at the last physics step (found again when the wheel has moved since).
        internal int groundStep = -1;
        internal Vector3 groundCentre;
        internal bool grounded;
        internal float groundDistance;   // from the wheel centre down to the ground
        internal float spin;             // degrees the wheel has rolled

        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        // Kept only: the stand-in has no friction or drive torque.
        public float brakeTorque { get; set; }

        internal Vector3 WorldCentre() { return WorldPoint(transform, center); }
        internal float WorldRadius() { return radius * MaxScale(transform); }
        internal float WorldSuspension() { return System.Math.Max(0f, suspensionDistance) * MaxScale(transform); }

        public bool isGrounded
        {
            get
            {
                if (!InPlay) return false;
                var c = WorldCentre();
                if (groundStep != Physics.stepCount || groundCentre != c) UpdateGround(Physics.LiveEntries(), AttachedBody(), c);
                return grounded;
            }
        }

        // Turns per minute that rolling at the body's speed along the wheel's forward gives.
        public float rpm
        {
            get
            {
                var body = owner == null ? null : AttachedBody();
                float r = body == null ? 0f : WorldRadius();
                if (r <= 0f) return 0f;
                return Vector3.Dot(body.velocity, transform.forward) / (2f * Mathf.PI * r) * 60f;
            }
        }

        // The wheel's place: down the suspension to the ground (fully out in the air), turned by its roll.
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            float travel = WorldSuspension();
            float drop = isGrounded ? Mathf.Clamp(groundDistance - WorldRadius(), 0f, travel) : travel;
            pos = WorldCentre() + Vector3.down * drop;
            quat = transform.rotation * Quaternion.AngleAxis(spin, Vector3.right);
        }

        internal void UpdateGround(List<Physics.Entry> entries, Rigidbody body, Vector3 c)
        {
            float r = WorldRadius(), t;
            grounded = Physics.GroundBelow(this, body, entries, c + Vector3.up * r, 2f * r + WorldSuspension(), out t);
            groundDistance = grounded ? t - r : 0f;
            groundStep = Physics.stepCount;
            groundCentre = c;
        }
    }

    public class Rigidbody : Component
    {
        // Every body made (see Collider.all).
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();

        internal Vector3 linear, angular;
        internal Vector3 pendingAcceleration;     // Force / mass and Acceleration, applied times the step
        internal Vector3 pendingVelocityChange;   // Impulse / mass and VelocityChange, applied as they are
        internal bool sleeping;
        float massValue = 1f;

        public Rigidbody() { all.Add(this); }

        // Setting a velocity other than zero wakes the body.
        public Vector3 velocity
        {
            get { return linear; }
            set { linear = value; if (value != Vector3.zero) sleeping = false; }
        }

        // In radians per second, about world axes.
        public Vector3 angularVelocity
        {
            get { return angular; }
            set { angular = value; if (value != Vector3.zero) sleeping = false; }
        }

        public float mass { get { return massValue; } set { massValue = System.Math.Max(1e-7f, value); } }
        // Kept only: the stand-in applies no torques.
        public Vector3 centerOfMass { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // Gathered until the next physics step.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) pendingAcceleration += force / massValue;
            else if (mode == ForceMode.Acceleration) pendingAcceleration += force;
            else if (mode == ForceMode.Impulse) pendingVelocityChange += force / massValue;
            else pendingVelocityChange += force;
            if (force != Vector3.zero) sleeping = false;
        }

        // Stops the body (velocities and gathered forces cleared) until it is woken.
        public void Sleep()
        {
            sleeping = true;
            linear = angular = pendingAcceleration = pendingVelocityChange = Vector3.zero;
        }

        public void WakeUp() { sleeping = false; }
    }

    public static class Physics
    {
        internal const int IgnoreRaycastLayer = 1 << 2;
        internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        internal const int AllLayers = ~0;
        const float ContactSkin = 0.01f;   // how close counts as touching for collisions

        internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static int stepCount;   // physics steps run so far

        static readonly int[] ignoredLayers = new int[32];   // bit b of [a]: layers a and b do not collide
        static readonly HashSet<Pair> ignoredPairs = new HashSet<Pair>();
        static HashSet<Pair> collisionContacts = new HashSet<Pair>();
        static HashSet<Pair> triggerContacts = new HashSet<Pair>();

        // Host.Reset() forgets the layer and collider pairs set to ignore, and the contacts.
        static Physics() { Host.resetHooks.Add(ResetState); }

        internal static void ResetState()
        {
            System.Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            ignoredPairs.Clear();
            collisionContacts.Clear();
            triggerContacts.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                Debug.LogError("Layer numbers must be between 0 and 31.");
                return;
            }
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignoredPairs.Add(new Pair(collider1, collider2));
            else ignoredPairs.Remove(new Pair(collider1, collider2));
        }

        internal static bool LayersCollide(int layer1, int layer2)
        {
            return (ignoredLayers[layer1 & 31] & (1 << (layer2 & 31))) == 0;
        }

        // ---------------- queries ----------------

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, 0f, maxDistance, layerMask, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hitInfo);

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, out _);

        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, out _);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, out hitInfo);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            var probe = PhysShape.Ball(position, radius);
            PhysShape s;
            foreach (var c in Live())
                if (Queryable(c, layerMask) && c.GetShape(out s) && Overlap(probe, s, 0f)) return true;
            return false;
        }

        // Every collider touching the sphere, nearest first.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var probe = PhysShape.Ball(position, radius);
            var found = new List<Collider>();
            var dist = new List<float>();
            PhysShape s;
            foreach (var c in Live())
            {
                if (!Queryable(c, layerMask) || !c.GetShape(out s) || !Overlap(probe, s, 0f)) continue;
                float d = (ClosestPoint(s, position) - position).sqrMagnitude;
                int i = dist.Count;
                while (i > 0 && dist[i - 1] > d) i--;
                dist.Insert(i, d);
                found.Insert(i, c);
            }
            return found.ToArray();
        }

        static bool Queryable(Collider c, int layerMask)
        {
            if (c.owner == null || (layerMask & (1 << (c.owner.layer & 31))) == 0) return false;
            if (c is WheelCollider) return false;   // trigger colliders are seen, as in Unity
            return c.InPlay;
        }

        // The nearest collider a ray (radius 0) or a moving sphere meets within maxDistance. Colliders the start
        // is already inside are not met.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-9f || !(maxDistance >= 0f)) return false;
            var dir = direction / len;
            bool found = false;
            float best = maxDistance, t;
            Vector3 n, p;
            PhysShape s;
            foreach (var c in Live())
            {
                if (!Queryable(c, layerMask) || !c.GetShape(out s)) continue;
                if (!CastShape(s, origin, dir, radius, out t, out n, out p) || t > best) continue;
                best = t;
                found = true;
                hit = new RaycastHit(p, n, t, c);
            }
            return found;
        }

        // A ray from origin along the unit dir, widened by radius, against one shape: the distance, the surface
        // normal and the touched point on the shape.
        internal static bool CastShape(PhysShape s, Vector3 origin, Vector3 dir, float radius,
            out float distance, out Vector3 normal, out Vector3 point)
        {
            distance = 0f;
            normal = point = Vector3.zero;
            if (s.sphere)
            {
                float R = s.radius + radius;
                var oc = origin - s.center;
                float c = Vector3.Dot(oc, oc) - R * R, b = Vector3.Dot(oc, dir);
                if (c < 0f || b * b - c < 0f) return false;   // starts inside, or passes by
                distance = -b - (float)System.Math.Sqrt(b * b - c);
                if (distance < 0f) return false;
                normal = R > 0f ? (origin + dir * distance - s.center) / R : -dir;
                point = s.center + normal * s.radius;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = Get(origin, i), d = Get(dir, i), lo = Get(s.min, i) - radius, hi = Get(s.max, i) + radius;
                if (System.Math.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (System.Math.Min(t1, t2) > tmin)
                {
                    tmin = System.Math.Min(t1, t2);
                    axis = i;
                    sign = d > 0f ? -1f : 1f;
                }
                tmax = System.Math.Min(tmax, System.Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;   // behind, or starts inside
            distance = tmin;
            normal = Set(Vector3.zero, axis, sign);
            point = ClosestPoint(s, origin + dir * tmin);
            return true;
        }

        // ---------------- the step ----------------

        // One collider of this step: its shape, and the body it moves with.
        internal class Entry
        {
            internal Collider c;
            internal Rigidbody body;
            internal int layer;
            internal PhysShape shape, prev;   // prev: before its body's move this step
        }

        class Body
        {
            internal Rigidbody rb;
            internal Transform t;
            internal int depth, order;
            internal Vector3 startPos;
            internal Quaternion startRot;
            internal readonly List<Entry> own = new List<Entry>();
            internal readonly List<WheelCollider> wheels = new List<WheelCollider>();
        }

        struct Contact
        {
            internal bool trigger;
            internal Collider a, b;
            internal Rigidbody bodyA, bodyB;
        }

        // Called by the host once per fixed step, after the scripts' FixedUpdate.
        public static void Simulate(float step)
        {
            if (!(step > 0f)) return;
            stepCount++;
            Prune();

            var bodies = new List<Body>();
            var bodyOf = new Dictionary<GameObject, Body>();
            foreach (var rb in Rigidbody.all.ToArray())
            {
                if (rb.owner == null || !rb.owner.activeInHierarchy)
                {
                    rb.pendingAcceleration = rb.pendingVelocityChange = Vector3.zero;
                    continue;
                }
                var b = new Body { rb = rb, t = rb.transform, order = bodies.Count };
                for (var p = b.t.parent; p != null; p = p.parent) b.depth++;
                b.startPos = b.t.position;
                b.startRot = b.t.rotation;
                bodies.Add(b);
                bodyOf[rb.owner] = b;
            }
            // Parents before children, else in creation order.
            bodies.Sort((x, y) => x.depth != y.depth ? x.depth.CompareTo(y.depth) : x.order.CompareTo(y.order));

            var entries = new List<Entry>();
            var wheels = new List<KeyValuePair<WheelCollider, Body>>();
            foreach (var c in Collider.all.ToArray())
            {
                if (!c.InPlay) continue;
                Body b = null;
                for (var t = c.transform; t != null && b == null; t = t.parent) bodyOf.TryGetValue(t.gameObject, out b);
                var w = c as WheelCollider;
                PhysShape s;
                if (w != null)
                {
                    wheels.Add(new KeyValuePair<WheelCollider, Body>(w, b));
                    if (b != null) b.wheels.Add(w);
                }
                else if (c.GetShape(out s))
                {
                    var e = new Entry { c = c, body = b == null ? null : b.rb, layer = c.gameObject.layer, shape = s, prev = s };
                    entries.Add(e);
                    if (b != null) b.own.Add(e);
                }
            }

            foreach (var b in bodies) Move(b, entries, step);
            // Colliders under kinematic, sleeping or parent bodies follow their transforms.
            foreach (var e in entries)
                if (e.body != null) e.c.GetShape(out e.shape);

            // Contacts now: collisions for non-kinematic bodies, triggers for any body.
            var nowColliding = new HashSet<Pair>();
            var nowTriggering = new HashSet<Pair>();
            var events = new List<Contact>();
            foreach (var b in bodies)
                foreach (var a in b.own)
                    foreach (var o in entries)
                    {
                        if (!PhysShape.BoundsNear(a.shape, o.shape, ContactSkin)) continue;
                        if (ReferenceEquals(o.body, b.rb) || !Allowed(a, o)) continue;
                        bool trigger = a.c.isTrigger || o.c.isTrigger;
                        if (!trigger && (b.rb.isKinematic || Related(b.rb, o.body))) continue;
                        if (!Overlap(a.shape, o.shape, trigger ? 0f : ContactSkin)) continue;
                        var key = new Pair(a.c, o.c);
                        if (trigger ? nowTriggering.Add(key) && !triggerContacts.Contains(key) : nowColliding.Add(key) && !collisionContacts.Contains(key))
                            events.Add(new Contact { trigger = trigger, a = a.c, b = o.c, bodyA = b.rb, bodyB = o.body });
                    }
            collisionContacts = nowColliding;
            triggerContacts = nowTriggering;

            // Wheels: ground state at their new places, and their roll.
            foreach (var kv in wheels)
            {
                var w = kv.Key;
                w.UpdateGround(entries, kv.Value == null ? null : kv.Value.rb, w.WorldCentre());
                w.spin = (w.spin + w.rpm * 6f * step) % 360f;
            }

            foreach (var ev in events)
            {
                Deliver(ev.a, ev.bodyA, ev.b, ev.trigger);
                Deliver(ev.b, ev.bodyB, ev.a, ev.trigger);
            }
        }

        // To the collider's object and, when it differs, its body's object.
        static void Deliver(Collider self, Rigidbody selfBody, Collider other, bool trigger)
        {
            if (self == null || other == null) return;
            string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            object payload = trigger ? (object)other : new Collision(other);
            var go = self.gameObject;
            if (go != null) go.SendMessage(message, payload, SendMessageOptions.DontRequireReceiver);
            if (selfBody != null && selfBody.gameObject != null && selfBody.gameObject != go)
                selfBody.gameObject.SendMessage(message, payload, SendMessageOptions.DontRequireReceiver);
        }

        static void Move(Body b, List<Entry> entries, float step)
        {
            var rb = b.rb;
            var accel = rb.pendingAcceleration;
            var change = rb.pendingVelocityChange;
            rb.pendingAcceleration = rb.pendingVelocityChange = Vector3.zero;
            if (rb.isKinematic || rb.sleeping) return;

            // A body under a moved body keeps its own world place; it moves by its own velocity only.
            if (b.depth > 0)
            {
                if (b.t.position != b.startPos) b.t.position = b.startPos;
                if (b.t.rotation != b.startRot) b.t.rotation = b.startRot;
            }
            var cons = rb.constraints;
            var v = rb.linear + accel * step + change;
            if (rb.useGravity) v += gravity * step;
            v = FreezeMove(v, cons);
            var w = rb.angular;
            if ((cons & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((cons & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((cons & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;

            foreach (var e in b.own)
            {
                e.c.GetShape(out e.shape);
                e.prev = e.shape;
            }
            var wheelsBefore = new Vector3[b.wheels.Count];
            for (int i = 0; i < wheelsBefore.Length; i++) wheelsBefore[i] = b.wheels[i].WorldCentre();

            float turn = w.magnitude;
            var delta = v * step;
            if (turn > 0f) b.t.rotation = Quaternion.AngleAxis(turn * step * Mathf.Rad2Deg, w / turn) * b.t.rotation;
            if (delta.sqrMagnitude > 0f) b.t.position = b.t.position + delta;
            if (turn > 0f || delta.sqrMagnitude > 0f)
                foreach (var e in b.own) e.c.GetShape(out e.shape);

            // Grounded wheels hold the body up: each wheel's centre stays its radius and half its suspension
            // above the ground found by a ray down, swept over this step's move.
            bool supported = false;
            float lift = 0f, t;
            for (int i = 0; i < b.wheels.Count; i++)
            {
                var wc = b.wheels[i];
                var after = wc.WorldCentre();
                float r = wc.WorldRadius(), travel = wc.WorldSuspension();
                float top = System.Math.Max(wheelsBefore[i].y, after.y) + r;
                if (GroundBelow(wc, rb, entries, new Vector3(after.x, top, after.z), top - after.y + r + travel, out t))
                    lift = System.Math.Max(lift, top - t + r + travel * 0.5f - after.y);
            }
            if (lift > 0f && (cons & RigidbodyConstraints.FreezePositionY) == 0)
            {
                Translate(b, new Vector3(0f, lift, 0f));
                if (v.y < 0f) v.y = 0f;
                supported = true;
            }

            // Solid colliders stop it: out along the axis it came in by (else the shallowest), and the velocity
            // into the contact is dropped.
            for (int iter = 0; iter < 4; iter++)
            {
                bool pushed = false;
                foreach (var a in b.own)
                {
                    if (a.c.isTrigger) continue;
                    foreach (var o in entries)
                    {
                        if (!PhysShape.BoundsNear(a.shape, o.shape, 0f)) continue;
                        if (ReferenceEquals(o.body, rb) || o.c.isTrigger || Related(rb, o.body) || !Allowed(a, o)) continue;
                        Vector3 n;
                        float depth;
                        if (!Penetration(a.shape, a.prev, o.shape, out n, out depth) || depth <= 0f) continue;
                        var push = FreezeMove(n * depth, cons);
                        if (push.sqrMagnitude < 1e-14f) continue;
                        Translate(b, push);
                        float vn = Vector3.Dot(v, n);
                        if (vn < 0f) v -= n * vn;
                        if (n.y > 0.7f) supported = true;
                        pushed = true;
                    }
                }
                if (!pushed) break;
            }

            // Landing on something stops the spin (in place of the contact friction the stand-in does not model).
            rb.linear = v;
            rb.angular = supported ? Vector3.zero : w;
        }

        static void Translate(Body b, Vector3 d)
        {
            b.t.position = b.t.position + d;
            foreach (var e in b.own) e.shape = e.shape.Moved(d);
        }

        static Vector3 FreezeMove(Vector3 v, RigidbodyConstraints cons)
        {
            if ((cons & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((cons & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((cons & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        // The ground under a wheel: the nearest solid collider (not of the wheel's own body) that a ray straight
        // down from `from` meets within `length`; t is the distance to it.
        internal static bool GroundBelow(WheelCollider wheel, Rigidbody body, List<Entry> entries, Vector3 from, float length, out float t)
        {
            t = length;
            bool found = false;
            int layer = wheel.gameObject.layer;
            float d;
            Vector3 n, p;
            foreach (var o in entries)
            {
                if (o.c.isTrigger || o.shape.min.y > from.y || !LayersCollide(layer, o.layer)) continue;
                if (body != null && (ReferenceEquals(o.body, body) || Related(body, o.body))) continue;
                if (ignoredPairs.Count > 0 && ignoredPairs.Contains(new Pair(wheel, o.c))) continue;
                if (!CastShape(o.shape, from, Vector3.down, 0f, out d, out n, out p) || d > t) continue;
                t = d;
                found = true;
            }
            return found;
        }

        // The solid colliders in play now, for a wheel looked at between steps.
        internal static List<Entry> LiveEntries()
        {
            var list = new List<Entry>();
            PhysShape s;
            foreach (var c in Live())
                if (c.InPlay && !(c is WheelCollider) && !c.isTrigger && c.GetShape(out s))
                    list.Add(new Entry { c = c, body = c.AttachedBody(), layer = c.gameObject.layer, shape = s, prev = s });
            return list;
        }

        static bool Allowed(Entry a, Entry o)
        {
            if (!LayersCollide(a.layer, o.layer)) return false;
            return ignoredPairs.Count == 0 || !ignoredPairs.Contains(new Pair(a.c, o.c));
        }

        // Bodies one inside the other's hierarchy do not collide (the stand-in has no joints to say so).
        static bool Related(Rigidbody a, Rigidbody b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            for (var t = a.transform.parent; t != null; t = t.parent) if (t == b.transform) return true;
            for (var t = b.transform.parent; t != null; t = t.parent) if (t == a.transform) return true;
            return false;
        }

        // The registered colliders, destroyed ones dropped. Queries run no script code, so they walk it directly.
        static List<Collider> Live()
        {
            Prune();
            return Collider.all;
        }

        static void Prune()
        {
            Collider.all.RemoveAll(c => c == null);
            Rigidbody.all.RemoveAll(r => r == null);
            if (ignoredPairs.Count > 0) ignoredPairs.RemoveWhere(p => p.a == null || p.b == null);
        }

        // ---------------- shapes ----------------

        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Set(Vector3 v, int i, float value)
        {
            if (i == 0) v.x = value; else if (i == 1) v.y = value; else v.z = value;
            return v;
        }

        static Vector3 ClosestPoint(PhysShape s, Vector3 p)
        {
            if (!s.sphere)
                return new Vector3(Mathf.Clamp(p.x, s.min.x, s.max.x), Mathf.Clamp(p.y, s.min.y, s.max.y), Mathf.Clamp(p.z, s.min.z, s.max.z));
            var d = p - s.center;
            float m = d.magnitude;
            return m <= s.radius ? p : s.center + d * (s.radius / m);
        }

        // Whether the shapes overlap, or come within skin of each other.
        internal static bool Overlap(PhysShape a, PhysShape b, float skin)
        {
            if (!PhysShape.BoundsNear(a, b, skin)) return false;
            if (!a.sphere && !b.sphere) return true;
            float r = (a.sphere ? a.radius : 0f) + (b.sphere ? b.radius : 0f) + skin;
            var d = a.sphere && b.sphere ? a.center - b.center : a.sphere ? ClosestPoint(b, a.center) - a.center : ClosestPoint(a, b.center) - b.center;
            return d.sqrMagnitude <= r * r;
        }

        // How far and which way to move a (which was at prev before this step's move) out of b.
        static bool Penetration(PhysShape a, PhysShape prev, PhysShape b, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = 0f;
            if (!PhysShape.BoundsNear(a, b, 0f)) return false;
            if (!a.sphere && !b.sphere)
            {
                // First the axes it was clear of before the move (the side it came from), else any axis.
                int axis = -1;
                bool fromPrev = false;
                depth = float.PositiveInfinity;
                for (int pass = 0; pass < 2 && axis < 0; pass++)
                    for (int i = 0; i < 3; i++)
                    {
                        float over = System.Math.Min(Get(a.max, i), Get(b.max, i)) - System.Math.Max(Get(a.min, i), Get(b.min, i));
                        if (pass == 0 && System.Math.Min(Get(prev.max, i), Get(b.max, i)) - System.Math.Max(Get(prev.min, i), Get(b.min, i)) > 1e-4f) continue;
                        if (over >= depth) continue;
                        depth = over;
                        axis = i;
                        fromPrev = pass == 0;
                    }
                float sign = Get(fromPrev ? prev.center : a.center, axis) < Get(b.center, axis) ? -1f : 1f;
                normal = Set(Vector3.zero, axis, sign);
                return true;
            }
            if (a.sphere && b.sphere)
            {
                var d = a.center - b.center;
                float m = d.magnitude;
                depth = a.radius + b.radius - m;
                normal = m > 1e-6f ? d / m : Vector3.up;
                return depth > 0f;
            }
            // A sphere and a box: along the line from the sphere's centre to the box's nearest point.
            var ball = a.sphere ? a : b;
            var box = a.sphere ? b : a;
            float dirSign = a.sphere ? 1f : -1f;   // 1: a (the sphere) leaves the box; -1: a (the box) leaves the sphere
            var q = ClosestPoint(box, ball.center);
            var off = ball.center - q;
            float dist = off.magnitude;
            if (dist > 1e-6f)
            {
                normal = off / dist * dirSign;
                depth = ball.radius - dist;
                return depth > 0f;
            }
            // The centre is inside the box: out through the nearest face.
            depth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float toLo = Get(ball.center, i) - Get(box.min, i) + ball.radius, toHi = Get(box.max, i) - Get(ball.center, i) + ball.radius;
                if (toHi < depth) { depth = toHi; normal = Set(Vector3.zero, i, dirSign); }
                if (toLo < depth) { depth = toLo; normal = Set(Vector3.zero, i, -dirSign); }
            }
            return true;
        }

        // An unordered pair of colliders.
        internal struct Pair : System.IEquatable<Pair>
        {
            internal readonly Collider a, b;

            internal Pair(Collider a, Collider b) { this.a = a; this.b = b; }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object obj) { return obj is Pair && Equals((Pair)obj); }

            public override int GetHashCode()
            {
                return (ReferenceEquals(a, null) ? 0 : a.GetHashCode()) ^ (ReferenceEquals(b, null) ? 0 : b.GetHashCode());
            }
        }
    }
}
