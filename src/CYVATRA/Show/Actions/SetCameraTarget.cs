/*
 * Points the main follow camera at the dolphin or at a parameter object, either smoothly over
 * smoothTime seconds or instantly; nothing happens when there is no main camera.
 */
using elbeRo.Attributes;
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Game.Dolphin;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Set Camera Target")]
	public class SetCameraTarget : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private bool targetDolphin;
		[SerializeField]
		[HideIf("targetDolphin", true)]
		private GameObjectParameter target;
		[SerializeField]
		private bool smooth = true;
		[SerializeField]
		[HideIf("smooth", false)]
		private float smoothTime = 2.0f;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();

			FollowPanCYVATRA cam = FollowPanCYVATRA.main;
			if(cam) {
				// An unset target parameter gives a null target.
				Transform t = (targetDolphin) ? MonoBehaviourSingleton<Dolphin>.Instance.cachedTransform : ((target.Value) ? target.Value.transform : null);
				// When the target is unchanged, neither setter is called.
				if(cam.Target != t) {
					if(smooth)
						cam.SetTargetSmooth(t, smoothTime);
					else
						cam.SetTarget(t);
				}
			}
		}
		#endregion
	}
}
