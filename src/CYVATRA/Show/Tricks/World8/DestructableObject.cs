/*
 * Destroys its own GameObject the first time something in targetLayerMask touches
 * destructionCollider. It plays a sound and a pooled explosion effect, and completes the objective
 * if the toucher is a player agent. usesTrigger chooses between a trigger hook and a collision
 * hook.
 */
using elbeRo.Audio;
using elbeRo.Physics;
using elbeRo.Pooling;
using UnityEngine;
using CYVATRA.Game;

namespace CYVATRA.Show.Tricks.World8
{
	public class DestructableObject: elbeRo.General.CachedMonoBehaviour
	{
		[SerializeField] private LayerMask targetLayerMask;
		[SerializeField] private Objective objective;
		[SerializeField] private GameObject explosionEffect;

		[SerializeField] private Collider destructionCollider;
		[SerializeField] private bool usesTrigger = true;

		protected override void Awake()
		{
			base.Awake();

			// With no destructionCollider, no hook is registered and this component never destroys
			// the object.
			if(destructionCollider != null)
			{
				// The collider must match the mode chosen here: it must be a trigger for
				// TriggerDelegate and solid for CollisionDelegate.
				if(usesTrigger)
				{
					TriggerDelegate triggerDelegate = destructionCollider.gameObject.AddComponent<TriggerDelegate>();
					triggerDelegate.ignoreTrigger = false;
					triggerDelegate.targetLayerMask = targetLayerMask;
					triggerDelegate.hideFlags = HideFlags.HideInInspector;
					triggerDelegate.TriggerEnter += HandleDestructionTriggerEnter;
				}
				else
				{
					CollisionDelegate collisionDelegate = destructionCollider.gameObject.AddComponent<CollisionDelegate>();
					collisionDelegate.targetLayerMask = targetLayerMask;
					collisionDelegate.hideFlags = HideFlags.HideInInspector;
					collisionDelegate.CollisionEnter += HandleDestructionCollisionEnter;
				}
			}
		}

		private void HandleDestructionTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			DestroyObject(otherCollider.gameObject);
		}

		private void HandleDestructionCollisionEnter(Collision coll)
		{
			DestroyObject(coll.gameObject);
		}

		private void DestroyObject(GameObject collidingObject)
		{
            // The sound and the effect play before the agent check, so any object in the mask sets
            // them off.
            AudioManager.Play("barrel");
			GameObjectPool.Instantiate(explosionEffect, null, transform.position);

			// Completion needs an IPlayerAgent on the touching GameObject itself. A child collider
			// whose agent sits on a parent does not complete the objective.
			if(objective && collidingObject != null)
			{
				IPlayerAgent character = collidingObject.gameObject.GetComponent<IPlayerAgent>();
				if(character != null)
				{
					objective.SetCompleted(character);
				}
			}

			// Destruction happens whether or not the objective was completed.
			Destroy(cachedGameObject);
		}
	}
}
