/*
 * Physics ball launched toward a registered target when a player agent touches it while it is not
 * flying. The touch records the agent, unfreezes the ball, spins it and sets a bounce velocity
 * along the contact normal. It then picks the target of the wanted type that is closest in angle
 * to the contact normal and passes maxAngleToTarget and deadzoneAngle. If the agent was fast
 * enough, AimForPosition replaces the bounce with a ballistic launch and may start following the
 * ball. freezeUntilTouched keeps the ball kinematic after enable and after DoReset.
 */
using System;
using Prime31;
using UnityEngine;
using elbeRo;
using elbeRo.Extensions;
using elbeRo.Singleton;
using elbeRo.UI;
using CYVATRA.Game;
using CYVATRA.Score;
using CYVATRA.UI.Score;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/BalisticBall")]
	public class BallisticBall : PhysicsBall
	{
		[SerializeField]
		protected bool freezeUntilTouched;

		[SerializeField]
		protected bool slowMotionOnLastOnly;

		[SerializeField]
		protected TargetType targetType;
		
		[SerializeField]
		protected float torque = 200f;
		
		[SerializeField]
		protected float maxAngleToTarget = 90f;
		
		[SerializeField]
		protected float deadzoneAngle = 135f;
		
		[SerializeField]
		protected float targetFlightAngle = 60f;
		
		[SerializeField]
		protected float heightDifferenceWeight = 1f;
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			if (freezeUntilTouched) {
				CachedRigidbody.isKinematic = true;
			}
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			IPlayerAgent agent = collision.gameObject.GetComponent<IPlayerAgent>();
			// The sound plays on every collision, including ones with objects that are not agents.
			elbeRo.Audio.AudioManager.Play("touchball");

			if (!IsFlying && agent != null)
			{
				TriggerAgent = agent;

				CachedRigidbody.isKinematic = false;
				
				Vector3 contactDir = collision.contacts[0].normal;
				CachedRigidbody.AddTorque(contactDir * torque);
				
				float speed = agent.CachedRigidbody.velocity.magnitude;
				// The bounce speed is the agent's speed along the normal. An agent moving at 10 at
				// 60 degrees to the normal gives 10 × 0.5 = 5.
				Vector3 newVelocity = contactDir * speed * Vector3.Dot(contactDir, agent.CachedRigidbody.velocity.normalized);
																
				if (BalisticBallTarget.TargetInstances != null)
				{
					BalisticBallTarget bestTarget = null;
					float bestAngle = float.MaxValue;
					
					Vector3 targetDir = Vector3.zero;
					foreach (BalisticBallTarget target in BalisticBallTarget.TargetInstances)
					{
						if (targetType != TargetType.All) {
							if (target.TargetType != targetType) {
								continue;
							}
						}
						
						Vector3 dir = target.cachedTransform.position - cachedTransform.position;
						dir.Normalize();
						
						float angle = Vector3.Angle(contactDir, dir);
						// With deadzoneAngle 135, any target within 45 degrees of straight up is
						// skipped, because its angle from straight down exceeds 135.
						float targetAngle = Vector3.Angle(Vector3.down, dir);
						
						if (angle < maxAngleToTarget && targetAngle < deadzoneAngle && angle < bestAngle)
						{
							bestTarget = target;
							bestAngle = angle;
							targetDir = dir;
						}
					}
					
					if (bestTarget)
					{
						float flightTime = 0f;
						if (AimForPosition(bestTarget, targetDir, speed, targetFlightAngle, heightDifferenceWeight, ref flightTime, ref newVelocity)) {
							MultiplePassTriggerObjective multiPassObj = bestTarget.GetComponent<MultiplePassTriggerObjective>();
                            multiPassObj = multiPassObj == null ? bestTarget.GetComponentInParent<MultiplePassTriggerObjective>() : multiPassObj;

                            // With slowMotionOnLastOnly set, following is allowed only while at
                            // most one target is registered. A multi-pass objective ignores this
                            // and follows only on its last ball.
                            bool allowSlowmotion = !slowMotionOnLastOnly || BalisticBallTarget.TargetInstances.Count <= 1;
                            
                            if (multiPassObj) {
								if (multiPassObj.IsLastBall()) {
									StartFollow(flightTime);
								}
							} else if (allowSlowmotion) {
								StartFollow(flightTime);
							}
						}
					}
				}
				
				CachedRigidbody.velocity = newVelocity;
			}
		}
		
		protected virtual bool AimForPosition(BalisticBallTarget target, Vector3 targetDir, float velocityMagnitude, float flightAngle, float heightDifferenceWeight, ref float flightTime, ref Vector3 velocity)
		{
			// Measures the angle between the target's opening in world space and the direction to
			// the target, folded into 0–90 degrees, so an opening facing away counts the same as
			// one facing toward the ball.
			float angleBetweenDirections = Vector3.Angle(target.cachedTransform.TransformDirection(target.opening.normalized), targetDir);
			
			if (angleBetweenDirections > 90f)
				angleBetweenDirections = 180f - angleBetweenDirections;
			
			// A folded angle of 30 gives 40 degrees. With flightAngle 60, a folded angle of 55 is
			// clamped to 60.
			float clampedAngle = Mathf.Clamp(angleBetweenDirections + 10, 1f, flightAngle);
			
			Debug.DrawRay(cachedTransform.position, Quaternion.AngleAxis(clampedAngle, Vector3.forward) * Vector3.up, Color.yellow, 10f);
			
			Vector3 idealVelocity = BallisticVelocity(target.cachedTransform.position, clampedAngle, heightDifferenceWeight);
			
			// The launch is accepted when the agent's speed is at least about 0.354 (the square
			// root of 0.125) times the ideal speed. An ideal speed of 20 needs about 7.07.
			// Otherwise velocity keeps the bounce value.
			if (velocityMagnitude * velocityMagnitude >= idealVelocity.sqrMagnitude * 0.125f) {
				velocity = idealVelocity;
				float distance = (target.cachedTransform.position - cachedTransform.position).magnitude;
				// A target 14 units away reached at speed 20 gives a flight time of 14 × 3 / 20 =
				// 2.1 seconds.
				flightTime = distance * 3f / velocity.magnitude;
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Solves the projectile range formula, range = v² · sin 2θ / g, for v. The direction is
		/// the horizontal heading tilted up by θ. Height difference changes the range by targetY ×
		/// weight / tan θ. For a level target 10 units away at 45 degrees with gravity 9.81, the
		/// speed is about 9.9.
		/// </summary>
		private Vector3 BallisticVelocity(Vector3 target, float angle, float heightDifferenceWeight = 1f)
		{
			Vector3 dir = target - cachedTransform.position;
			
			float targetY = dir.y;
			dir.y = 0;
			
			float horizontalDist = dir.magnitude;
			
			float angleRad = angle * Mathf.Deg2Rad;
			
			float tan = Mathf.Tan(angleRad);
			dir.y = horizontalDist * tan;
			float dist = horizontalDist + (targetY * heightDifferenceWeight / tan);
			
			float speed = Mathf.Sqrt(dist * UnityEngine.Physics.gravity.magnitude / Mathf.Sin(2 * angleRad));

			return speed * dir.normalized;
		}
		
		public override void DoReset()
		{
			base.DoReset();
			
			if (freezeUntilTouched) {
				CachedRigidbody.isKinematic = true;
			}
		}
	}
}
