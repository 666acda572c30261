using System;
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show
{
	/// <summary>
	/// Raises OnTriggerPassed when a collider on the layer mask goes through this trigger along
	/// the separation normal (entering on its back side, leaving on its front side).
	/// </summary>
	public class TriggerPassDelegate : CachedMonoBehaviour
	{
		public Vector3 separationNormal = Vector3.up;

		public LayerMask layerMask = -1;

		public event Action<Collider, Collider> OnTriggerPassed;

		private Collider cachedCollider;

		private float enterSide;

		protected override void Awake()
		{
			base.Awake();
			cachedCollider = GetComponent<Collider>();
		}

		private void OnTriggerEnter(Collider other)
		{
			if (Matches(other))
			{
				enterSide = Side(other);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (Matches(other) && enterSide < 0f && Side(other) >= 0f && OnTriggerPassed != null)
			{
				OnTriggerPassed(cachedCollider, other);
			}
		}

		private bool Matches(Collider other)
		{
			return ((1 << other.gameObject.layer) & layerMask.value) != 0;
		}

		private float Side(Collider other)
		{
			return Vector3.Dot(other.transform.position - cachedTransform.position, cachedTransform.TransformDirection(separationNormal));
		}
	}
}
