/*
 * Runs a scripted catch trick. The body waits until a collider with one of targetTags hits it at
 * or below its centre. Once it then rises to heightTrigger it is frozen and tweened along an arc
 * into maleTrainerHands, and the parent Objective is completed a second later. State goes from
 * WAITING to PUSHED in OnCollisionEnter, then to JUMPSTART and JUMPING in Update, and the
 * triggered flag lets the jump happen once. StartFollow and StopFollow hand the camera and dolphin
 * input to the trick for the arc and back afterwards, while a failed parent objective freezes the
 * body where it is instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.General;
using CYVATRA.Game.Dolphin;
using CYVATRA.UI;
using elbeRo.Singleton;

namespace CYVATRA.Show.Tricks
{
    public sealed class TrainerFangFemaleTrainer : CachedMonoBehaviour
    {
        private enum State
        {
            WAITING,
            PUSHED,
            JUMPSTART,
            JUMPING
        }

        [SerializeField]
        [Tag]
        private List<string> targetTags;

        [SerializeField]
        private Transform targetPosition;

        [SerializeField]
        private bool Right;

        [SerializeField]
        private Trainer maleTrainer;

        [SerializeField]
        private Transform maleTrainerHands;

        [SerializeField]
        private float heightTrigger = 8.5f;

        private Trainer femaleTrainer;
        private State state;
        private Objective objective;
        private Vector3 lastPosition;
        private Vector3 startPos;
        private elbeRo.General.Coroutine stopFollowCoroutine;
        /// <summary>
        /// Set when the jump starts; from then on collisions are ignored and PUSHED can no longer
        /// lead to another jump.
        /// </summary>
        private bool triggered;
        private Rigidbody cachedRigidbody;
        private Collider cachedCollider;

		void Start()
		{
			femaleTrainer = GetComponent<Trainer>();
            cachedRigidbody = GetComponent<Rigidbody>();
            cachedCollider = GetComponent<Collider>();

            // Hides the background trainer for the length of the trick; Done shows it again.
            if (ShowBackgroundTrainer.Instance != null)
                ShowBackgroundTrainer.Instance.TrainerInstance.Hide();

            objective = cachedTransform.parent.GetComponent<Objective>();
            if (objective)
            {
                // Removing before adding keeps the handler subscribed at most once.
                objective.onObjectiveFailed -= OnObjectiveFailed;
                objective.onObjectiveFailed += OnObjectiveFailed;
            }
            startPos = cachedTransform.position;

            femaleTrainer.PlayAnimation(TrainerAnimation.Idle3);
        }

        /// <summary>
        /// Detaches from the parent, stops physics and removes the collider, so the body stays
        /// where it is and no further contact can start the jump.
        /// </summary>
        void OnObjectiveFailed(Objective o)
        {
            cachedTransform.parent = null;
            cachedRigidbody.isKinematic = true;
            Destroy(cachedCollider);
        }

        void OnCollisionEnter(Collision col)
        {
            if (!triggered && targetTags.Contains(col.collider.tag))
            {
                foreach (ContactPoint cp in col.contacts)
                {
                    // A contact above the collider's centre means the target is on top, so the
                    // body becomes a kinematic trigger and lets it pass instead of being pushed;
                    // OnTriggerExit restores physics once it has left.
                    if (cp.point.y > cachedCollider.bounds.center.y)
                    {
                        if (cachedCollider && cachedRigidbody)
                        {
                            cachedCollider.isTrigger = true;
                            cachedRigidbody.isKinematic = true;
                        }

                        return;
                    }
                }

                // Only reached when every contact was at or below the centre.
                state = State.PUSHED;
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (targetTags.Contains(other.tag))
            {
                // Checked because OnObjectiveFailed may have destroyed the collider.
                if (cachedCollider && cachedRigidbody)
                {
                    cachedCollider.isTrigger = false;
                    cachedRigidbody.isKinematic = false;
                }
            }
        }

        void Update()
        {
			if (!CYVATRAGame.Paused)
			{
				if (state == State.PUSHED)
				{
					lastPosition = cachedTransform.position;
					
					// Going kinematic freezes the body at the height it reached, so the tween
					// started next frame has full control of it.
					if (cachedTransform.position.y >= heightTrigger && !triggered)
					{
						state = State.JUMPSTART;
                        triggered = true;
                        cachedRigidbody.isKinematic = true;
					}
				}
				else if (state == State.JUMPSTART)
				{					
					int rot = -90;
					if (Right)
						rot = 90;	
					
					// Set before anything else so this branch runs for a single frame; JUMPING has
					// no branch of its own.
					state = State.JUMPING;
					femaleTrainer.PlayAnimation(Right ? TrainerAnimation.Far4 : TrainerAnimation.Far3);
					maleTrainer.PlayAnimation(TrainerAnimation.CatchFemale);
					
					maleTrainer.cachedTransform.rotation = Quaternion.Euler(270, 270, 0);

					StartFollow();
					
					var pos = transform.position;
					var target = targetPosition.position;
					// The arc's apex is the midpoint raised by 8 units, e.g. pos (0,9,0) and
					// target (10,9,0) give mid (5,17,0).
					var mid = (pos + target)/2;
					mid = mid + Vector3.up*4*2;
					// The ends are repeated so the spline has a control point beyond each end and
					// still starts at pos and finishes at target.
					var path = new [] { pos, pos, mid, target, target };
					var spline = new GoSpline(path);
					// One-second tween; on completion the trainer is parented to the catching
					// hands so it moves with them, and Done runs only if a parent objective
					// exists.
					Go.to(transform, 1, new GoTweenConfig().positionPath(spline).rotation(Quaternion.Euler(270 + 13.5f, 180, rot)).onComplete((tween) => {
						transform.parent = maleTrainerHands;

                        if (objective)
                            elbeRo.General.Coroutine.Create(Done());
                    }));
				}
			}
        }

        IEnumerator Done()
        {
            // The trick stays in the cinematic view for one second after the catch before
            // StopFollow returns control.
            yield return new WaitForSeconds(1f);

            if (ShowBackgroundTrainer.Instance != null)
                ShowBackgroundTrainer.Instance.TrainerInstance.Show();

            StopFollow();
            if (objective)
                objective.SetCompleted(Dolphin.Instance);
        }

		private void StartFollow()
		{
			// Without a main camera nothing is changed here, not even dolphin input.
			if (Camera.main != null)
			{
                FollowPanCYVATRA follow = FollowPanCYVATRA.main;
                if (follow)
                {
                    follow.SetTarget(gameObject.transform, true);
                    follow.Restrict = false;
                    follow.forcedZoom = 1.75f; 
                    follow.freezePosition = true;
                }

                Dolphin.Instance.Controls.InputEnabled = false;
                MovieBars.FadeIn();
            }
        }

        private void StopFollow()
        {
            FollowPanCYVATRA follow = FollowPanCYVATRA.main;
            // In ShowCenter the camera and dolphin input are left as they are; the movie bars fade
            // out either way.
            if (follow != null && follow.State != FollowPanCYVATRA.CameraState.ShowCenter)
            {
                follow.SetTarget(Dolphin.Instance.cachedTransform, false);
                follow.Restrict = true;
                follow.forcedZoom = 1f;
                follow.freezePosition = false;

                Dolphin.Instance.Controls.InputEnabled = true;
            }

            MovieBars.FadeOut();
        }
    }
}
