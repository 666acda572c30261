/*
 * Swings an obstacle left and right along x, by a fixed distance either side of its start
 * position. Each target is clamped inside the arena borders, narrowed by the trick's own extent.
 * Motion waits until the child scale effect has finished, or starts at once if there is none. Each
 * leg is one tween whose completion restarts the coroutine with the direction flipped. Tweens on
 * the transform are killed when the objective completes or the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using CYVATRA.World;
using UnityEngine.Serialization;

namespace CYVATRA.Show.Tricks
{
    [AddComponentMenu("CYVATRA/Show/HorizontalRingMovement")]
    public sealed class HorizontalRingMovement : AbstractPhysicsObstacle
    {
        [SerializeField]
        private float speed = 2.5f;

        [SerializeField]
        private float distance = 5.0f;

        [SerializeField, Tooltip("The X values for the boundaries relative to the trick's pivot.")]
        private elbeRo.General.MinMaxFloat trickBoundaries;

        private int direction = 1;

        /// <summary>
        /// These are the default borders, kept when the current world is not a LevelWorld.
        /// </summary>
        private elbeRo.General.MinMaxFloat borders = new elbeRo.General.MinMaxFloat(-24f, 24f);

        private bool tweenCompleted;

        protected override void Awake()
        {
            base.Awake();

            var objective = GetComponent<Objective>();
            if (objective)
            {
                objective.onObjectiveCompleted += HandleObjectiveCompleted;
            }

            ObstacleEffectTweenScale effect = GetComponentInChildren<ObstacleEffectTweenScale>();
            if (effect)
            {
                // StartMove polls this flag once per frame before it starts the first leg.
                effect.OnTweenComplete += () =>
                {
                    tweenCompleted = true;
                };
            }
            else
            {
                tweenCompleted = true;
            }
        }

        public override void Initialize(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            base.Initialize(position, rotation, scale);

            LevelWorld world = WorldManager.CurrentWorld as LevelWorld;
            if (world)
            {
                borders = world.ArenaBorders;
            }
            
            // Pulls both edges inward by the trick's own extent, e.g. borders -24..24 with trick
            // bounds -2..3 give -22..21 when min is negative.
            borders.min -= trickBoundaries.min;
            borders.max -= trickBoundaries.max;

            if (Application.isPlaying)
            {
                // Motion only starts in play mode.
                elbeRo.General.Coroutine.Create(StartMove());
            }
        }

        void OnDestroy()
        {
            Go.killAllTweensWithTarget(cachedTransform);
        }

        IEnumerator StartMove()
        {
            while (!tweenCompleted)
            {
                yield return null;
            }
            // This clears any tween still targeting this transform, so two position tweens never
            // run on it at once.
            Go.killAllTweensWithTarget(cachedTransform);

            // Targets are measured from StartPosition, so the object swings between fixed ends
            // instead of drifting, e.g. start x 0 and distance 5 give 5, then -5, then 5 again.
            Vector3 targetPosition = StartPosition + (Vector3.right * direction * distance);
            targetPosition.x = borders.Clamp(targetPosition.x);
            // the remaining time until the destination is reached is calculated using the speed
            float time = Vector3.Distance(cachedTransform.position, targetPosition)/speed;
            // The QuadInOut ease slows the object at both ends, and LateUpdate runs the tween
            // after the frame's other updates.
            Go.to(cachedTransform, time, new GoTweenConfig()
                .position(targetPosition)
                .setEaseType(GoEaseType.QuadInOut)
                .setUpdateType(GoUpdateType.LateUpdate)
                .onComplete(t => {
                    elbeRo.General.Coroutine.Create(StartMove());
                }));
            // The direction flips right after the tween is scheduled, so the coroutine run started
            // by onComplete heads the other way.
            direction = -direction; 
        }

        void HandleObjectiveCompleted(Objective o)
        {
            Go.killAllTweensWithTarget(cachedTransform);
        }
    }
}
