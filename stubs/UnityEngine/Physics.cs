// Stand-in for Unity's physics: rigidbodies integrated each step, oriented boxes pushed apart along
// the shallowest face axis, trigger and collision messages, and raycasts on boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public sealed class Rigidbody : Component
    {
        internal Vector3 _acceleration;
        internal Vector3 _velocityChange;

        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _acceleration += force / mass; break;
                case ForceMode.Acceleration: _acceleration += force; break;
                case ForceMode.Impulse: _velocityChange += force / mass; break;
                default: _velocityChange += force; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal Vector3[] Axes => new[] { transform.right, transform.up, transform.forward };

        internal Vector3 HalfExtents
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    public sealed class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        private static HashSet<(BoxCollider, BoxCollider)> _triggerPairs = new HashSet<(BoxCollider, BoxCollider)>();
        private static Dictionary<(BoxCollider, BoxCollider), Vector3> _contacts = new Dictionary<(BoxCollider, BoxCollider), Vector3>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        /// <summary>The nearest box hit from outside; boxes the ray starts in are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            // Only box colliders are tested here; Unity's Raycast also hits spheres, capsules,
            // meshes and every other collider shape.
            foreach (BoxCollider box in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 p = origin - box.WorldCenter;
                Vector3[] axes = box.Axes;
                Vector3 extents = box.HalfExtents;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                bool missed = false;
                for (int i = 0; i < 3 && !missed; i++)
                {
                    float e = Vector3.Dot(axes[i], d), f = Vector3.Dot(axes[i], p);
                    if (Math.Abs(e) < 1e-8f)
                    {
                        missed = Math.Abs(f) > extents[i];
                        continue;
                    }
                    float t1 = (-f - extents[i]) / e, t2 = (-f + extents[i]) / e;
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        normal = axes[i] * -Math.Sign(e);
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (missed || near > far || near < 0f || near > maxDistance || (hitInfo.collider != null && near >= hitInfo.distance))
                {
                    continue;
                }
                hitInfo = new RaycastHit { collider = box, point = origin + d * near, normal = normal, distance = near };
            }
            return hitInfo.collider != null;
        }

        private static IEnumerable<BoxCollider> Colliders() =>
            Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled);

        /// <summary>How far a overlaps b, and the face axis to push a out along, pointing away from b.</summary>
        private static float Penetration(BoxCollider a, BoxCollider b, out Vector3 normal)
        {
            normal = Vector3.up;
            float depth = float.PositiveInfinity;
            Vector3[] axesA = a.Axes, axesB = b.Axes;
            Vector3 ea = a.HalfExtents, eb = b.HalfExtents, offset = a.WorldCenter - b.WorldCenter;
            // Only the six face axes of the two boxes are tried, not the nine edge-cross axes of a
            // full separating-axis test, so two rotated boxes that meet edge to edge can report
            // overlap where Unity finds none.
            foreach (Vector3 axis in axesA.Concat(axesB))
            {
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += ea[i] * Math.Abs(Vector3.Dot(axesA[i], axis));
                    rb += eb[i] * Math.Abs(Vector3.Dot(axesB[i], axis));
                }
                float distance = Vector3.Dot(offset, axis);
                float overlap = ra + rb - Math.Abs(distance);
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = distance >= 0f ? axis : -axis;
                }
            }
            return depth;
        }

        /// <summary>Integrates every rigidbody, pushes it out of solid boxes and sends the messages.</summary>
        internal static void Step(float dt)
        {
            BoxCollider[] colliders = Colliders().ToArray();
            var contacts = new Dictionary<(BoxCollider, BoxCollider), Vector3>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                // Only position is integrated and no angular velocity exists, so freezeRotation
                // changes nothing here and contacts never turn a body as they do in Unity.
                Vector3 v = body.velocity + body._velocityChange + (body._acceleration + (body.useGravity ? gravity : Vector3.zero)) * dt;
                v *= 1f / (1f + body.drag * dt);
                body._acceleration = body._velocityChange = Vector3.zero;
                body.transform.position += v * dt;
                foreach (BoxCollider own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                {
                    foreach (BoxCollider other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body))
                    {
                        float depth = Penetration(own, other, out Vector3 normal);
                        if (depth > 0f)
                        {
                            body.transform.position += normal * depth;
                            float into = Vector3.Dot(v, normal);
                            v -= into < 0f ? normal * into : Vector3.zero;
                        }
                        if (depth > -0.001f)
                        {
                            contacts[(own, other)] = normal;
                        }
                    }
                }
                body.velocity = v;
            }
            foreach (var pair in contacts)
            {
                string message = _contacts.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                SendCollision(pair.Key.Item1, message, pair.Value);
                SendCollision(pair.Key.Item2, message, -pair.Value);
            }
            foreach (var gone in _contacts.Where(p => !contacts.ContainsKey(p.Key)))
            {
                SendCollision(gone.Key.Item1, "OnCollisionExit", gone.Value);
                SendCollision(gone.Key.Item2, "OnCollisionExit", -gone.Value);
            }
            _contacts = contacts;
            UpdateTriggers(colliders);
        }

        private static void UpdateTriggers(BoxCollider[] colliders)
        {
            var pairs = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Penetration(a, b, out _) > 0f)
                    {
                        pairs.Add((a, b));
                    }
                }
            }
            foreach (var pair in pairs)
            {
                SendTrigger(pair, _triggerPairs.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (var gone in _triggerPairs.Where(p => !pairs.Contains(p) && p.Item1 && p.Item2))
            {
                SendTrigger(gone, "OnTriggerExit");
            }
            _triggerPairs = pairs;
        }

        private static void SendTrigger((BoxCollider a, BoxCollider b) pair, string message)
        {
            Send(pair.a, message, pair.b);
            Send(pair.b, message, pair.a);
        }

        private static void SendCollision(BoxCollider to, string message, Vector3 normal) =>
            Send(to, message, new Collision { contacts = new[] { new ContactPoint { normal = normal } } });

        /// <summary>To the collider's object and, when another, its rigidbody's object.</summary>
        private static void Send(Collider to, string message, object argument)
        {
            Rigidbody body = to.attachedRigidbody;
            foreach (GameObject target in new[] { to.gameObject, body != null ? body.gameObject : null }.Distinct())
            {
                if (target != null)
                {
                    target.SendMessage(message, argument);
                }
            }
        }

        internal static void Reset()
        {
            _triggerPairs.Clear();
            _contacts.Clear();
        }
    }
}
