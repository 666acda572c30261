/*
 * Runs the finish of a push-ball objective: when the ball enters the camera trigger the game
 * slows, the camera zooms onto the ball and player input is locked, and when the ball reaches the
 * goal trigger it is stopped and the Objective on the same object completes. Update ends the
 * close-up once the ball's bounds leave the camera trigger's bounds. The following flag links the
 * start and stop paths so Update only checks during a close-up.
 */
using elbeRo.General;
using elbeRo.Physics;
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using CYVATRA.Show.Tricks;
using CYVATRA.UI;
using UnityEngine;

namespace CYVATRA.Show
{
	public sealed class PushBallWaterHole : CachedMonoBehaviour
	{
		[SerializeField]
		private GameObject ball;

		[SerializeField]
		private Collider goalTrigger;

		[SerializeField]
		private Collider cameraTrigger;

		private Objective objective;

		private bool following;

		protected override void Awake()
		{
			base.Awake();
			objective = GetComponent<Objective>();
			if ((bool)goalTrigger)
			{
				TriggerDelegate triggerDelegate = goalTrigger.gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.hideFlags = HideFlags.NotEditable;
				triggerDelegate.TriggerEnter += HandleBallTriggerEnter;
			}
			if ((bool)cameraTrigger)
			{
				TriggerDelegate triggerDelegate2 = cameraTrigger.gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate2.ignoreTrigger = false;
				triggerDelegate2.hideFlags = HideFlags.NotEditable;
				triggerDelegate2.TriggerEnter += HandleCameraTriggerEnter;
			}
		}

		private void HandleBallTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			// Contacts from anything but the assigned ball are ignored, and nothing happens
			// without an Objective component.
			if (otherCollider.gameObject == ball && (bool)objective)
			{
				// No gravity and zero velocity hold the ball in place in the hole.
				otherCollider.GetComponent<Rigidbody>().useGravity = false;
				otherCollider.GetComponent<Rigidbody>().velocity = Vector3.zero;
				StopFollowAndZoom();
				objective.SetCompleted(Dolphin.Instance);
			}
		}

		private void HandleCameraTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			if (otherCollider.gameObject == ball)
			{
				StartFollowAndZoom();
			}
		}

		private void Update()
		{
			// following only becomes true through the camera handler, which is wired only when
			// cameraTrigger is set, so cameraTrigger is assigned whenever this check runs.
			if (following && !cameraTrigger.bounds.Intersects(ball.GetComponent<Collider>().bounds))
			{
				StopFollowAndZoom();
			}
		}

		private void StartFollowAndZoom()
		{
			Transform transform = ball.transform;
			if ((bool)FollowPanCYVATRA.main)
			{
				TimeManager.SetTimeScale(0.33f, null, null, true, 0.25f, GoEaseType.ExpoIn);
				FollowPanCYVATRA.main.SetTargetSmooth(transform, 0.25f);
				FollowPanCYVATRA.main.forcedZoom = 2f;
				FollowPanCYVATRA.main.useLookAt = true;
			}
			MonoBehaviourSingleton<Dolphin>.Instance.Controls.InputEnabled = false;
			MovieBars.FadeIn(false, null);
			following = true;
		}

		private void StopFollowAndZoom()
		{
			Transform transform = ball.transform;
			// The camera is restored only if it is on, or heading to, the ball, but input, movie
			// bars and the flag are reset every time, so the goal handler can call this without a
			// close-up having started.
			if ((bool)FollowPanCYVATRA.main && (FollowPanCYVATRA.main.Target == transform || FollowPanCYVATRA.main.NextTarget == transform))
			{
				TimeManager.SetTimeScale(1f, null, null, true, 1f, GoEaseType.ExpoIn);
				FollowPanCYVATRA.main.forcedZoom = 1f;
				FollowPanCYVATRA.main.useLookAt = false;
				FollowPanCYVATRA.main.SetTargetSmooth(MonoBehaviourSingleton<Dolphin>.Instance.cachedTransform, 1f);
				FollowPanCYVATRA.main.FlowTween(null, new GoTween[]
				{
					FollowPanCYVATRA.main.RotateTo(Quaternion.identity, true, null, 2f)
				});
			}
			MonoBehaviourSingleton<Dolphin>.Instance.Controls.InputEnabled = true;
			MovieBars.FadeOut(null);
			following = false;
		}
	}
}
