/*
 * Turns the base ball throw into a prize-wall shot: once struck, the ball is knocked toward the
 * nearest target or along the hit, scores on entering a target, or is tweened back for another try
 * after landing in a dead zone. canReset marks that the ball was struck, deadZoneEntered that it
 * hit a dead zone, and coroutineStarted that a reset is pending; FixedUpdate starts the reset only
 * when all three line up, and the coroutine clears them again.
 */
using elbeRo.Localization;
using elbeRo.Physics;
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using CYVATRA.Show.Tricks;
using CYVATRA.UI;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace CYVATRA.Show
{
	[AddComponentMenu("CYVATRA/Show/Objective/SoccerBallThrower")]
	public sealed class SoccerBallThrower : BallThrower
	{
		[SerializeField]
		private List<Collider> targets;

		/// <summary>
		/// Indexed in parallel with targets, so it needs an entry per target in the same order.
		/// </summary>
		[SerializeField]
		private List<int> objectiveBonusPoints;

		[SerializeField]
		private LayerMask targetLayerMask = 0;

		[SerializeField]
		private List<Collider> deadZones;

		[SerializeField]
		private LayerMask deadZoneLayerMask;

		private Objective objective;

		private bool canReset;

		private bool deadZoneEntered;

		private bool coroutineStarted;

		protected override void Awake()
		{
			base.Awake();
			objective = GetComponent<Objective>();
			for (int i = 0; i < targets.Count; i++)
			{
				TriggerDelegate triggerDelegate = targets[i].gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = targetLayerMask;
				triggerDelegate.hideFlags = HideFlags.NotEditable;
				triggerDelegate.TriggerEnter += HandleTargetEnter;
			}
			for (int i = 0; i < deadZones.Count; i++)
			{
				TriggerDelegate triggerDelegate = deadZones[i].gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = deadZoneLayerMask;
				triggerDelegate.hideFlags = HideFlags.NotEditable;
				triggerDelegate.TriggerEnter += HandleDeadZoneEnter;
			}
		}

		public void FixedUpdate()
		{
			if ((bool)ball && deadZoneEntered && canReset && !coroutineStarted)
			{
				coroutineStarted = true;
				StopFollowAndZoom();
				elbeRo.General.Coroutine.Create(WaitAndResetBallTween(0.5f), true, null);
			}
		}

		private IEnumerator WaitAndResetBallTween(float waitTime)
		{
			// The delay is measured in scaled game time.
			yield return new WaitForSeconds(waitTime);
			// Kinematic and gravity-free so the tween created next moves the ball without physics
			// interfering.
			ball.GetComponent<Rigidbody>().isKinematic = true;
			ball.GetComponent<Rigidbody>().useGravity = false;
			CreateBallTween();
			canReset = false;
			deadZoneEntered = false;
			coroutineStarted = false;
		}

		private void HandleTargetEnter(Collider thisCollider, Collider otherCollider)
		{
			// Making the ball kinematic holds it at the target once it scores.
			otherCollider.GetComponent<Rigidbody>().isKinematic = true;
			int index = targets.FindIndex(delegate(Collider a)
			{
				return a == thisCollider;
			});
			// Example: the second target gives index 1, the second bonus value and the key
			// prizewall_shot_2_txt.
			objective.Points = objectiveBonusPoints[index];
			objective.Description = Localizer.Get("prizewall_shot_" + (index + 1) + "_txt", null);
			objective.SetCompleted(Dolphin.Instance);
			StopFollowAndZoom();
		}

		protected override void HandleBallCollision(Collision collision)
		{
			// Only the first collision of a throw is handled: the tween must exist and canReset is
			// set at the end, so later contacts are ignored until the reset coroutine clears it.
			if (tween != null && !canReset)
			{
				Go.removeTween(tween);
				Rigidbody ballBody = ball.GetComponent<Rigidbody>();
				ballBody.isKinematic = false;
				ballBody.useGravity = true;
				Vector3 point = collision.contacts[0].point;
				// A contact below the ball's centre counts as a strike from underneath and aims
				// the ball at a target; other contacts bounce it along the relative velocity.
				if (point.y < ball.transform.position.y)
				{
					Collider target = GetTarget(point);
					if (target != null)
					{
						// Force grows with distance: a target 7 units away gives 0.5, one 28 away
						// gives 2.
						float distanceFactor = Vector3.Distance(target.transform.position, ball.transform.position) / 14f;
						Vector3 direction = target.transform.position - ball.transform.position;
						Vector3 force = direction.normalized * ballBody.mass * ballKnockbackForce * distanceFactor;
						ballBody.AddForce(force);
						StartFollowAndZoom();
					}
					else
					{
						ballBody.AddForce(collision.relativeVelocity.normalized * ballBody.mass * ballKnockbackForce);
					}
				}
				else
				{
					ballBody.AddForce(collision.relativeVelocity.normalized * ballBody.mass * ballKnockbackForce);
				}
				canReset = true;
			}
		}

		private Collider GetTarget(Vector3 contact)
		{
			float nearest = float.MaxValue;
			Collider result = null;
			for (int i = 0; i < targets.Count; i++)
			{
				// The target is chosen by squared distance from the ball, which keeps the order of
				// true distance without a square root; the contact point is not used. An empty
				// list returns null, sending the ball along the relative velocity instead.
				float sqrMagnitude = (targets[i].transform.position - ball.transform.position).sqrMagnitude;
				if (sqrMagnitude < nearest)
				{
					nearest = sqrMagnitude;
					result = targets[i];
				}
			}
			return result;
		}

		private void HandleDeadZoneEnter(Collider thisCollider, Collider otherCollider)
		{
			deadZoneEntered = true;
		}

		private void StartFollowAndZoom()
		{
			Transform ballTransform = ball.transform;
			if ((bool)FollowPanCYVATRA.main)
			{
				TimeManager.SetTimeScale(0.33f, null, null, true, 0.25f, GoEaseType.ExpoIn);
				FollowPanCYVATRA.main.SetTargetSmooth(ballTransform, 0.25f);
				FollowPanCYVATRA.main.forcedZoom = 2f;
				FollowPanCYVATRA.main.useLookAt = true;
			}
			MonoBehaviourSingleton<Dolphin>.Instance.Controls.InputEnabled = false;
			MovieBars.FadeIn(false, null);
		}

		private void StopFollowAndZoom()
		{
			Transform ballTransform = ball.transform;
			if ((bool)FollowPanCYVATRA.main && (FollowPanCYVATRA.main.Target == ballTransform || FollowPanCYVATRA.main.NextTarget == ballTransform))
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
		}
	}
}
