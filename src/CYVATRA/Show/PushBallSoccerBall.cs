/*
 * Drives a ball toward a goal once it has been struck from the side away from the goal. The first
 * qualifying trigger contact latches a flag that is never cleared, and from then on every physics
 * step adds a force toward the goal.
 */
using elbeRo.General;
using elbeRo.Physics;
using UnityEngine;

namespace CYVATRA.Show
{
	public sealed class PushBallSoccerBall : CachedMonoBehaviour
	{
		[SerializeField]
		private Transform goalTransform;

		[SerializeField]
		private float pushForce = 2000f;

		[SerializeField]
		private Collider ballCollider;

		[SerializeField]
		private LayerMask ballLayerMask;

		private bool wasHitByWaterStream;

		protected override void Awake()
		{
			base.Awake();
			if ((bool)ballCollider)
			{
				TriggerDelegate triggerDelegate = ballCollider.gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = ballLayerMask;
				triggerDelegate.hideFlags = HideFlags.NotEditable;
				triggerDelegate.TriggerEnter += HandleBallCollision;
			}
		}

		public void FixedUpdate()
		{
			if (wasHitByWaterStream)
			{
				// Direction is recomputed each step so the push tracks the goal as the ball moves;
				// the magnitude is always pushForce.
				Vector3 force = (goalTransform.position - cachedTransform.position).normalized * pushForce;
				GetComponent<Rigidbody>().AddForce(force);
			}
		}

		private void HandleBallCollision(Collider thisCollider, Collider otherCollider)
		{
			if (!wasHitByWaterStream && HitFromViableDirection(thisCollider.transform.position, otherCollider.transform.position))
			{
				wasHitByWaterStream = true;
			}
		}

		private bool HitFromViableDirection(Vector3 ballPosition, Vector3 streamPosition)
		{
			float ballDistance = Vector3.Distance(ballPosition, goalTransform.position);
			float streamDistance = Vector3.Distance(streamPosition, goalTransform.position);
			// Example: ball 5 units from the goal, other collider 8 away gives true; at 3 away it
			// gives false.
			return streamDistance > ballDistance;
		}
	}
}
