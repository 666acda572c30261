/*
 * Drives a puck that reacts once to a target-tagged trigger contact, either gliding to the
 * PuckTarget object under slow motion or turning into a physics body at once. OnTriggerEnter
 * chooses the path and clears shootable; Update then animates the glide over targetTime or counts
 * down inactiveTimeout. Reset, called when the wait runs out, removes the body and restores the
 * start pose unless SetObjectiveComplete ran first.
 */
using System;
using CYVATRA.Game.Dolphin;
using CYVATRA.UI;
using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	public sealed class IceHockeyPuck : AbstractPhysicsObstacle
	{
		[SerializeField][Tag]
		private string targetTag = "Player";

		[SerializeField]
		private float targetTime = 1f;

		[SerializeField]
		private float inactiveTimeout = 1f;

		[SerializeField]
		private float speedMultiplier = 1f;

		private bool shootable = true;

		private Vector3 targetPosition;

		private bool isMoving;

		private bool isWaiting;

		private bool objectiveComplete;

		private float timePassed;

		private void Update()
		{
			if (CYVATRAGame.Paused) {
				return;
			}
			if (this.isMoving) {
				// The Lerp fraction timePassed/targetTime stays below 1 on this branch; with
				// targetTime 1 and 0.25 elapsed, the puck sits a quarter of the way from
				// StartPosition to the target.
				if (this.timePassed + Time.deltaTime < this.targetTime) {
					this.timePassed += Time.deltaTime;
					base.transform.position = Vector3.Lerp(this.StartPosition, this.targetPosition, this.timePassed / this.targetTime);
				} else {
					base.transform.position = this.targetPosition;
					this.isMoving = false;
					this.timePassed = 0f;
					// The puck becomes a physics body at the target and inherits the dolphin's
					// velocity if it had no Rigidbody yet.
					this.CreateRigidBody();
					this.shootable = false;
					this.DisableSlowMotion();
				}
			} else if (this.isWaiting) {
				if (this.timePassed + Time.deltaTime < this.inactiveTimeout) {
					this.timePassed += Time.deltaTime;
				} else {
					this.isWaiting = false;
					this.timePassed = 0f;
					Reset();
				}
			}
		}

		private void OnTriggerEnter(Collider col)
		{
			if (col.CompareTag(this.targetTag) && this.shootable) {
				this.targetPosition = GameObject.FindWithTag("PuckTarget").transform.position;
				// Glide only when the target and the dolphin lie on opposite sides of the puck
				// along X, so the dolphin is pushing toward the target; otherwise the puck becomes
				// a physics body and waits.
				if ((this.targetPosition.x < base.transform.position.x && Dolphin.Instance.GetComponent<Rigidbody>().position.x > base.transform.position.x) || (this.targetPosition.x > base.transform.position.x && Dolphin.Instance.GetComponent<Rigidbody>().position.x < base.transform.position.x)) {
					this.isMoving = true;
					this.EnableSlowMotion();
				} else {
					this.isWaiting = true;
					this.CreateRigidBody();
					this.EnableSlowMotion();
				}
				this.shootable = false;
				AudioManager.Play("touchball", null);
			}
		}

		private void CreateRigidBody()
		{
			Rigidbody rigidbody = base.GetComponent<Rigidbody>();
			if (rigidbody == null) {
				rigidbody = base.gameObject.AddComponent<Rigidbody>();
				rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
				// Only a newly added body copies the dolphin's velocity; an existing Rigidbody is
				// left unchanged.
				rigidbody.velocity = Dolphin.Instance.GetComponent<Rigidbody>().velocity;
			}
		}

		private void EnableSlowMotion()
		{
			MovieBars.FadeIn(false, null);
			TimeManager.SetTimeScale(0.5f, null, null, true, 0f, GoEaseType.ExpoIn);
			FollowPanCYVATRA.main.SetTarget(base.transform, new bool?(true));
			FollowPanCYVATRA.main.forcedZoom = 2f;
		}

		private void DisableSlowMotion()
		{
			MovieBars.FadeOut(null);
			TimeManager.SetTimeScale(1f, null, null, true, 1f, GoEaseType.ExpoIn);
			FollowPanCYVATRA.main.forcedZoom = 1f;
			FollowPanCYVATRA.main.useLookAt = false;
			FollowPanCYVATRA.main.SetTargetSmooth(Dolphin.Instance.cachedTransform, 1f);
			FollowPanCYVATRA.main.FlowTween(null, new GoTween[]
			{
				FollowPanCYVATRA.main.RotateTo(Quaternion.identity, true, null, 2f)
			});
		}

		public void Reset()
		{
			// Once the objective is complete, the puck keeps its body and position, but slow
			// motion is still ended.
			if (!this.objectiveComplete) {
				if (base.gameObject.GetComponent<Rigidbody>() != null) {
					UnityEngine.Object.Destroy(base.gameObject.GetComponent<Rigidbody>());
				}
				base.transform.position = this.StartPosition;
				base.transform.rotation = this.StartRotation;
				this.shootable = true;
				this.isWaiting = false;
				this.timePassed = 0f;
			}
			this.DisableSlowMotion();
		}

		public void SetObjectiveComplete()
		{
			this.objectiveComplete = true;
			base.GetComponent<Obstacle>().FadeAndDestroy(true);
		}
	}
}
