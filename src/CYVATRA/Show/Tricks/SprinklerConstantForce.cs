using UnityEngine;
using System.Collections.Generic;
using elbeRo.General;
using elbeRo.Attributes;
using elbeRo.Physics;
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Show.Tricks
{
    /// <summary>
    /// this script adds a force to a riggidbody which is on the trigger field
    /// the force will be removed after the collider has left the trigger field
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/SprinklerConstantForce")]
    public sealed class SprinklerConstantForce : CachedMonoBehaviour
    {
        [SerializeField]
        private float force;

        [SerializeField]
        private Collider targetTrigger;

		[SerializeField]
		private Collider slowdownTrigger;

        [SerializeField]
        private LayerMask triggerlayer;

        [SerializeField, Tag]
        private List<string> floatingTags;
        
        protected override void Awake()
        {
            base.Awake();

            // Falls back to a collider on this object when none is assigned.
            if (!targetTrigger)
            {
                targetTrigger = GetComponent<Collider>();
            }

			if (targetTrigger)
			{
				// use trigger delegate to notify script when collider has entered trigger field
				var triggerDelegate = targetTrigger.gameObject.AddComponent<TriggerDelegate>();
				// The listener is added at runtime and hidden from editing, so it cannot be
				// configured in the inspector.
				triggerDelegate.ignoreTrigger = false; // in case collider is not trigger
				triggerDelegate.targetLayerMask = triggerlayer;
				triggerDelegate.hideFlags = HideFlags.NotEditable;
				// TriggerStay fires every physics step, so force is a per-step push, not a one-off
				// impulse.
				triggerDelegate.TriggerStay += HandleTriggerStay;
			}
			else
			{
				Debug.LogWarning("No Trigger found!"); //ncrunch: no coverage
			}

			if (slowdownTrigger)
			{
				var brakeTriggerDelegate = slowdownTrigger.gameObject.AddComponent<TriggerDelegate>();
				brakeTriggerDelegate.ignoreTrigger = false;
				brakeTriggerDelegate.targetLayerMask = triggerlayer;
				brakeTriggerDelegate.hideFlags = HideFlags.NotEditable;
				brakeTriggerDelegate.TriggerStay += HandleBrakeTriggerEvent;
			}
        }

        /// <summary>
        /// if there is a collider on the the trigger field add a force to it
        /// </summary>
        /// <param name="thisCollider">
        /// Needed as parameter to subscribe on delegate event (trigger provides this command but won't be needed)
        /// </param>
        /// <param name="other"></param>
        /// ncrunch: no coverage start
        private void HandleTriggerStay(Collider thisCollider, Collider other)
        {
			// ignore flying/airborne dolphins passing through the field
			var ball = other.GetComponent<BallisticBall>();
			// Airborne balls are skipped so the field only pushes bodies resting in it.
			if (ball != null && ball.IsFlying)
			{
				return; //ignore ball
			}

            // An empty tag list means every collider on the layer mask is pushed.
            if (floatingTags.Count == 0 || floatingTags.Contains(other.tag))
            {
                if (other.attachedRigidbody)
                {
                    other.attachedRigidbody.AddForce(cachedTransform.up * force);
                }
            }
        }
        
        /// <summary>
        /// Brakes only upward motion at half the lift force, e.g. force 10 gives a downward push of
        /// 5 per step.
        /// </summary>
        private void HandleBrakeTriggerEvent(Collider thisCollider, Collider other)
        {
			// ignore flying/airborne dolphins passing through the field
			var ball = other.GetComponent<BallisticBall>();
			if (ball != null && ball.IsFlying)
			{
				return; //ignore ball
			}
			
            if (floatingTags.Count == 0 || floatingTags.Contains(other.tag))
            {
                if (other.attachedRigidbody)
                {
                    // Falling or still bodies are left alone.
                    if (other.attachedRigidbody.velocity.y > 0) 
					{
						other.attachedRigidbody.AddForce(-(cachedTransform.up * force/2));
					}					
                }
            }
        }
    }
	// ncrunch: no coverage end
}
