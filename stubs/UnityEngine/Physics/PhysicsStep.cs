// Stand-in for Unity's physics simulation, in its smallest form: each fixed step moves the rigidbodies
// (the forces given, gravity, drag, velocity, angular velocity; no collision response), and each frame the trigger
// colliders send OnTriggerEnter/OnTriggerStay/OnTriggerExit when their bounds start, go on or stop
// overlapping another collider (as in Unity, one of the two must move with a rigidbody).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsStep
    {
        private static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>One fixed step of every awake, non-kinematic rigidbody on an active object.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Component c in Engine.liveComponents.ToArray())
            {
                Rigidbody body = c as Rigidbody;
                if (body == null || body.isKinematic || body.IsSleeping() || !body.gameObject.activeInHierarchy) continue;
                body.ApplyForces();
                Vector3 v = body.velocity;
                if (body.useGravity) v += Physics.gravity * dt;
                v *= 1f / (1f + body.drag * dt);
                body.velocity = v;
                body.transform.position += body.velocity * dt;
                Vector3 w = body.angularVelocity;
                if (w != Vector3.zero) body.transform.rotation = Quaternion.Euler(w * (dt * Mathf.Rad2Deg)) * body.transform.rotation;
            }
        }

        /// <summary>Compares the overlaps of this frame with the last frame's and sends the trigger messages.</summary>
        internal static void CheckTriggers()
        {
            List<Collider> still = new List<Collider>(), moving = new List<Collider>();
            foreach (Component c in Engine.liveComponents)
            {
                Collider col = c as Collider;
                if (col == null || col.destroyed || !col.enabled || !col.gameObject.activeInHierarchy) continue;
                (col.attachedRigidbody != null ? moving : still).Add(col);
            }
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            // each pair once: a moving collider pairs with a still one, or with a later moving one
            for (int i = 0; i < moving.Count; i++)
            {
                foreach (Collider b in still) Pair(moving[i], b, now);
                for (int j = i + 1; j < moving.Count; j++) Pair(moving[i], moving[j], now);
            }
            foreach (KeyValuePair<Collider, Collider> pair in now)
                Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (KeyValuePair<Collider, Collider> pair in touching)
                if (!now.Contains(pair) && pair.Key != null && pair.Value != null) Send(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Pair(Collider a, Collider b, HashSet<KeyValuePair<Collider, Collider>> now)
        {
            if ((a.isTrigger || b.isTrigger) && a.attachedRigidbody != b.attachedRigidbody && a.bounds.Intersects(b.bounds))
                now.Add(new KeyValuePair<Collider, Collider>(a, b));
        }

        // To each collider's object (and its rigidbody's object), with the other collider.
        private static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            SendTo(pair.Key, pair.Value, message);
            SendTo(pair.Value, pair.Key, message);
        }

        private static void SendTo(Collider self, Collider other, string message)
        {
            if (self == null || other == null) return;
            self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Clear() { touching.Clear(); }
    }
}
