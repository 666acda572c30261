/*
 * Completes an objective when the dolphin strikes a gong. touchTrigger marks when something is
 * close enough, through canFinish. Without shake, entering that trigger completes the objective at
 * once. With shake, a collision with gongCollider while canFinish is set detaches the camera and
 * runs a back-and-forth tween chain. When the chain ends, the camera follows the dolphin again and
 * the objective completes. gongTriggered limits each enable to one shake.
 */
using elbeRo.Audio;
using elbeRo.Physics;
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using UnityEngine;

namespace CYVATRA.Show.Tricks.World8
{
    public sealed class Gong: elbeRo.General.CachedMonoBehaviour
    {
        [Header("General Settings")]
        [SerializeField] private Collider gongCollider;
        [SerializeField] private Collider touchTrigger;
        [SerializeField] private LayerMask targetLayerMask;
        [SerializeField] private Objective objective;
        [SerializeField] private ParticleSystem vibrationEffect;
        [SerializeField] private bool shakeY;
		
		/// <summary>
		/// Reset in OnEnable together with currentShakeCount. canFinish is not reset there.
		/// </summary>
		private bool gongTriggered;
		private int currentShakeCount;

        private bool canFinish;

        [Header("Shake Settings")]
        [SerializeField] private bool enableShake = true;
        [SerializeField] private int shakeCount = 5;
        [SerializeField] private float shakeTime = 0.1f;
        [SerializeField] private float shakeDistance = 1f;
        [SerializeField] private bool shakeX = true;

        protected override void Awake()
        {
            base.Awake();

			if(gongCollider != null)
			{
				CollisionDelegate collisionDelegate = gongCollider.gameObject.AddComponent<CollisionDelegate>();
				collisionDelegate.targetLayerMask = targetLayerMask;
				collisionDelegate.hideFlags = HideFlags.HideInInspector;
				collisionDelegate.CollisionEnter += HandleCollisionEnter;
			}

			if(touchTrigger != null)
			{
				TriggerDelegate touchTriggerDelegate = touchTrigger.gameObject.AddComponent<TriggerDelegate>();
				touchTriggerDelegate.ignoreTrigger = false;
				touchTriggerDelegate.targetLayerMask = targetLayerMask;
				touchTriggerDelegate.hideFlags = HideFlags.HideInInspector;
				touchTriggerDelegate.TriggerEnter += HandleTouchTriggerEnter;
                touchTriggerDelegate.TriggerExit += HandleTouchTriggerExit;
			}
        }

        protected override void OnEnable()
        {
            base.OnEnable();
			gongTriggered = false;
			currentShakeCount = 0;
		}

		private void HandleCollisionEnter(Collision collision)
        {
			if(enableShake)
				ShakeCamera();

		}

		private void HandleTouchTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
            // In no-shake mode, nothing guards this call, so every entry into the trigger
            // completes the objective again.
            canFinish = true;
			if(!enableShake)
                CompleteObjective();
		}

        private void HandleTouchTriggerExit(Collider thisCollider, Collider otherCollider)
        {
            canFinish = false;
        }
		
		private void ShakeCamera()
        {
			// Striking the gong without being inside touchTrigger does nothing.
			if(!gongTriggered && canFinish)
			{
				gongTriggered = true;
				FollowPanCYVATRA camFollow = Camera.main.GetComponent<FollowPanCYVATRA>();
				if(camFollow != null)
				{
					Vector3 origin = camFollow.transform.position;
					// The camera loses its target and restriction during the shake and gets them
					// back at the end of the chain.
					camFollow.SetTarget(null, false);
					camFollow.Restrict = false;
					MoveCamTo(camFollow, origin, true, shakeTime, shakeDistance);
				}
			}
		}
		
		private void MoveCamTo(FollowPanCYVATRA camFollow, Vector3 origin, bool useTween, float time, float shakeDistance)
		{
                    // Each call flips the sign it receives, so the offsets alternate around
                    // origin. With shakeDistance 1, the X offset goes -1, +1, -1, … and Y takes
                    // the opposite sign when shakeY is set.
                    float dist = -shakeDistance;
                    float finalShakeXDist, finalShakeYDist;
                    finalShakeXDist = shakeX ? dist : 0;
                    finalShakeYDist = shakeY ? -dist : 0;


			camFollow.FlowTween(delegate
			{
				// The counter starts at 0 and stops at shakeCount, so there are shakeCount + 1
				// moves in all. The default of 5 gives 6 moves.
				if(currentShakeCount < shakeCount)
				{
					currentShakeCount++;
					// dist is passed on, and the next call negates it again, producing the
					// alternation.
					MoveCamTo(camFollow, origin, useTween, time, dist);
				}
				else
				{
					camFollow.Restrict = true;
					camFollow.useLookAt = false;
					// This branch assumes a Dolphin instance exists.
					camFollow.SetTargetSmooth(Dolphin.Instance.cachedTransform, 1f);
					CompleteObjective();
				}

			}, camFollow.MoveTo(origin + new Vector3(finalShakeXDist,finalShakeYDist,0f), useTween, null, time));
		}

        private void CompleteObjective()
		{
            // Sound and particles play even when no objective is assigned.
            AudioManager.Play("Gaming-Gong");
			if(vibrationEffect != null)
			{
				vibrationEffect.Play();
            }
            if (objective != null)
                objective.SetCompleted(Dolphin.Instance);
		}
    }
}
