// Stand-in for the Unity engine's physics: rigidbodies stepped with the fixed update, axis-aligned box colliders,
// solid contacts (push-out, OnCollisionEnter/Stay/Exit) and triggers (OnTriggerEnter).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal Vector3 m_force;

        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        // Forces gather until the next fixed step, which applies them as force / mass over its dt.
        public void AddForce(Vector3 force) { m_force = m_force + force; }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        // The rigidbody on this object or the nearest ancestor that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal abstract void GetBounds(out Vector3 min, out Vector3 max);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        // World box: centre through the transform, size scaled by the local scales up the chain; rotation ignored.
        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = size;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 l = t.localScale;
                s = new Vector3(s.x * Math.Abs(l.x), s.y * Math.Abs(l.y), s.z * Math.Abs(l.z));
            }
            // Unity's box colliders turn with the transform, so a rotated box covers different
            // space here than the same box does in Unity.
            Vector3 c = transform.TransformPoint(center), h = s * 0.5f;
            min = c - h;
            max = c + h;
        }
    }

    /// <summary>
    /// This stub holds only the other collider and its object, unlike Unity's Collision, which also
    /// gives the contact points, the relative velocity and the rigidbody.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        // An unordered pair of colliders, compared by reference.
        struct Pair : IEquatable<Pair>
        {
            internal Collider a, b;
            internal Pair(Collider pA, Collider pB) { a = pA; b = pB; }
            public bool Equals(Pair p) { return (object)a == p.a && (object)b == p.b || (object)a == p.b && (object)b == p.a; }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        const float TOUCH_DISTANCE = 0.001f;
        static readonly HashSet<Pair> s_ignored = new HashSet<Pair>();
        static List<Pair> s_contacts = new List<Pair>();
        static List<Pair> s_triggers = new List<Pair>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) s_ignored.Add(new Pair(collider1, collider2));
            else s_ignored.Remove(new Pair(collider1, collider2));
        }

        static Vector3 Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return new Vector3(Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x),
                Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y), Math.Min(amax.z, bmax.z) - Math.Max(amin.z, bmin.z));
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        static Vector3 WithAxis(Vector3 v, int i, float f)
        {
            return new Vector3(i == 0 ? f : v.x, i == 1 ? f : v.y, i == 2 ? f : v.z);
        }

        // One fixed step: move every dynamic body, resolve its boxes against all others, then send the messages.
        internal static void Simulate(float dt)
        {
            List<Collider> cols = Scene.Components<Collider>().Where(c => c.enabled).ToList();
            List<Rigidbody> owners = cols.Select(c => c.attachedRigidbody).ToList();
            var contacts = new List<Pair>();
            var triggers = new List<Pair>();
            var seen = new HashSet<Pair>();
            foreach (Rigidbody rb in Scene.Components<Rigidbody>().ToList())
            {
                if (rb == null || rb.isKinematic) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v = v + gravity * dt;
                v = v + rb.m_force * (dt / rb.mass);
                rb.m_force = Vector3.zero;
                v = v * (1f / (1f + rb.drag * dt));
                Vector3 start = rb.transform.position;
                rb.transform.position = start + v * dt;
                for (int i = 0; i < cols.Count; i++)
                {
                    if ((object)owners[i] != rb) continue;
                    for (int j = 0; j < cols.Count; j++)
                    {
                        if ((object)owners[j] != rb) Resolve(rb, cols[i], cols[j], ref v, start, seen, contacts, triggers);
                    }
                }
                rb.velocity = v;
            }

            var before = new HashSet<Pair>(s_contacts);
            List<Pair> ended = s_contacts;
            s_contacts = contacts;
            foreach (Pair p in contacts) Send(before.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter", p, true);
            foreach (Pair p in ended)
            {
                if (!seen.Contains(p)) Send("OnCollisionExit", p, true);
            }
            before = new HashSet<Pair>(s_triggers);
            s_triggers = triggers;
            foreach (Pair p in triggers)
            {
                // Only entry is reported in this stub, while Unity also sends OnTriggerStay while
                // the overlap lasts and OnTriggerExit when it ends.
                if (!before.Contains(p)) Send("OnTriggerEnter", p, false);
            }
        }

        static void Resolve(Rigidbody rb, Collider a, Collider b, ref Vector3 v, Vector3 start, HashSet<Pair> seen,
            List<Pair> contacts, List<Pair> triggers)
        {
            // Two trigger colliders never meet in this stub, while Unity sends trigger messages
            // between two triggers when one of them has a rigidbody.
            if (a.isTrigger && b.isTrigger) return;
            a.GetBounds(out Vector3 amin, out Vector3 amax);
            b.GetBounds(out Vector3 bmin, out Vector3 bmax);
            Vector3 o = Overlap(amin, amax, bmin, bmax);
            if (o.x < -TOUCH_DISTANCE || o.y < -TOUCH_DISTANCE || o.z < -TOUCH_DISTANCE) return;
            Pair key = new Pair(a, b);
            if (s_ignored.Contains(key)) return;
            if (a.isTrigger || b.isTrigger)
            {
                if (o.x > 0f && o.y > 0f && o.z > 0f && seen.Add(key)) triggers.Add(key);
                return;
            }
            // The push goes along an axis on which the boxes were apart (or touching) before this step's move, the
            // vertical one first so a body rests and slides over the seams between ground boxes; among the others the
            // least penetration wins. Boxes that already overlapped fall back to the least penetration.
            Vector3 moved = rb.transform.position - start;
            Vector3 before = Overlap(amin - moved, amax - moved, bmin, bmax);
            int axis = before.y <= TOUCH_DISTANCE ? 1 : -1;
            if (axis < 0 && before.x <= TOUCH_DISTANCE) axis = 0;
            if (axis != 1 && before.z <= TOUCH_DISTANCE && (axis < 0 || o.z < o.x)) axis = 2;
            if (axis < 0) axis = o.x <= o.y && o.x <= o.z ? 0 : o.y <= o.z ? 1 : 2;
            float depth = Axis(o, axis);
            float dir = Axis(amin, axis) + Axis(amax, axis) >= Axis(bmin, axis) + Axis(bmax, axis) ? 1f : -1f;
            if (depth > 0f) rb.transform.position = rb.transform.position + WithAxis(Vector3.zero, axis, dir * depth);
            if (Axis(v, axis) * dir < 0f) v = WithAxis(v, axis, 0f);
            if (seen.Add(key)) contacts.Add(key);
        }

        // Each side hears of the other: the collider's own object, and the object of its rigidbody when that is a parent.
        static void Send(string message, Pair p, bool collision)
        {
            if (p.a == null || p.b == null) return;
            SendTo(p.a, message, collision ? new Collision(p.b) : (object)p.b);
            if (p.a == null || p.b == null) return;
            SendTo(p.b, message, collision ? new Collision(p.a) : (object)p.a);
        }

        static void SendTo(Collider c, string message, object arg)
        {
            GameObject go = c.gameObject;
            if (go != null) go.SendMessageNoError(message, arg);
            Rigidbody rb = c == null ? null : c.attachedRigidbody;
            if (rb != null && (object)rb.gameObject != go && rb.gameObject != null) rb.gameObject.SendMessageNoError(message, arg);
        }
    }
}
