using System;
using UnityEngine;
using elbeRo.General;

namespace elbeRo.Physics
{
	/// <summary>
	/// Passes this object's trigger messages on as events (this collider, the other collider), for
	/// other colliders on the target layers; trigger colliders are skipped while ignoreTrigger is
	/// set.
	/// </summary>
	public class TriggerDelegate : CachedMonoBehaviour
	{
		public LayerMask targetLayerMask = -1;

		public bool ignoreTrigger = true;

		public event Action<Collider, Collider> TriggerEnter;
		public event Action<Collider, Collider> TriggerStay;
		public event Action<Collider, Collider> TriggerExit;

		private Collider cachedCollider;

		private void OnTriggerEnter(Collider other)
		{
			Forward(TriggerEnter, other);
		}

		private void OnTriggerStay(Collider other)
		{
			Forward(TriggerStay, other);
		}

		private void OnTriggerExit(Collider other)
		{
			Forward(TriggerExit, other);
		}

		private void Forward(Action<Collider, Collider> handler, Collider other)
		{
			if(handler == null || (ignoreTrigger && other.isTrigger) || ((1 << other.gameObject.layer) & targetLayerMask.value) == 0)
			{
				return;
			}
			if(!cachedCollider)
			{
				cachedCollider = GetComponent<Collider>();
			}
			handler(cachedCollider, other);
		}
	}
}
