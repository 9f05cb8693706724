// Stand-in for the Unity engine (UnityEngine): physics in its plainest working form (box colliders with world
// bounds, ray and sphere casts by layer mask; rigidbodies moved by their velocity, falling with gravity onto the
// surface layer's colliders, where they rest and get OnCollisionStay; OnTriggerEnter when a body's collider begins
// to overlap a trigger; no other contacts) and a perspective camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

    public class PhysicMaterial : Object {
        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public class Collider : Component {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        /// <summary> World-space axis-aligned box around the collider. </summary>
        internal virtual (Vector3 min, Vector3 max) bounds => (transform.position, transform.position);
    }

    public class BoxCollider : Collider {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override (Vector3 min, Vector3 max) bounds {
            get {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++) {
                    var corner = center + Vector3.Scale(size * .5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1));
                    var p = transform.TransformPoint(corner);
                    for (int a = 0; a < 3; a++) { min[a] = Math.Min(min[a], p[a]); max[a] = Math.Max(max[a], p[a]); }
                }
                return (min, max);
            }
        }
    }

    public class Collision {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public class Rigidbody : Component {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        bool m_isKinematic;
        /// <summary> A kinematic body is moved only by its transform: making it kinematic stops it. </summary>
        public bool isKinematic {
            get => m_isKinematic;
            set { m_isKinematic = value; if (value) velocity = angularVelocity = Vector3.zero; }
        }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// This body is empty because bodies never sleep in this stub, while Unity's WakeUp forces
        /// a sleeping rigidbody awake.
        /// </summary>
        public void WakeUp() { }
        /// <summary> A force over one physics step on a body of unit mass (Unity's default ForceMode.Force). </summary>
        public void AddForce(Vector3 force) {
            // The velocity changes at once and no mass is applied. Unity instead accumulates the
            // force and applies it, divided by mass, during the next physics step.
            if (!isKinematic) velocity += force * Time.fixedDeltaTime;
        }
    }

    public static class Physics {
        /// <summary>
        /// Gravity is fixed here with no setter, unlike Unity's settable Physics.gravity.
        /// </summary>
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int surfaceLayer = 14;
        static HashSet<(Collider body, Collider trigger)> overlaps = new HashSet<(Collider, Collider)>();

        internal static void Simulate(float dt) {
            var live = Engine.objects.Where(g => g.activeInHierarchy).ToList();
            var colliders = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            var surfaces = colliders.Where(c => c.gameObject.layer == surfaceLayer).ToList();
            var triggers = colliders.Where(c => c.isTrigger).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var body in live.SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) {
                if (!body.isKinematic) {
                    float fromY = body.transform.position.y;
                    if (body.useGravity) body.velocity += gravity * dt;
                    if (body.velocity != Vector3.zero) body.transform.position += body.velocity * dt;
                    if (body.useGravity) Land(body, fromY, surfaces);
                }
                if (triggers.Count == 0) continue;
                foreach (var c in body.GetComponentsInChildren<Collider>().Where(c => c.enabled && c.GetComponentInParent<Rigidbody>() == body))
                    foreach (var t in triggers)
                        if (!t.transform.IsChildOf(body.transform) && Overlap(c.bounds, t.bounds)) now.Add((c, t));
            }
            foreach (var (c, t) in now.Except(overlaps).ToList()) {
                c.GetComponentInParent<Rigidbody>().SendMessage("OnTriggerEnter", t);
                t.SendMessage("OnTriggerEnter", c);
            }
            overlaps = now;
        }

        /// <summary> A falling body that reaches the top of the highest surface collider under it rests there and
        /// is told so each step, as Unity sends OnCollisionStay. </summary>
        static void Land(Rigidbody body, float fromY, List<Collider> surfaces) {
            var p = body.transform.position;
            Collider ground = null;
            float top = float.MinValue;
            foreach (var s in surfaces) {
                var (min, max) = s.bounds;
                if (p.x >= min.x && p.x <= max.x && p.z >= min.z && p.z <= max.z && min.y <= fromY && max.y > top
                    && !s.transform.IsChildOf(body.transform)) { ground = s; top = max.y; }
            }
            if (ground == null || p.y > top) return;
            body.transform.position = new Vector3(p.x, top, p.z);
            body.velocity = Vector3.zero;
            body.SendMessage("OnCollisionStay", new Collision(ground));
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        /// <summary> Hits of a sphere of the given radius swept along the ray, nearest first. </summary>
        static IEnumerable<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask) {
            var hits = new List<RaycastHit>();
            foreach (var g in Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)) {
                foreach (var c in g.components.OfType<Collider>()) {
                    if (!c.enabled) continue;
                    var (min, max) = c.bounds;
                    var pad = Vector3.one * radius;
                    // The collider's box is grown by radius on every side, so the swept sphere
                    // acts as a cube. A ray starting inside a box gives a hit at distance 0, where
                    // Unity's SphereCast skips colliders the sphere already overlaps. The hit
                    // point is the sphere's centre on the ray rather than Unity's contact point on
                    // the collider surface.
                    if (Slab(ray, min - pad, max + pad, out float t) && t <= maxDistance)
                        hits.Add(new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) });
                }
            }
            return hits.OrderBy(h => h.distance);
        }

        static bool Slab(Ray ray, Vector3 min, Vector3 max, out float t) {
            float near = 0, far = float.MaxValue;
            t = 0;
            for (int a = 0; a < 3; a++) {
                float o = ray.origin[a], d = ray.direction[a];
                if (Math.Abs(d) < 1e-8f) {
                    if (o < min[a] || o > max[a]) return false;
                    continue;
                }
                float t1 = (min[a] - o) / d, t2 = (max[a] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            t = near;
            return true;
        }

        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance, int layerMask) {
            int n = 0;
            // Hits come back nearest first, and only the first results.Length of them are kept.
            // Unity leaves the order of SphereCastNonAlloc results undefined.
            foreach (var hit in Cast(ray, radius, maxDistance, layerMask)) {
                if (n == results.Length) break;
                results[n++] = hit;
            }
            return n;
        }
    }

    /// <summary> A perspective camera looking along its +Z; Camera.main is the enabled one tagged MainCamera. </summary>
    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public float nearClipPlane = .3f;

        static Camera cachedMain;
        public static Camera main {
            get {
                if (!cachedMain || !cachedMain.isActiveAndEnabled || !cachedMain.CompareTag("MainCamera"))
                    cachedMain = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
                return cachedMain;
            }
        }

        float aspect => Screen.width / (float)Screen.height;
        float tanHalf => (float)Math.Tan(fieldOfView * .5f * Mathf.Deg2Rad);

        public Vector3 WorldToScreenPoint(Vector3 position) {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * tanHalf * aspect) + 1) * .5f * Screen.width, (p.y / (p.z * tanHalf) + 1) * .5f * Screen.height, p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            var p = new Vector3((position.x / Screen.width * 2 - 1) * position.z * tanHalf * aspect,
                (position.y / Screen.height * 2 - 1) * position.z * tanHalf, position.z);
            return transform.position + transform.rotation * p;
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        public Ray ScreenPointToRay(Vector3 position) {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }
    }
}
