/*
 * Prepares a scene for trying tricks on their own: it activates every Objective, initializes every
 * AbstractPhysicsObstacle at its current transform, and points followCam at dolphin.
 */
using UnityEngine;
using elbeRo;
using elbeRo.Audio;
using elbeRo.Input;
using elbeRo.General;
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Show.Tricks
{
	public sealed class TrickEditor : CachedMonoBehaviour
	{
		[SerializeField]
		private FollowPanCYVATRA followCam;

		[SerializeField]
		private Transform dolphin;
		
		private void Start()
		{
			Objective[] objectives = FindObjectsOfType<Objective>();
			foreach(Objective obj in objectives)
			{
				obj.Activate();
			}
			
			AbstractPhysicsObstacle[] objs = FindObjectsOfType<AbstractPhysicsObstacle>();
			foreach(var o in objs)
			{
				o.Initialize(o.cachedTransform.position, o.cachedTransform.rotation, o.cachedTransform.localScale);
			}

			followCam.SetTarget(dolphin);
		}
	}
}
