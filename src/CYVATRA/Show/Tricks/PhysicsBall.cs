/*
 * Gives a physics obstacle ball a camera follow, optional slow motion and a reset to its start
 * pose. StartFollow points the camera at the ball, locks player input and shows movie bars,
 * StartSlomo slows time and zooms only while the camera is on the ball, and each can schedule its
 * own stop through a stored coroutine that is killed before being replaced.
 * OnPassTriggerObjective, broadcast when the ball passes an objective trigger, removes it, and
 * OnDestroy undoes any running follow and slow motion.
 */
using elbeRo;
using elbeRo.General;
using elbeRo.Localization;
using elbeRo.Pooling;
using elbeRo.Singleton;
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using CYVATRA.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Objectives/PhysicsBall")]
	public class PhysicsBall : AbstractPhysicsObstacle
	{
		[SerializeField, Tooltip("If assigned, the DoReset will set the position to this transform instead of the object's initial position")]
		private Transform transformForReset;

		private Rigidbody cachedRigidbody;

		[SerializeField]
		private bool checkForColliderOnRespawn = true;

		private elbeRo.General.Coroutine stopSlomoCoroutine;

		private elbeRo.General.Coroutine stopFollowCoroutine;

		public bool IsActivated { get; protected set; }

		public Rigidbody CachedRigidbody
		{
			// Looked up on first use and cached; if nothing is found the lookup repeats on the
			// next access.
			get
			{
				if (cachedRigidbody == null)
				{
					cachedRigidbody = GetComponent<Rigidbody>();
				}
				return cachedRigidbody;
			}
		}

		public IPlayerAgent TriggerAgent { get; protected set; }

		public bool IsFlying { get; protected set; }

		protected virtual void Start()
		{
			IsActivated = true;
			TriggerAgent = null;
		}

		private void OnDestroy()
		{
			// Skipped during application shutdown; otherwise timers are cancelled and time scale,
			// camera and input restored so a destroyed ball cannot leave the game slowed or the
			// player locked.
			if (CachedMonoBehaviour.IsApplicationShuttingDown)
			{
				return;
			}
			if (stopSlomoCoroutine != null)
			{
				stopSlomoCoroutine.KillCoroutine();
				stopSlomoCoroutine = null;
			}
			StopSlomo();
			if (stopFollowCoroutine != null)
			{
				stopFollowCoroutine.KillCoroutine();
				stopFollowCoroutine = null;
			}
			StopFollow();
			TriggerAgent = null;
		}

		public virtual void StartFollow(float time)
		{
			IsFlying = true;
			if (FollowPanCYVATRA.main)
			{
				FollowPanCYVATRA.main.SetTargetSmooth(cachedTransform, 1f);
			}
			if (stopFollowCoroutine != null)
			{
				stopFollowCoroutine.KillCoroutine();
				stopFollowCoroutine = null;
			}
			MonoBehaviourSingleton<Dolphin>.Instance.Controls.InputEnabled = false;
			MovieBars.FadeIn(false, null);
			// A time of zero or less leaves the follow running until StopFollow is called.
			if (time > 0f)
			{
				stopFollowCoroutine = elbeRo.General.Coroutine.Create(WaitAndStopFollow(time), true, null);
			}
		}

		public void StartSlomo(float time)
		{
			// Matching NextTarget as well covers a camera still moving toward the ball after
			// StartFollow.
			if ((bool)FollowPanCYVATRA.main && (FollowPanCYVATRA.main.Target == cachedTransform || FollowPanCYVATRA.main.NextTarget == cachedTransform))
			{
				TimeManager.SetTimeScale(0.33f, null, null, true, 1f, GoEaseType.ExpoIn);
				FollowPanCYVATRA.main.forcedZoom = 2f;
				FollowPanCYVATRA.main.useLookAt = true;
			}
			if (time > 0f)
			{
				if (stopSlomoCoroutine != null)
				{
					stopSlomoCoroutine.KillCoroutine();
					stopSlomoCoroutine = null;
				}
				stopSlomoCoroutine = elbeRo.General.Coroutine.Create(WaitAndStopSlomo(time), true, null);
			}
		}

		public void StopSlomo()
		{
			if (stopSlomoCoroutine != null)
			{
				stopSlomoCoroutine.KillCoroutine();
				stopSlomoCoroutine = null;
			}
			// Time and zoom are restored only when the camera's current Target is the ball; the
			// pending timer is cancelled either way.
			if ((bool)FollowPanCYVATRA.main && FollowPanCYVATRA.main.Target == cachedTransform)
			{
				TimeManager.SetTimeScale(1f, null, null, true, 1f, GoEaseType.ExpoIn);
				FollowPanCYVATRA.main.forcedZoom = 1f;
				FollowPanCYVATRA.main.useLookAt = false;
			}
		}

		public virtual IEnumerator WaitAndStopFollow(float delay)
		{
			yield return new WaitForSeconds(delay);
			StopFollow();
			yield break;
		}

		public void RemoveIndicator()
		{
			Obstacle component = GetComponent<Obstacle>();
			if (component && component.indicator)
			{
				component.indicator.FadeAndDestroy(0f);
			}
		}

		public virtual void DoReset()
		{
			// StartFollow sets IsFlying to true, so it is cleared after the reset; the camera
			// holds on the ball for 1.5 seconds, then returns to the dolphin.
			StartFollow(1.5f);
			ResetPosition();
			IsFlying = false;
		}

		private IEnumerator WaitAndStopSlomo(float delay)
		{
			yield return new WaitForSeconds(delay);
			StopSlomo();
			yield break;
		}

		protected virtual void StopFollow()
		{
			if (stopFollowCoroutine != null)
			{
				stopFollowCoroutine.KillCoroutine();
				stopFollowCoroutine = null;
			}
			IsFlying = false;
			if (FollowPanCYVATRA.main && (FollowPanCYVATRA.main.Target == cachedTransform || FollowPanCYVATRA.main.NextTarget == cachedTransform))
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
			if (MonoBehaviourSingleton<Dolphin>.Instance)
			{
				MonoBehaviourSingleton<Dolphin>.Instance.Controls.InputEnabled = true;
			}
			MovieBars.FadeOut(null);
		}

		protected virtual void ResetPosition()
		{
			Quaternion startRotation = base.StartRotation;
			Vector3 startPosition = base.StartPosition;
			if ((bool)CachedRigidbody && !CachedRigidbody.isKinematic)
			{
				CachedRigidbody.velocity = Vector3.zero;
				CachedRigidbody.angularVelocity = Vector3.zero;
			}
			if (transformForReset != null)
			{
				startRotation = transformForReset.rotation;
				startPosition = transformForReset.position;
			}
			if (checkForColliderOnRespawn)
			{
				// Needs a SphereCollider on this object. Any collider overlapping a ball-sized
				// sphere at the spawn point lifts the spawn height to the highest top among them:
				// tops at 1.2 and 3.5 give y = 3.5. The ball's own collider counts if it already
				// overlaps that spot.
				Collider[] overlaps = UnityEngine.Physics.OverlapSphere(startPosition, GetComponent<SphereCollider>().radius);
				if (overlaps.Length > 0)
				{
					float highestTop = float.MinValue;
					bool foundTop = false;
					for (int i = 0; i < overlaps.Length; i++)
					{
						if (overlaps[i].bounds.max.y > highestTop)
						{
							foundTop = true;
							highestTop = overlaps[i].bounds.max.y;
						}
					}
					if (foundTop)
					{
						startPosition.y = highestTop;
					}
				}
			}
			cachedTransform.rotation = startRotation;
			cachedTransform.position = startPosition;
			TriggerAgent = null;
		}

		protected virtual void OnPassTriggerObjective(GameObject trigger)
		{
			// IsActivated goes false before removal; an Obstacle component fades and destroys the
			// ball, otherwise the GameObject is destroyed outright.
			IsActivated = false;
			Obstacle component = GetComponent<Obstacle>();
			if (component)
			{
				component.FadeAndDestroy(true);
				return;
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
