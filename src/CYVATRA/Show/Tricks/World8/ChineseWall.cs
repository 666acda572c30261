/*
 * Turns off the dolphin's Controls when a listed collider is hit by something in targetLayerMask,
 * and turns them back on when that contact ends. Enters and exits are not counted, so whichever
 * event came last decides the state.
 */
using elbeRo.General;
using elbeRo.Physics;
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using UnityEngine;
using System.Collections.Generic;

namespace CYVATRA.Show.Tricks.World8
{
	public sealed class ChineseWall: CachedMonoBehaviour
	{
		[SerializeField] private LayerMask targetLayerMask;
		[SerializeField] private List<Collider> colliders;

        protected override void Awake()
        {
            base.Awake();

			// Each listed collider gets a hidden CollisionDelegate, so the list must be assigned
			// and hold no nulls.
			for(int i=0; i<colliders.Count; i++)
			{
				CollisionDelegate collisionDelegate = colliders[i].gameObject.AddComponent<CollisionDelegate>();
				collisionDelegate.targetLayerMask = targetLayerMask;
				collisionDelegate.hideFlags = HideFlags.HideInInspector;
				collisionDelegate.CollisionEnter += HandleCollisionEnter;
				collisionDelegate.CollisionExit += HandleCollisionExit;
			}
        }

		private void HandleCollisionEnter(Collision collision)
		{
			// Both checks allow the wall to work when no dolphin or controls exist.
			if(Dolphin.Instance && Dolphin.Instance.Controls)
				Dolphin.Instance.Controls.enabled = false;
		}

		private void HandleCollisionExit(Collision collision)
		{
			if(Dolphin.Instance && Dolphin.Instance.Controls)
				Dolphin.Instance.Controls.enabled = true;
		}
	}
}
