// Stand-in for Unity's Rigidbody: holds its settings and velocities; as in Unity, the forces given during
// a step change the velocities at the physics step (one step's worth), which then moves the body (PhysicsStep). Torque treats the
// inertia as the mass on every axis.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        private Vector3 linear, angular, addedLinear, addedAngular;
        private bool sleeping;

        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public Vector3 velocity
        {
            get { return linear; }
            set { linear = Freeze(value, RigidbodyConstraints.FreezePositionX); sleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get { return angular; }
            set { angular = Freeze(value, RigidbodyConstraints.FreezeRotationX); sleeping = false; }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

        public void Sleep() { linear = angular = Vector3.zero; sleeping = true; }
        public bool IsSleeping() { return sleeping; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) { addedLinear += Change(force, mode); sleeping = false; }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) { addedAngular += Change(torque, mode); sleeping = false; }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        /// <summary>A push away from the explosion, fading to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float fade = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = distance > 0f ? away / distance : Vector3.up;
            AddForce((direction + Vector3.up * upwardsModifier).normalized * (explosionForce * fade), mode);
        }

        /// <summary>The physics step: the velocity changes of the forces given since the last step.</summary>
        internal void ApplyForces()
        {
            if (addedLinear != Vector3.zero) velocity = linear + addedLinear;
            if (addedAngular != Vector3.zero) angularVelocity = angular + addedAngular;
            addedLinear = addedAngular = Vector3.zero;
        }

        // The velocity change one physics step of this force gives.
        private Vector3 Change(Vector3 force, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return force * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                case ForceMode.Impulse: return force / m;
                default: return force;
            }
        }

        // Zeroes the axes the constraints freeze (firstAxis: the X flag of positions or rotations).
        private Vector3 Freeze(Vector3 v, RigidbodyConstraints firstAxis)
        {
            int c = (int)constraints, x = (int)firstAxis;
            return new Vector3((c & x) != 0 ? 0f : v.x, (c & (x << 1)) != 0 ? 0f : v.y, (c & (x << 2)) != 0 ? 0f : v.z);
        }
    }
}
