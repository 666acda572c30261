/*
 * When a collider tagged with one of targetTags (Player by default) hits this object, it parents
 * itself to the Attach_Head child of the Dolphin singleton and snaps to that child's origin. It
 * then makes its collider a trigger and destroys its rigidbody so physics no longer moves it, and
 * raises OnAttached.
 */
using System;
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Extensions;
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    public sealed class AttachOnBallHit : elbeRo.General.CachedMonoBehaviour
    {
        [Tag]
        [SerializeField]
        private List<string> targetTags = new List<string>() {"Player"};

		public event Action OnAttached;

		private void OnCollisionEnter (Collision col)
		{
			if (targetTags.Contains (col.collider.tag)) {
				Transform head = MonoBehaviourSingleton<Dolphin>.Instance.cachedTransform.FindDeepChild("Attach_Head");
				if (head==null) {
					// Execution continues after the error, so with no head the object is
					// unparented and its local position of zero puts it at the world origin.
					Debug.LogError("Head is null");
				}
				cachedTransform.parent = head;
				cachedTransform.localPosition = Vector3.zero;

				Collider myCollider = GetComponent<Collider>();
				if (myCollider) {
					// As a trigger the collider no longer produces OnCollisionEnter, so the attach
					// code does not run again.
					myCollider.isTrigger = true;
				}

				Rigidbody myRigidbody = GetComponent<Rigidbody>();
				if (myRigidbody) {
					Destroy(myRigidbody);
				}

				if (OnAttached != null) {
					OnAttached();
				}
			}
		}
    }
}
