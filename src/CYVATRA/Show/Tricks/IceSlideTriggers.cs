/*
 * Counts each trigger entry by any collider; IceSlide sets the count back to zero on exit.
 */
using System;
using elbeRo.Singleton;
using elbeRo.Attributes;
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	public sealed class IceSlideTriggers : CachedMonoBehaviour
	{
		[NonSerialized]
		public int triggerCount;

		[SerializeField]
		private int triggerCountForSuccess = 2;

		private void OnTriggerEnter(Collider other)
		{
			triggerCount++;
		}
	}
}
