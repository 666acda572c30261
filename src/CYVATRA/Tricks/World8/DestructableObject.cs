/*
 * Destroys the object when something hits its destruction collider. Awake attaches either a
 * trigger relay or a collision relay to that collider. Either relay calls DestroyObject, which
 * plays a sound, spawns a pooled explosion, completes the optional objective and then removes the
 * GameObject.
 */
using UnityEngine;

namespace CYVATRA.Tricks.World8
{
	public class DestructableObject : CachedMonoBehaviour
	{
		[SerializeField]
		private LayerMask targetLayerMask;

		[SerializeField]
		private Objective objective;

		[SerializeField]
		private GameObject explosionEffect;

		[SerializeField]
		private Collider destructionCollider;

		[SerializeField]
		private bool usesTrigger = true;
		
		protected override void Awake()
		{
			base.Awake();
			
			// With no destruction collider, nothing is attached, so contact can never destroy this
			// object.
			if (destructionCollider != null)
			{
				if (usesTrigger)
				{
					var triggerDelegate = destructionCollider.gameObject.AddComponent<elbeRo.Physics.TriggerDelegate>();
					triggerDelegate.ignoreTrigger = false;
					triggerDelegate.targetLayerMask = targetLayerMask;
					// NotEditable keeps the relay added at runtime from being changed in the
					// Inspector.
					triggerDelegate.hideFlags = HideFlags.NotEditable;
					triggerDelegate.TriggerEnter += HandleDestructionTriggerEnter;
				}
				else
				{
					var collisionDelegate = destructionCollider.gameObject.AddComponent<elbeRo.Physics.CollisionDelegate>();
					collisionDelegate.targetLayerMask = targetLayerMask;
					collisionDelegate.hideFlags = HideFlags.NotEditable;
					collisionDelegate.CollisionEnter += HandleDestructionCollisionEnter;
				}
			}
		}

		private void HandleDestructionTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			DestroyObject();
		}

		private void HandleDestructionCollisionEnter(Collision coll)
		{
			DestroyObject();
		}

		private void DestroyObject()
		{
            AudioManager.Play("barrel", null);

            GameObjectPool.Instantiate(explosionEffect, null, transform.position, null, null);

            if (objective)
			{
				objective.SetCompleted();
			}

			// This runs last, after the explosion has been spawned at this object's position.
			gameObject.Destroy();
		}
	}
}
