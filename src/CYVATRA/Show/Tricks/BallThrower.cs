/*
 * Swings a ball back and forth along an arc between two sprinklers without end, and knocks it
 * loose when something hits it. Awake adds delegate components to the ball collider and both
 * sprinkler triggers and subscribes to their events. Initialize stores the start values and builds
 * the looping tween, but only in play mode. Something on the sprinkler layer mask entering a
 * sprinkler trigger makes that sprinkler's first child squash to zero height, stretch to
 * sprinklerMaxScale and return. A hit on the ball collider removes the tween and hands the ball to
 * physics with a push.
 */
using elbeRo.Physics;
using UnityEngine;

namespace CYVATRA.Show.Tricks {
    [AddComponentMenu("CYVATRA/Show/Objective/BallThrower")]
    public class BallThrower : AbstractPhysicsObstacle {
        [SerializeField]
        protected GameObject ball;

        [SerializeField]
        protected Transform sprinklerLeft;
        
        [SerializeField]
        protected Transform sprinklerRight;

        [SerializeField]
        protected GoEaseType sprinklerEaseType;

        [SerializeField]
        protected Collider sprinklerLeftTrigger;

        [SerializeField]
        protected Collider sprinklerRightTrigger;

        [SerializeField]
        protected LayerMask sprinklerLayerMask;

        [SerializeField]
        protected GoEaseType ballEaseType;

        [SerializeField]
        protected Collider ballCollider;

        [SerializeField]
        protected LayerMask ballColliderLayer;

        [SerializeField]
        protected bool startLeft = true;

        [SerializeField]
        protected float ballTweenTime = 2f;

        [SerializeField]
        protected float sprinklerTweenTime = 0.5f;

        [SerializeField]
        protected float sprinklerMaxScale = 4f;

        [SerializeField]
        protected float height = 25f;

        [SerializeField]
        protected float startPositionOffset = 1.5f;

        [SerializeField]
        protected float rotationsPerBounce = 3f;

        [SerializeField]
        protected float ballKnockbackForce = 1500f;
        
        /// <summary>
        /// Null until CreateBallTween runs; only HandleBallCollision removes the tween.
        /// </summary>
        protected AbstractGoTween tween;

        /// <summary>
        /// The sprinkler's local position is added to StartPosition without the start rotation or
        /// scale.
        /// </summary>
        private Vector3 LeftPosition {
            get {
                return StartPosition + sprinklerLeft.localPosition;
            }
        }

        private Vector3 RightPosition {
            get {
                return StartPosition + sprinklerRight.localPosition;
            }
        }
        
        protected override void Awake()
        {
            base.Awake();

            if (ballCollider) {
                CollisionDelegate del = ballCollider.gameObject.AddComponent<CollisionDelegate>();
                del.targetLayerMask = ballColliderLayer;
                // NotEditable prevents the added component from being edited in the Inspector.
                del.hideFlags = HideFlags.NotEditable;
                del.CollisionEnter += HandleBallCollision;
            }

            if (sprinklerLeftTrigger) {
                TriggerDelegate del = sprinklerLeftTrigger.gameObject.AddComponent<TriggerDelegate>();
                del.ignoreTrigger = false;
                del.targetLayerMask = sprinklerLayerMask;
                del.hideFlags = HideFlags.NotEditable;
                del.TriggerEnter += HandleSprinklerTrigger;
            }

            if (sprinklerRightTrigger) {
                TriggerDelegate del = sprinklerRightTrigger.gameObject.AddComponent<TriggerDelegate>();
                del.ignoreTrigger = false;
                del.targetLayerMask = sprinklerLayerMask;
                del.hideFlags = HideFlags.NotEditable;
                del.TriggerEnter += HandleSprinklerTrigger;
            }
        }

        public override void Initialize (Vector3 position, Quaternion rotation, Vector3 scale)
        {
            base.Initialize (position, rotation, scale);

            if (Application.isPlaying) {
                CreateBallTween();
            }
        }

        protected void CreateBallTween ()
        {
            // Each end point is raised by startPositionOffset along that sprinkler's own up axis.
            var leftPosition = LeftPosition + sprinklerLeft.up * startPositionOffset;
            var rightPosition = RightPosition + sprinklerRight.up * startPositionOffset;
            
            var middlePosition = leftPosition;
            // The peak starts at the left point, shifts by half the end-point distance along world
            // x, and rises by height. With left (0,0,0), right (10,0,0) and height 25, the peak is
            // (5,25,0).
            middlePosition.x += Vector3.Distance(leftPosition, rightPosition) / 2f;
            middlePosition.y += height;

            Vector3[] path;
            if (startLeft) {
                path = new Vector3[]{leftPosition, middlePosition, rightPosition};
            } else {
                path = new Vector3[]{rightPosition, middlePosition, leftPosition};
            }

            GoSpline spline = new GoSpline(path);
            
            // With rotationsPerBounce 3 the ball turns -1080 degrees per leg when starting left
            // and +1080 when starting right, each applied relative to its current rotation.
            float rotationZ = startLeft ? -1f * rotationsPerBounce * 360f : rotationsPerBounce * 360f;
            // -1 iterations with PingPong make the ball travel out and back forever, each leg
            // taking ballTweenTime seconds.
            tween = Go.to(ball.transform, ballTweenTime, new GoTweenConfig()
                                        .positionPath(spline)
                                        .setEaseType(ballEaseType)
                                        .setIterations(-1, GoLoopType.PingPong)
                                        .rotation(new Vector3(0f, 0f, rotationZ), true));
        }

        protected virtual void HandleBallCollision (Collision collision)
        {
            // The tween field is not cleared, so each later collision removes the tween again and
            // applies another push.
            if (tween != null) {
                Go.removeTween(tween);
            
                Rigidbody rb = ball.GetComponent<Rigidbody>();
                rb.isKinematic = false;
                rb.useGravity = true;
                
                // The push points along the collision's relative velocity and scales with mass. A
                // mass of 2 with the default force of 1500 gives a push of magnitude 3000.
                rb.AddForce(collision.relativeVelocity.normalized * ball.GetComponent<Rigidbody>().mass * ballKnockbackForce);
            }
        }

        private void HandleSprinklerTrigger (Collider thisCollider, Collider otherCollider)
        {
            // The trigger's transform must have at least one child, because the animation runs on
            // child 0.
            var thisTrans = thisCollider.transform.GetChild(0).transform;

            var scale = thisTrans.transform.localScale;
            scale.y = 0f;
            thisTrans.transform.localScale = scale;

            GoTweenConfig config = new GoTweenConfig();
            config.setEaseType(sprinklerEaseType);
            config.scale(new Vector3(1f, sprinklerMaxScale, 1f), false);
            // The tween targets an absolute scale of (1, sprinklerMaxScale, 1). Two PingPong
            // iterations grow the child and shrink it back to zero height, taking 2 ×
            // sprinklerTweenTime in total.
            config.setIterations(2, GoLoopType.PingPong);
            
            Go.to(thisTrans, sprinklerTweenTime, config);
        }
    }
}
