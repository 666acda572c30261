// Stand-in for Unity's Collider, BoxCollider, SphereCollider, CapsuleCollider and PhysicMaterial:
// they hold their shape and settings; triggers overlap by their bounds (PhysicsStep), nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        /// <summary>The rigidbody this collider moves with (on its object or a parent).</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>World-space box around the shape, from the transform and the shape's local extents.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = LocalSize;
                size = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z));
                return new Bounds(transform.TransformPoint(LocalCenter), size);
            }
        }

        protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        protected virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalCenter { get { return center; } }
        protected override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        protected override Vector3 LocalCenter { get { return center; } }
        protected override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>0, 1, 2: the capsule's axis is X, Y or Z.</summary>
        public int direction = 1;
        protected override Vector3 LocalCenter { get { return center; } }
        protected override Vector3 LocalSize
        {
            get
            {
                float d = radius * 2f, h = Mathf.Max(height, d);
                return direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
            }
        }
    }

    public class PhysicMaterial : Object
    {
    }
}
