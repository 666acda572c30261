/*
 * Pushes the dolphin along a slide while any of its colliders with a listed tag stays in this
 * trigger, taking the horizontal push direction from the parent's yaw.
 */
using elbeRo.Attributes;
using elbeRo.General;
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Show
{
	public sealed class SlideAcceleration : CachedMonoBehaviour
	{
		private float dirX;

		[SerializeField]
		private Vector2 force = Vector2.zero;

		[SerializeField, Tag]
		private List<string> targetTags = new List<string>
		{
			"Player",
			"Floating"
		};

		private void Start()
		{
			// Degrees to radians, then negated cosine: yaw 0 gives -1, yaw 180 gives +1, yaw 90
			// about 0.
			dirX = -Mathf.Cos(cachedTransform.parent.transform.rotation.eulerAngles.y * 0.017453292f);
		}

		private void OnTriggerStay(Collider col)
		{
			if (col != null && targetTags.Contains(col.tag) && col.gameObject.transform.IsChildOf(MonoBehaviourSingleton<Dolphin>.Instance.transform))
			{
				MonoBehaviourSingleton<Dolphin>.Instance.GetComponent<Rigidbody>().AddForce(new Vector3(dirX * force.x, force.y, 0f));
			}
		}
	}
}
