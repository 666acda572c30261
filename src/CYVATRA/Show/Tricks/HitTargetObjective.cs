/*
 * Completes a splash objective. While the sibling Objective is active, an object with the target
 * tag entering this trigger while falling faster than MinHitVelocity starts the child
 * SplashJumpCameraTarget's follow at the nearest point on this collider. The splash is left or
 * right per IsLeft; the objective is then completed for the dolphin and the matching WetAudience
 * effect plays. When the objective reports it has finished, the handler unsubscribes and cancels
 * the camera target.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.Attributes;
    using CYVATRA.Game.Dolphin;
    using UnityEngine;

    [AddComponentMenu("CYVATRA/Show/Objective/HitTargetObjective")]
    public sealed class HitTargetObjective : elbeRo.General.CachedMonoBehaviour
    {
        [SerializeField, Tag] string targetTag = "Player";
        private Objective objective;
        [SerializeField] bool IsLeft;
        [SerializeField] float MinHitVelocity = 10f;

        protected void Start()
        {
            this.objective = GetComponent<Objective>();
            if (objective)
            {
                objective.onObjectiveFinished += HandleObjectiveFinished;
            }
        }

        void OnDisable()
        {
            if (objective)
            {
                objective.onObjectiveFinished -= HandleObjectiveFinished;
            }
        }

        protected void OnTriggerEnter(Collider other)
        {
            if (objective && objective.IsActive && other.CompareTag(targetTag))
            {
                // Keeps only vertical velocity; the entering collider needs an attached rigidbody.
                // Example: MinHitVelocity 10 and y = -12 give 144 > 100, a hit; y = -8 or any
                // upward motion is not.
                Vector3 relativeVelocity = Vector3.Scale(other.attachedRigidbody.velocity, Vector3.up);
                if (relativeVelocity.y < 0 && relativeVelocity.sqrMagnitude > MinHitVelocity * MinHitVelocity)
                {
                    SplashJumpCameraTarget trigger = GetComponentInChildren<SplashJumpCameraTarget>();
                    Vector3 closestPoint = GetComponent<Collider>().ClosestPointOnBounds(other.transform.position);
                    if (IsLeft)
                    {
                        trigger.TriggerFollow(TrickType.SplashLeft, closestPoint);
                    }
                    else
                    {
                        trigger.TriggerFollow(TrickType.SplashRight, closestPoint);
                    }
                    objective.SetCompleted(Dolphin.Instance);
                    WetAudience.Instance.PlayWetEffect((TrickType)(IsLeft ? TrickType.SplashLeft : TrickType.SplashRight));
                }
            }
        }

        void HandleObjectiveFinished(Objective o)
        {
            // Ignores finish events from other objectives.
            if (o == objective)
            {
                objective.onObjectiveFinished -= HandleObjectiveFinished;

                SplashJumpCameraTarget trigger = GetComponentInChildren<SplashJumpCameraTarget>();
                if (trigger)
                {
                    trigger.Cancel();
                }
            }
        }
    }
}
