using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYVATRA;
using elbeRo.General;
using CYVATRA.Game.Dolphin;
using elbeRo.Singleton;
using CYVATRA.UI;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// proof of concept for zooming into scene on a splash trick
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/SplashJumpCameraTarget")]
	public sealed class SplashJumpCameraTarget : CachedMonoBehaviour
	{
		[SerializeField]
		GameObject SmallSplash;

		[SerializeField]
		GameObject BigSplashRight;

		[SerializeField]
		GameObject BigSplashLeft;

		public float FollowSplashTime = 3.0f;

		Vector3 lastPosition;
		Quaternion lastRotation;

		static GameObject splashEffect;

		elbeRo.General.Coroutine stopSplashCoroutine;

		//ncrunch: no coverage start
		public void TriggerFollow(TrickType splashType, Vector3 hitpos)
        //ncrunch: no coverage end
        {
			// Only the camera moves when a FollowPanCYVATRA is found; the splash effect and the input
			// lock below run in any case.
			var cam = Camera.main.GetComponent<FollowPanCYVATRA>();
			if (cam != null)
			{
				//save last state
				lastPosition = cam.cachedTransform.position;
				// The pose saved here is where StopSplash tweens back to, so a second trigger
				// before the stop overwrites the first return point.
				lastRotation = cam.cachedTransform.rotation;

				MovieBars.FadeIn(false);
				cam.SetTarget(null, false);  // temp disable following dolphin

				// in any case change the camera focus to this gameObject
				cam.FlowTween(()=>
				{
					// A repeated trigger restarts the timer rather than stacking a second stop, so
					// only one StopSplash runs per follow.
					if (stopSplashCoroutine != null)
					{
						stopSplashCoroutine.KillCoroutine();
					}
					stopSplashCoroutine = elbeRo.General.Coroutine.Create(WaitAndStopSplash(FollowSplashTime));
				},
				cam.MoveTo(cachedTransform.position, true, null, 2.0f),   // move to new position
				cam.RotateTo(cachedTransform.rotation, true, null, 2.0f)); // rotate around	
			}
			else
			{
				elbeRo.General.Coroutine.Create(WaitAndRestore(FollowSplashTime));
			}

			// Any trick type other than SplashRight or SplashLeft falls back to the small splash.
			GameObject splashPrefab = SmallSplash;
			switch (splashType)
			{
			case TrickType.SplashRight:
				splashPrefab = BigSplashRight;
				break;
			case TrickType.SplashLeft:
				splashPrefab = BigSplashLeft;
				break;
			}
			
			// Static field, so only the latest splash from any instance is destroyed in
			// OnMoveBackCompleted; earlier ones stay in the scene.
			splashEffect = (GameObject)MonoBehaviour.Instantiate(splashPrefab, hitpos, Quaternion.identity);

			splashEffect.GetComponent<Animation>().wrapMode = WrapMode.Once; //ncrunch: no coverage
			splashEffect.GetComponent<Animation>().Play("splash_002"); //ncrunch: no coverage
			splashEffect.GetComponent<Animation>().Play("splash_002", PlayMode.StopAll); //ncrunch: no coverage

			// Input stays off until OnMoveBackCompleted; if no camera is found, it is reached after
			// FollowSplashTime without moving the camera.
			Dolphin.Instance.Controls.InputEnabled = false;
		}

		public void Cancel()
		{
			if (stopSplashCoroutine != null)
			{
				stopSplashCoroutine.KillCoroutine();
				stopSplashCoroutine = null;
			}
			// A zero delay still waits one frame before StopSplash runs.
			stopSplashCoroutine = elbeRo.General.Coroutine.Create(WaitAndStopSplash(0.0f));
		}

		// ncrunch: no coverage start
		IEnumerator WaitAndStopSplash(float delay)
		{
			yield return new WaitForSeconds(delay);
			// Cleared before StopSplash so that StopSplash does not kill the coroutine that is
			// calling it.
			stopSplashCoroutine = null;
			StopSplash();
		}

		IEnumerator WaitAndRestore(float delay)
		{
			yield return new WaitForSeconds(delay);
			OnMoveBackCompleted();
		}
		// ncrunch: no coverage end

		void StopSplash()
		{
			if (stopSplashCoroutine != null)
			{
				stopSplashCoroutine.KillCoroutine();
				stopSplashCoroutine = null;
			}
			if (Camera.main)
			{
				var cam = FollowPanCYVATRA.main;

				if (cam != null)
				{
					// In ShowCenter the camera is left where it is and cleanup runs at once.
					if (cam.State != FollowPanCYVATRA.CameraState.ShowCenter)
					{
						cam.FlowTween(()=>
						{
							OnMoveBackCompleted();
						},
						cam.MoveTo(lastPosition, true, null, 2.0f),
						cam.RotateTo(lastRotation, true, null, 2.0f));
					}
					else
					{
						OnMoveBackCompleted(); // ncrunch: no coverage
					}
				}
			}
		}

		static void OnMoveBackCompleted()
		{
			var cam = FollowPanCYVATRA.main;

			// Follow on the dolphin is restored only outside ShowCenter, but the effect, input and
			// movie bars are always reset.
			if (cam != null && cam.State != FollowPanCYVATRA.CameraState.ShowCenter)
			{
				cam.Restrict = true;
				cam.useLookAt = false;
				cam.SetTargetSmooth(Dolphin.Instance.cachedTransform, 1.0f);
			}

			// ncrunch: no coverage start
			Destroy(splashEffect);
			Dolphin.Instance.Controls.InputEnabled = true;
			MovieBars.FadeOut();
			// ncrunch: no coverage end
		}
	}
}
