/*
 * Pushes any rigidbody that enters targetTrigger along this object's up axis and plays hitSound; a
 * hidden TriggerDelegate added in Awake forwards the trigger events, filtered by triggerlayer.
 */
using UnityEngine;

using elbeRo;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Physics;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// Applies an upward force to bodies entering the trigger
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/Trampoline")]
	public sealed class Trampoline : CachedMonoBehaviour
	{
		[SerializeField]
		private AudioObject hitSound;
		
		[SerializeField]
		private Collider targetTrigger;

		[SerializeField]
		private LayerMask triggerlayer;

		[SerializeField]
		private float force = 10000;

        protected override void Awake()
		{
			base.Awake();

            if (targetTrigger)
            {
                var d = targetTrigger.gameObject.AddComponent<TriggerDelegate>();
                d.ignoreTrigger = false;
                d.targetLayerMask = triggerlayer;
                d.hideFlags = HideFlags.HideInInspector;
                d.TriggerEnter += HandleTriggerEnter;
            }
        }

		private void HandleTriggerEnter (Collider thisCollider, Collider other)
		{
			if(other.attachedRigidbody)
			{
				AudioManager.Play(hitSound);
				// Called once per entry, so with the default Force mode the push acts for a single
				// physics step; a force of 10000 gives an impulse of 200 at a 0.02 s step.
				other.attachedRigidbody.AddForce(cachedTransform.up * force);
			}
		}
    }
}
