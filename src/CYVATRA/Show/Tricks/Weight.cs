/*
 * A weight that sits on a WeightBalance and is launched off and back by LaunchToTarget. While it
 * is off the balance, it attaches to the Attach_Head point of any tagged collider that touches it.
 * isOnWeightBalance decides whether that attachment is allowed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using elbeRo;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Input;
using elbeRo.Physics;

using CYVATRA.Game.Dolphin;
using System.Xml.Serialization;
using elbeRo.Attributes;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Weight")]
	public sealed class Weight : CachedMonoBehaviour
	{
		[SerializeField]
		private WeightBalance weightBalance;
		
		[SerializeField]
		private GoEaseType launchEaseType;

		[SerializeField]
		[Tag]
		private List<string> targetTags = new List<string>{ "Player" };

		/// <summary>
		/// True while the weight is on the balance or flying back to it; OnTriggerEnter attaches
		/// only when it is false.
		/// </summary>
		private bool isOnWeightBalance = true;

		public void OnTriggerEnter(Collider other)
		{
			if (targetTags.Contains(other.tag) && !isOnWeightBalance)
			{
				Transform hat = other.transform.FindDeepChild("Attach_Head");
				// A head that already holds a child is skipped, so a head takes at most one
				// object.
				if (hat.childCount == 0)
				{
					cachedTransform.parent = hat;

					cachedTransform.position = hat.position;
					cachedTransform.localPosition = new Vector3(0, -0.1f, -0.9f);
					cachedTransform.eulerAngles = new Vector3(0, 0, 0);
					cachedTransform.localEulerAngles = new Vector3(0, 0, 0);
				}
			}
		}

		public void LaunchToTarget(float time, Vector3 target, bool movingToBalance = false)
		{
			var path = new[] { cachedTransform.position, target };
			var spline = new GoSpline(path);

			if (movingToBalance)
			{
				cachedTransform.eulerAngles = new Vector3(0, 0, 0);
				cachedTransform.localEulerAngles = new Vector3(270.0f, 0, 0);

				var tween = Go.to(cachedTransform, time,
					new GoTweenConfig()
				  	.positionPath(spline)
					.eulerAngles(new Vector3(270.0f, 0, 0))
        			.setIterations(1)
					.setEaseType(launchEaseType)
				  	.onComplete(TweenCompleteBackOnBalance)
				);

				// Set at launch, so the weight cannot attach to a head during the flight back.
				isOnWeightBalance = movingToBalance;
			}
			else
			{
				// Leaving always takes a one-second flight whatever time is passed, and
				// isOnWeightBalance turns false only on arrival.
				var tween = Go.to(cachedTransform, 1f,
					new GoTweenConfig()
				  	.positionPath(spline)
        			.setIterations(1)
					.setEaseType(launchEaseType)
				  	.onComplete(TweenCompleteLeftBalance)
				);
			}
		}

		public void SetWeightBalance(WeightBalance balance)
		{
			this.weightBalance = balance;
		}

		private void TweenCompleteBackOnBalance(AbstractGoTween tween)
		{
			AudioManager.Play("balloon_pop");

			// The balance recomputes its tilt now that the weight is back.
			weightBalance.UpdateBalanceTilt();
		}

		private void TweenCompleteLeftBalance(AbstractGoTween tween)
		{
			isOnWeightBalance = false;
		}
	}
}
