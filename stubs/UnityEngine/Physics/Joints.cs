// Stand-in for Unity's Joint, HingeJoint, SpringJoint, JointDrive and ConstantForce: they hold their
// settings; no constraint or force is simulated.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
    }

    public class HingeJoint : Joint
    {
    }

    public class SpringJoint : Joint
    {
        public float spring = 10f;
        public float damper = 0.2f;
        public float minDistance;
        public float maxDistance;
    }

    public enum JointDriveMode { None = 0, Position = 1, Velocity = 2, PositionAndVelocity = 3 }

    public struct JointDrive
    {
        public JointDriveMode mode;
        public float positionSpring;
        public float positionDamper;
        public float maximumForce;
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }
}
