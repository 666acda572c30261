/*
 * While the dolphin is inside this trigger, its input is disabled and its X velocity is cleared;
 * leaving restores input and resets the sibling trigger count.
 */
using CYVATRA.Game.Dolphin;
using elbeRo.Attributes;
using elbeRo.General;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	public sealed class IceSlide : CachedMonoBehaviour
	{
		private IceSlideTriggers triggers;

		private LineRenderer lineLeft;

		private LineRenderer lineRight;

		private void Start()
		{
			// Expects a sibling named Triggers under the same parent that carries
			// IceSlideTriggers.
			this.triggers = base.transform.parent.Find("Triggers").GetComponent<IceSlideTriggers>();
		}

		private void OnTriggerEnter()
		{
			Dolphin.Instance.Controls.InputEnabled = false;
			Vector3 velocity = Dolphin.Instance.CachedRigidbody.velocity;
			Dolphin.Instance.CachedRigidbody.velocity = new Vector3(0f, velocity.y, velocity.z);
		}

		private void OnTriggerExit()
		{
			Dolphin.Instance.Controls.InputEnabled = true;
			this.triggers.triggerCount = 0;
		}
	}
}
