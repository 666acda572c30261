/*
 * Records the position, rotation and scale passed to Initialize as the obstacle's starting pose.
 * Subclasses place or move themselves relative to that pose, as MovingFloatable does with
 * StartPosition.
 */
using UnityEngine;

namespace CYVATRA.Tricks
{
    public class AbstractPhysicsObstacle : CachedMonoBehaviour
    {
        /// <summary>
        /// The start position.
        /// </summary>
        private Vector3 startPosition;
        public virtual Vector3 StartPosition
        {
            get { return startPosition; }
            protected set { startPosition = value; }
        }

        /// <summary>
        /// The start scale.
        /// </summary>
        private Vector3 startScale;
        public virtual Vector3 StartScale
        {
            get { return startScale; }
            protected set { startScale = value; }
        }

        /// <summary>
        /// The start rotation.
        /// </summary>
        private Quaternion startRotation;
        public virtual Quaternion StartRotation
        {
            get { return startRotation; }
            protected set { startRotation = value; }
        }

        /// <summary>
        /// Only stores the values and leaves the transform alone. Overrides that call this base
        /// first can then read the three properties.
        /// </summary>
        public virtual void Initialize(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            StartPosition = position;
            StartRotation = rotation;
            StartScale = scale;
        }
    }
}
