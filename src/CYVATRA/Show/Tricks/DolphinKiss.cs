/*
 * Runs a scripted kiss between the dolphin and a trainer as a chain of callbacks. OnTouchTrigger
 * shows movie bars, makes the dolphin kinematic with its controls off, and tweens it onto
 * targetTransform over one second. The main camera then pans to targetCamera, and once it arrives
 * the dolphin and trainer play their kiss animations. A coroutine waits, optionally broadcasts
 * callTouchTriggerFinished to target, and pans the camera back to its saved pose. After that,
 * physics, controls and camera follow are restored. The background trainer is hidden on Start and
 * shown again on disable.
 */
using UnityEngine;
using System;
using System.Collections;
using CYVATRA.Game.Dolphin;
using elbeRo.General;
using elbeRo.Singleton;
using CYVATRA.UI;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/DolphinKiss")]
	public sealed class DolphinKiss : CachedMonoBehaviour
	{
		[SerializeField]
		private GameObject target;
		
		[SerializeField]
		string callTouchTriggerFinished;
		
		[SerializeField]
		private Trainer trainer;
		
		[SerializeField]
		private Transform targetTransform;
		
		[SerializeField]
		private Transform targetCamera;
		
		
		
		/// <summary>
		/// Camera pose saved before the pan-in, so the camera can be moved back to it after the
		/// kiss.
		/// </summary>
		private Vector3 lastPosition;
		private Quaternion lastRotation;
		
		private elbeRo.General.Coroutine stopKissCoroutine;
		
		private void Start()
		{
			if(ShowBackgroundTrainer.Instance)
			{
				ShowBackgroundTrainer.Instance.TrainerInstance.Hide();	
			}
		}

		/// <summary>
		/// Killing the pending coroutine keeps the delayed part of the sequence from running after
		/// this component is disabled.
		/// </summary>
		private void OnDisable()
		{
			if(stopKissCoroutine != null)
			{
				stopKissCoroutine.KillCoroutine();
			}

			if(ShowBackgroundTrainer.Instance)
			{
				ShowBackgroundTrainer.Instance.TrainerInstance.Show();	
			}
		}
		
		private void OnTouchTrigger(GameObject go)
		{
			MovieBars.FadeIn(false);
			
			var body = Dolphin.Instance.GetComponent<Rigidbody>();
			// Kinematic so physics does not fight the tween that places the dolphin.
			body.isKinematic = true;
			var controls = Dolphin.Instance.Controls;
			controls.enabled = false;
			Go.to(
				Dolphin.Instance.cachedTransform,
				1.0f,
				new GoTweenConfig()
				.position(targetTransform.position)
				.rotation(targetTransform.eulerAngles)
				.setEaseType(GoEaseType.QuadInOut)
				.onComplete(goTween => OnFinishedTweenFinished())
			);
		}
		
		private void OnFinishedTweenFinished()
		{
			var followPan = Camera.main.GetComponent<FollowPanCYVATRA>();
			if(followPan != null)
			{
				lastPosition = followPan.cachedTransform.position;
				lastRotation = followPan.cachedTransform.rotation;
				
				// Clearing the follow target keeps the camera from tracking the dolphin while it
				// pans to the kiss view.
				followPan.SetTarget(null, false);
				
				followPan.FlowTween(
					()=>{
						OnMoveToCompleted();
					},
					followPan.MoveTo(targetCamera.transform.position),
					followPan.RotateTo(targetCamera.transform.rotation)
				);
			}
		}
		
		private void OnMoveToCompleted()
		{
			Dolphin.Instance.Bend.Kiss();
			trainer.PlayAnimation(TrainerAnimation.Kiss);
			
			elbeRo.General.Coroutine.Create(WaitAndStopKiss(1.0f));
		}

		private IEnumerator WaitAndStopKiss(float delay)
		{
			WetAudience.Instance.PlayWetEffect(TrickType.Kiss);
			yield return new WaitForSeconds(delay);

			// The broadcast is sent only when both a target and a message name are set.
			if(target && !String.IsNullOrEmpty(callTouchTriggerFinished))
			{
				MessageUtils.BroadcastMessage(target, callTouchTriggerFinished, SendMessageOptions.DontRequireReceiver);
			}
			
			Dolphin.Instance.Bend.PlayLaugh();
			
			var camFollow = FollowPanCYVATRA.main;
			if(camFollow != null)
			{
				// In the ShowCenter camera state there is no pan back, and the restore step runs
				// at once.
				if(camFollow.State != FollowPanCYVATRA.CameraState.ShowCenter)
				{
					camFollow.FlowTween(
						()=>{
							OnMoveBackCompleted();
						},
						camFollow.MoveTo(lastPosition),
						camFollow.RotateTo(lastRotation)
					);
				}
				else
				{
					OnMoveBackCompleted();
				}
			}
		}
		
		private void OnMoveBackCompleted()
		{
			var camFollow = FollowPanCYVATRA.main;
			// The follow target is reset only outside ShowCenter, matching the skipped pan-back
			// above.
			if(camFollow != null && camFollow.State != FollowPanCYVATRA.CameraState.ShowCenter)
			{
				camFollow.Restrict = true;
				camFollow.useLookAt = false;
				camFollow.SetTargetSmooth(Dolphin.Instance.cachedTransform, 1.0f);
			}
			
			var body = Dolphin.Instance.GetComponent<Rigidbody>();
			Dolphin.Instance.Bend.KissFinished();
			body.isKinematic = false;
			var controls = Dolphin.Instance.Controls;
			controls.enabled = true;
			// Velocities are cleared after physics is re-enabled, so the dolphin starts from rest
			// rather than carrying motion into play.
			body.angularVelocity = Vector3.zero;
			body.velocity = Vector3.zero;
			
			MovieBars.FadeOut();
		}
	}

}
