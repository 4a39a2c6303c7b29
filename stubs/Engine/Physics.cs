// Stand-in for Unity's physics (UnityEngine): axis-aligned boxes, gravity, push-apart, contact and
// trigger messages, raycasts. Rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        internal bool dynamic => !isKinematic && gameObject.activeInHierarchy;

        /// <summary>
        /// The force turns into velocity at once here, times the fixed frame time and with no mass;
        /// Unity's default force mode divides by the body's mass and applies the force at the next
        /// physics step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force * Time.deltaTime; }

        /// <summary>Pushes away from the position, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float distance = d.magnitude;
            // With a radius of 0, Unity applies the full force at any distance; here any body away
            // from the centre stops at this check.
            if (distance > explosionRadius) return;
            Vector3 dir = distance > 0f ? d / distance : Vector3.up;
            velocity += dir * (explosionForce * (1f - distance / explosionRadius) * Time.deltaTime);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 extent => Vector3.one;
        internal Vector3 center => transform.position;
        internal Vector3 half
        {
            get
            {
                Vector3 s = Vector3.Scale(extent, transform.lossyScale) / 2f;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }
        internal Rigidbody body => GetComponent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 extent => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// The sphere is handled as the cube around it, so its corners touch and block where
        /// Unity's sphere would not.
        /// </summary>
        internal override Vector3 extent => Vector3.one * (2f * radius);
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Cube", "Ball" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
    }

    public static class Physics
    {
        const float Skin = 0.01f;
        static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Scene.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static bool Dynamic(Collider c) => c.body != null && c.body.dynamic;

        static Vector3 Overlap(Collider a, Collider b, float skin)
        {
            Vector3 d = b.center - a.center, ha = a.half, hb = b.half;
            return new Vector3(ha.x + hb.x + skin - Math.Abs(d.x), ha.y + hb.y + skin - Math.Abs(d.y), ha.z + hb.z + skin - Math.Abs(d.z));
        }

        static bool Overlaps(Vector3 o) => o.x > 0f && o.y > 0f && o.z > 0f;

        internal static void Step()
        {
            List<Collider> all = Colliders();
            foreach (Rigidbody body in all.Where(Dynamic).Select(c => c.body).Distinct())
            {
                if (body.useGravity) body.velocity += Gravity * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
            }
            List<Collider> solid = all.Where(c => !c.isTrigger).ToList();
            for (int iteration = 0; iteration < 4; iteration++)
            {
                foreach (Collider a in solid.Where(Dynamic))
                {
                    foreach (Collider b in solid)
                    {
                        if (b.gameObject != a.gameObject) Separate(a, b);
                    }
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            var messages = new List<(Collider to, Collider other, string message)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || (a.body == null && b.body == null)) continue;
                    // Triggers get only OnTriggerStay, each frame they overlap, and nothing ever
                    // sends OnCollisionExit; Unity also sends OnTriggerEnter, OnTriggerExit and
                    // OnCollisionExit.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (!Overlaps(Overlap(a, b, 0f))) continue;
                        messages.Add((a, b, "OnTriggerStay"));
                        messages.Add((b, a, "OnTriggerStay"));
                    }
                    else if ((Dynamic(a) || Dynamic(b)) && Overlaps(Overlap(a, b, Skin)))
                    {
                        now.Add((a, b));
                        string message = touching.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
                        messages.Add((a, b, message));
                        messages.Add((b, a, message));
                    }
                }
            }
            touching = now;
            foreach (var (to, other, message) in messages)
            {
                if (!to.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy || !to.enabled || !other.enabled) continue;
                object arg = message == "OnTriggerStay" ? other : new Collision { gameObject = other.gameObject };
                foreach (Component c in to.gameObject.components.ToList()) Messages.Send(c, message, arg);
            }
        }

        /// <summary>Pushes a dynamic body out of another box along the axis of least overlap (x or y), dropping the velocity into it.</summary>
        static void Separate(Collider a, Collider b)
        {
            Vector3 o = Overlap(a, b, 0f);
            if (!Overlaps(o)) return;
            bool share = Dynamic(b);
            Vector3 d = a.center - b.center;
            // Overlap is pushed out only along x or y, never z, unlike Unity's solver.
            Vector3 push = o.x < o.y ? new Vector3(d.x < 0f ? -o.x : o.x, 0f, 0f) : new Vector3(0f, d.y < 0f ? -o.y : o.y, 0f);
            if (share) push = push / 2f;
            Move(a.body, push);
            if (share) Move(b.body, -push);
        }

        static void Move(Rigidbody body, Vector3 push)
        {
            body.transform.position += push;
            Vector3 v = body.velocity;
            if (push.x * v.x < 0f) v.x = 0f;
            if (push.y * v.y < 0f) v.y = 0f;
            body.velocity = v;
        }

        /// <summary>The nearest box on the mask's layers along the ray, skipping boxes that hold its start.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector3 min = c.center - c.half, max = c.center + c.half;
                float near = 0f, far = float.MaxValue;
                bool inside = true, miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Get(ray.origin, axis), dir = Get(ray.direction, axis), lo = Get(min, axis), hi = Get(max, axis);
                    inside &= o > lo && o < hi;
                    if (Math.Abs(dir) < 1e-6f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || inside || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { transform = c.transform, point = ray.origin + ray.direction * near };
            }
            return hitInfo.transform != null;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }
}
