/*
 * Trigger zone that resets each activated PhysicsBall entering it. Awake subscribes to the
 * TriggerDelegate required on the same object, and balls that are not activated pass through
 * unchanged.
 */
using Prime31;
using elbeRo.Physics;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    [AddComponentMenu("CYVATRA/Show/Objective/BallisticBallDeadzone")]
    [RequireComponent(typeof(TriggerDelegate))]
    public sealed class BallisticBallDeadzone : elbeRo.General.CachedMonoBehaviour
	{
        protected override void Awake()
        {
            base.Awake();

            TriggerDelegate del = GetComponent<TriggerDelegate>();
            del.TriggerEnter += HandleTriggerTriggerEnter;
        }

        private void HandleTriggerTriggerEnter (Collider trigger, Collider other)
        {
            PhysicsBall ball = other.GetComponent<PhysicsBall>();

            if (ball && ball.IsActivated) {
                ball.DoReset();
            }
        }
    }
}
