/*
 * Stores an obstacle's start position, rotation and scale, which are set together through
 * Initialize. Only the position is serialized, so rotation and scale hold their defaults until
 * Initialize runs. The properties are virtual with protected setters, and Initialize writes
 * through them, so an override of a property also sees the initial values. Subclasses override
 * Initialize to build their motion from these values.
 */
using elbeRo.Extensions;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	public class AbstractPhysicsObstacle : elbeRo.General.CachedMonoBehaviour
    {
        [SerializeField]
        private Vector3 startPosition;
        private Vector3 startScale;
        private Quaternion startRotation;

        public virtual Vector3 StartPosition {
            get {
                return startPosition;
            }

            protected set {
                startPosition = value;
            }
        }

        public virtual Vector3 StartScale {
            get {
                return startScale;
            }

            protected set {
                startScale = value;
            }
        }

        public virtual Quaternion StartRotation {
            get {
                return startRotation;
            }

            protected set {
                startRotation = value;
            }
        }

        public virtual void Initialize (Vector3 position, Quaternion rotation, Vector3 scale)
        {
            StartPosition = position;
            StartRotation = rotation;
            StartScale = scale;
        }
    }
}
