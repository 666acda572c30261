/*
 * Switches the ramp collider between a gripping and a slippery physics material: OnTouchTrigger
 * and OnTouchTriggerBegin apply friction, while OnTouchTriggerFailed and OnTouchTriggerFinished
 * apply slipery.
 */
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.Show
{
	[AddComponentMenu("CYVATRA/Show/Ramp")]
	public sealed class Ramp : CachedMonoBehaviour
	{
		public PhysicMaterial friction;

		public PhysicMaterial slipery;

		private void OnTouchTrigger()
		{
			GetComponent<Collider>().sharedMaterial = friction;
		}

		private void OnTouchTriggerFailed()
		{
			GetComponent<Collider>().sharedMaterial = slipery;
		}

		private void OnTouchTriggerFinished()
		{
			GetComponent<Collider>().sharedMaterial = slipery;
		}

		private void OnTouchTriggerBegin()
		{
			GetComponent<Collider>().sharedMaterial = friction;
		}
	}
}
