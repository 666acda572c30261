using UnityEngine;
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Show
{
  public sealed class DolphinRepellor : elbeRo.General.CachedMonoBehaviour
  {
      public float force = 1000f;
	  public Vector3 direction = Vector3.zero;

		/// <summary>
		/// A nonzero direction pushes that way, scaled by force. Otherwise the push is sideways,
		/// out of the zone on the side the dolphin is on.
		/// </summary>
		void OnTriggerStay(Collider other)
		{
			Dolphin d = other.GetComponent<Dolphin>();
			if (d)
			{
				Vector3 dir = direction.sqrMagnitude > 0f ? direction * force : ((cachedTransform.position - d.cachedTransform.position).x > 0f ? Vector3.left : Vector3.right) * force;
				d.GetComponent<Rigidbody>().AddForce(dir, ForceMode.Acceleration);
			}
		}
	}
}
