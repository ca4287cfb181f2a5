// Stand-in for UnityEngine's physics: colliders as axis-aligned boxes and spheres, Raycast and
// OverlapSphere against their bounds, Rigidbody as plain state (forces change its velocity;
// nothing is simulated), and contacts that reach the scripts when the host reports them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world-space box that queries and contacts use; rotation is ignored.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, Vector3.one)); } }

        internal bool IsQueryable { get { return enabled && !destroyed && gameObject.IsLive && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size))); } }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * 2 * r);
            }
        }
    }

    /// <summary>
    /// The height does not enter the bounds, which stay those of a sphere; Unity's capsule bounds
    /// stretch along its height.
    /// </summary>
    public class CapsuleCollider : SphereCollider
    {
        public float height = 2;
    }

    /// <summary>
    /// A mesh collider is only a box of its size here, not the mesh's shape.
    /// </summary>
    public class MeshCollider : BoxCollider { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            // Force divides by mass with no time step, acting as Impulse, and Acceleration acts as
            // VelocityChange; Unity scales both by the fixed time step.
            velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration ? force : force / mass;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque divides by mass whatever the mode; Unity uses the inertia tensor and honours
            // the mode.
            if (!isKinematic)
                angularVelocity += torque / mass;
        }

        /// <summary>Pushes away from the centre, weaker with distance, lifted by the upwards modifier.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0)
        {
            Vector3 away = transform.position - position;
            float distance = away.magnitude;
            // With a radius of 0 only a body at the centre is pushed; Unity applies the full force
            // at any distance when the radius is 0.
            if (distance > radius)
                return;
            Vector3 direction = (away.normalized + Vector3.up * (upwardsModifier / Math.Max(radius, 1))).normalized;
            AddForce(direction * force * (1 - distance / Math.Max(radius, 0.0001f)), ForceMode.Impulse);
        }

        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        class Contact
        {
            public Collider a, b;
            public bool isTrigger;
        }

        static readonly List<Contact> contacts = new List<Contact>();

        #region Queries

        static IEnumerable<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.IsQueryable);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest collider the ray enters; one the ray starts inside is not hit, as in Unity.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider c in Colliders())
            {
                // The default -1 tests every layer; Unity's default leaves out the Ignore Raycast
                // layer.
                if (layerMask != -1 && (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                float distance;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance) || distance > maxDistance)
                    continue;
                if (!hit || distance < hitInfo.distance)
                {
                    hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) };
                }
            }
            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders().Where(c => (layerMask == -1 || (layerMask & (1 << c.gameObject.layer)) != 0)
                && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        #endregion

        #region Contacts

        /// <summary>For the host: two colliders meet. A trigger on either side makes it a trigger contact.</summary>
        public static void ReportContact(Collider a, Collider b)
        {
            if (contacts.Any(c => (c.a == a && c.b == b) || (c.a == b && c.b == a)))
                return;
            // Any two colliders get messages here; Unity sends them only when at least one of the
            // two has a Rigidbody.
            Contact contact = new Contact { a = a, b = b, isTrigger = a.isTrigger || b.isTrigger };
            contacts.Add(contact);
            Send(contact, contact.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
        }

        /// <summary>For the host: two colliders part.</summary>
        public static void ReportSeparation(Collider a, Collider b)
        {
            Contact contact = contacts.FirstOrDefault(c => (c.a == a && c.b == b) || (c.a == b && c.b == a));
            if (contact == null)
                return;
            contacts.Remove(contact);
            if (contact.a.IsQueryable && contact.b.IsQueryable)
                Send(contact, contact.isTrigger ? "OnTriggerExit" : "OnCollisionExit");
        }

        /// <summary>Each frame: Stay for every contact whose colliders are still there.</summary>
        internal static void RunContacts()
        {
            contacts.RemoveAll(c => !c.a.IsQueryable || !c.b.IsQueryable);
            foreach (Contact contact in contacts.ToList())
                Send(contact, contact.isTrigger ? "OnTriggerStay" : "OnCollisionStay");
        }

        static void Send(Contact contact, string message)
        {
            Deliver(contact.a, contact.b, message, contact.isTrigger);
            Deliver(contact.b, contact.a, message, contact.isTrigger);
        }

        /// <summary>Reaches the collider's object and its rigidbody's, disabled scripts too, as in Unity.</summary>
        static void Deliver(Collider self, Collider other, string message, bool isTrigger)
        {
            if (self.destroyed || other.destroyed)
                return;
            object arg = other;
            if (!isTrigger)
            {
                Vector3 va = self.attachedRigidbody ? self.attachedRigidbody.velocity : Vector3.zero;
                Vector3 vb = other.attachedRigidbody ? other.attachedRigidbody.velocity : Vector3.zero;
                arg = new Collision { collider = other, relativeVelocity = vb - va };
            }
            self.gameObject.SendMessage(message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                body.gameObject.SendMessage(message, arg);
        }

        internal static void Clear() { contacts.Clear(); }

        #endregion
    }
}
