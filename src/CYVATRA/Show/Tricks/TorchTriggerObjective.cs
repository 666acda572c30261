/*
 * Puts out a torch and completes the Objective found in its parents, either when a collider on
 * playerTriggerLayerMask enters playerTrigger or when TriggerPutOutFire is called. Both paths go
 * through TargetEntered, which acts only while that objective is active.
 */
using UnityEngine;

using elbeRo.General;
using elbeRo.Physics;
using elbeRo.EventSystems.Events;
using elbeRo.EventSystems;
using elbeRo.Pooling;
using elbeRo.Audio;
using CYVATRA.Game.Dolphin;
using elbeRo.Singleton;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// Torch trigger objective.
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/TorchTriggerObjective")]
	public sealed class TorchTriggerObjective : CachedMonoBehaviour
	{
		[SerializeField]
		private Collider playerTrigger;	

		// ncrunch: no coverage start
		[SerializeField]
		private LayerMask playerTriggerLayerMask;
		// ncrunch: no coverage end

		[SerializeField]
		private Transform fire;

		[SerializeField]
		private ParticleSystem fireSystem;

		//ncrunch: no coverage
		private Objective objective;
		// ncrunch: no coverage end

		protected override void Awake()
		{
			base.Awake();

			// Looked up once in Awake; without one, TargetEntered does nothing.
			this.objective = GetComponentInParent<Objective>();

			if (this.playerTrigger != null)
			{
				var triggerDelegate = this.playerTrigger.gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = this.playerTriggerLayerMask;
				triggerDelegate.hideFlags = HideFlags.NotEditable;
				triggerDelegate.TriggerEnter += this.TargetEntered;
			}
		}

		public void TriggerPutOutFire()
		{
			// TargetEntered ignores both colliders, so passing null is enough to fire it without a
			// trigger.
			this.TargetEntered(null, null);
		}

		private void TargetEntered(Collider thisCollider, Collider other)
		{
			if (this.objective && this.objective.IsActive)
			{
				// Destroying the ParticleSystem removes only that component, not its GameObject.
				if(this.fireSystem)
				Destroy(this.fireSystem);

				AudioManager.Play("flame_out");

				// The smoke spawns at fire when it is set, otherwise at this object.
				Vector3 spawnPos = fire ? fire.position : this.cachedTransform.position;
				GameObjectPool.Instantiate ("ObjectiveCompleteSmoke", null, spawnPos);
				this.objective.SetCompleted(Dolphin.Instance);
			}
		}
	}
}
