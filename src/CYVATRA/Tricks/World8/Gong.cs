/*
 * Rings a gong and completes its objective. A touch trigger sets canFinish while something is
 * inside it. With shaking on, a collision on the gong collider during that time starts one camera
 * shake per enable, and the shake's final step hands the camera back to the Dolphin and completes
 * the objective. With shaking off, each entry into the touch trigger completes the objective
 * directly.
 */
using CYVATRA.Game.Dolphin;
using UnityEngine;

namespace CYVATRA.Tricks.World8
{
	public sealed class Gong : CachedMonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField]
		private Collider gongCollider;

		[SerializeField]
		private Collider touchTrigger;
		
		[SerializeField]
		private LayerMask targetLayerMask;

		[SerializeField]
		private Objective objective;

		[SerializeField]
		private ParticleSystem vibrationEffect;

		[SerializeField]
		private bool shakeY;

		[Header("Shake Settings")]
		[SerializeField]
		private bool enableShake = true;

		[SerializeField]
		private int shakeCount = 5;

		[SerializeField]
		private float shakeTime = 0.1f;

		[SerializeField]
		private float shakeDistance = 1f;

		[SerializeField]
		private bool shakeX = true;

		private bool gongTriggered;
		
		private int currentShakeCount;

		private bool canFinish;
		
		protected override void Awake()
		{
			base.Awake();
			
			if (gongCollider != null)
			{
				var collisionDelegate = gongCollider.gameObject.AddComponent<elbeRo.Physics.CollisionDelegate>();
				collisionDelegate.targetLayerMask = targetLayerMask;
				collisionDelegate.hideFlags = HideFlags.NotEditable;
				collisionDelegate.CollisionEnter += HandleCollisionEnter;
			}
			
			if (touchTrigger != null)
			{
				var triggerDelegate = touchTrigger.gameObject.AddComponent<elbeRo.Physics.TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = targetLayerMask;
				triggerDelegate.hideFlags = HideFlags.NotEditable;
				triggerDelegate.TriggerEnter += HandleTouchTriggerEnter;
				triggerDelegate.TriggerExit += HandleTouchTriggerExit;
			}
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			// This re-arms the gong each time it is enabled, but canFinish keeps its current
			// value.
			gongTriggered = false;
			currentShakeCount = 0;
		}

		private void HandleCollisionEnter(Collision collision)
		{
			if (enableShake)
			{
				ShakeCamera();
			}
		}

		private void HandleTouchTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			canFinish = true;
			
			if (enableShake == false)
			{
				CompleteObjective();
			}
		}

		private void HandleTouchTriggerExit(Collider thisCollider, Collider otherCollider)
		{
			canFinish = false;
		}

		private void ShakeCamera()
		{
			if (gongTriggered == false && canFinish)
			{
				gongTriggered = true;
				
				var followPan = Camera.main.GetComponent<FollowPanCYVATRA>();
				if (followPan != null)
				{
					// The camera's position before the shake is the centre that every shake step
					// moves around.
					var oldTargetPos = followPan.transform.position;
					// Following is dropped and the restriction lifted so the tween can move the
					// camera freely; the final shake step restores both.
					followPan.SetTarget(null, false);
					followPan.Restrict = false;
					MoveCamTo(followPan, oldTargetPos, true, shakeTime, shakeDistance);
				}
			}
		}

		private void MoveCamTo(FollowPanCYVATRA camFollow, Vector3 origin, bool useTween, float time, float shakeDistance)
		{
			// The sign flips on each call, because the recursive call passes dist back in as
			// shakeDistance. With shakeDistance 1, the X offsets go -1, +1, -1, and so on, and Y,
			// when enabled, moves opposite to X.
			float dist = -shakeDistance;
			float moveX = shakeX ? dist : 0;
			float moveY = shakeY ? -dist : 0;
			camFollow.FlowTween(() =>
			{
				// currentShakeCount starts at 0, so a shakeCount of 5 gives six moves before the
				// objective completes.
				if (currentShakeCount < shakeCount)
				{
					currentShakeCount++;
					MoveCamTo(camFollow, origin, useTween, time, dist);
				}
				else
				{
					camFollow.Restrict = true;
					camFollow.useLookAt = false;
					camFollow.SetTargetSmooth(Dolphin.Instance.cachedTransform);
					CompleteObjective();
				}
			},
			camFollow.MoveTo(origin + new Vector3(moveX, moveY, 0), useTween, time: time));
		}

		private void CompleteObjective()
		{
			AudioManager.Play("Gaming-Gong", null);
			
			if (vibrationEffect != null)
			{
				vibrationEffect.Play();
			}

			if (objective != null)
			{
				objective.SetCompleted();
			}
		}
	}
}
