/*
 * Runs a scripted surf ride when a collider with a listed tag enters this trigger: the dolphin is
 * tweened onto this spot, the trainer jumps on and rides it to targetPosition, then jumps off to
 * trainerEndPosition, and the parent Objective is completed. Control passes through tween
 * callbacks and delayed coroutines, each step starting the next: OnTriggerEnter, StartSurf,
 * StartSurfDelayed, ExitDelayed, Done. With the fixed durations, entry to completion takes 1 + 0.5
 * + 4 + 0.5 + 2.25 = 8.25 seconds. Dolphin controls and physics stay off for the ride while the
 * camera follows the trainer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.General;
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using CYVATRA.Show;
using elbeRo.Singleton;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// when the player enters the trigger, the trainer rides on the dolphin
	/// to the target position and jumps off at the end
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/SurfingTarget")]
	public sealed class SurfingTarget : CachedMonoBehaviour
	{
		/// <summary>
		/// Selects every mirrored variant: the animations, the splines, the approach yaw (-90 or
		/// 90), and the side of the dolphin where the trainer (x -1 or 1) and the trail (x -1.5 or
		/// 1.5) sit.
		/// </summary>
		[SerializeField]
		private bool RightToLeft;

		[SerializeField]
		private Transform targetPosition;

		[SerializeField]
		private Trainer trainer;

		[SerializeField]
		private Transform trainerEndPosition;
		
		[SerializeField]
		private GameObject SurfTrail;
		
		[SerializeField, Tag]
		private List<string> targetTags = new List<string>() { "Player" };
		
		void Start()
		{
			trainer.PlayAnimation( RightToLeft ? TrainerAnimation.SurfingIdleRtoL : TrainerAnimation.SurfingIdle);
		}

		void OnTriggerEnter(Collider other)
		{
			if (targetTags.Contains(other.tag))
			{
			// Removes the parent obstacle's indicator at once, so the hint is gone while the ride
			// plays.
			Obstacle obstacle = GetComponentInParent<Obstacle>();
			if (obstacle && obstacle.indicator)
			{
					obstacle.indicator.FadeAndDestroy(0f);
					obstacle.indicator = null;}
			
				var target = other.gameObject;
				
				StartFollow();

				var controls = target.GetComponent<DolphinControls>();
				controls.enabled = false;

				// The body is made kinematic so that the tweens, not physics, move the dolphin;
				// ExitDelayed turns physics back on.
				var body = target.GetComponent<Rigidbody>();
				body.isKinematic = true;
				
				// Glides the dolphin over 1 second onto this object's position, facing along the
				// ride direction, before the trainer jumps.
				if ( RightToLeft ) 
					Go.to(target.transform, 1, 
						new GoTweenConfig()
						.position(this.transform.position)
						.rotation(Quaternion.Euler(0, -90f, 0))
						.onComplete(tween => 
					{
						StartSurf(targetPosition, other.gameObject);
					}));
				else
					 Go.to(target.transform, 1, 
							new GoTweenConfig()
							.position(this.transform.position)
							.rotation(Quaternion.Euler(0, 90f, 0))
							.onComplete(tween => 
						{
							StartSurf(targetPosition, other.gameObject);
						}));
					
					

			}
		}
		void StartSurf(Transform targetPosition, GameObject dolphin)
		{
			trainer.PlayAnimation(RightToLeft ?TrainerAnimation.JumpRightToLeft : TrainerAnimation.JumpLeftToRight);

			Go.to(trainer.transform, 0.5f, 
				new GoTweenConfig()
				.positionPath(new GoSpline(RightToLeft ? "trainersurfjump_RtoL" : "trainersurfjump_LtoR"), false));
			
			
			elbeRo.General.Coroutine.Create(StartSurfDelayed(dolphin));
		}

		IEnumerator StartSurfDelayed (GameObject dolphin)
		{
			// The trainer's parent is captured before the trainer is re-parented to the dolphin,
			// so the exit callback can put it back.
			Transform TrainerGrandparent = trainer.transform.parent;

			// Waits out the 0.5 second jump tween before attaching the trainer.
			yield return new WaitForSeconds(0.5f);
			int trainerxpos = RightToLeft ? -1 : 1;

			trainer.PlayAnimation(RightToLeft ? TrainerAnimation.SurfingRideRtoL : TrainerAnimation.SurfingRide);
			
			var TrailEffect = (GameObject)GameObject.Instantiate(SurfTrail);
			TrailEffect.transform.parent = dolphin.transform;
			TrailEffect.transform.localPosition = new Vector3(RightToLeft ? -1.5f : 1.5f, 0, 0);
			trainer.transform.parent = dolphin.transform;
			trainer.transform.localPosition = new Vector3(trainerxpos, 0.25f, -0.25f);

			var positionPropertyDown = new PositionTweenProperty(targetPosition.position, false);
			var configDown = new GoTweenConfig();
			configDown.onComplete(tween =>
			                     {
				trainer.transform.parent = TrainerGrandparent;

				trainer.PlayAnimation(RightToLeft ? TrainerAnimation.ExitRightToLeft : TrainerAnimation.ExitLeftToRight);

				Go.to(trainer.transform, 0.5f, 
					new GoTweenConfig()
					.positionPath(new GoSpline(RightToLeft ? "trainersurfexit_RtoL" : "trainersurfexit_LtoR")));

				GameObject.Destroy(TrailEffect);

				elbeRo.General.Coroutine.Create(ExitDelayed (dolphin));
			});
			configDown.addTweenProperty(positionPropertyDown);
			configDown.easeType = GoEaseType.SineInOut;
			// The 4 second SineInOut tween carries the dolphin, with the attached trainer and
			// trail, to targetPosition.
			GoTween tweenDown = new GoTween(dolphin.transform, 4, configDown);
			Go.addTween(tweenDown);
		}

		IEnumerator ExitDelayed(GameObject dolphin)
		{

			yield return new WaitForSeconds(0.5f);
			var body = dolphin.GetComponent<Rigidbody> ();
			body.isKinematic = false;
			var controls = dolphin.GetComponent<DolphinControls>();
			controls.enabled = true;

			// Placed directly at trainerEndPosition once the 0.5 second exit path has finished.
			trainer.transform.position = trainerEndPosition.position;


			elbeRo.General.Coroutine.Create(Done());
		}

		private void StartFollow()
		{
			if (Camera.main != null)
			{
				var follow = FollowPanCYVATRA.main;
				if (follow) {
					follow.Restrict = true;
					follow.SetTarget(trainer.transform, true);
					follow.forcedZoom = 1.3f;
				}

				// Input is disabled only when a main camera exists; StopFollow enables it again
				// only when the camera is not in ShowCenter.
				Dolphin.Instance.Controls.InputEnabled = false;
				CYVATRA.UI.MovieBars.FadeIn(false);
			}
		}


		private void StopFollow()
		{
			var follow = FollowPanCYVATRA.main;

			if (follow != null && follow.State != FollowPanCYVATRA.CameraState.ShowCenter)
			{
				follow.Restrict = true;
				follow.SetTarget(Dolphin.Instance.cachedTransform, false);
				follow.forcedZoom = 1f;
				Dolphin.Instance.Controls.InputEnabled = true;
			}
			CYVATRA.UI.MovieBars.FadeOut();
		}

		/// <summary>
		/// Waits 2.25 seconds after the dolphin is released, then hands the camera back to the
		/// dolphin and completes the Objective on the direct parent, if there is one.
		/// </summary>
		private IEnumerator Done()
		{

			yield return new WaitForSeconds(2.25f);

			StopFollow();

				Objective obj = transform.parent.GetComponent<Objective>();
				if (obj)
				{
					obj.SetCompleted(Dolphin.Instance);
				}
				
		}
		
	}
}
