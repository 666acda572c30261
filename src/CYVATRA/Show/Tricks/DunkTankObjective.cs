/*
 * Dunk tank objective whose trigger, once entered by anything on triggerlayer, starts the seated
 * person's drop. On entry it spawns the optional effect, fades the obstacle indicator over two
 * seconds, calls StartDrop, and destroys the trigger object so this happens once. The person gets
 * a back-reference in Awake and completes this objective at the end of its sequence. Destroying
 * the objective also destroys the person.
 */
using UnityEngine;
using elbeRo.Physics;
using CYVATRA.Game.Dolphin;
using CYVATRA.UI;
using elbeRo.Pooling;
using CYVATRA.Physics;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/DunkTankObjective")]
	public sealed class DunkTankObjective : Objective
	{
		#region Fields

		[SerializeField]
		private DunkTankPerson person;

		[SerializeField]
		private Collider dunkTankTrigger;

		[SerializeField]
		private LayerMask triggerlayer;

		[SerializeField]
		private GameObject triggerEffect;

		#endregion



		#region Methods
		
		protected override void Awake()
		{
			base.Awake();

			// Back-reference that DunkTankPerson uses to complete this objective when its sequence
			// ends.
			person.Objective = this;
						
			TriggerDelegate tg = dunkTankTrigger.gameObject.AddComponent<TriggerDelegate>();
			tg.ignoreTrigger = false;
			tg.targetLayerMask = triggerlayer;
			tg.TriggerEnter += HandleTriggerEnter;
		}

		private void OnDestroy()
		{
			if(person)
			{
				// The person may have been unparented while falling, so it is destroyed explicitly
				// here.
				Destroy(person.gameObject);
			}
		}

		private void HandleTriggerEnter (Collider thisCollider, Collider other)
		{
			if(triggerEffect)
			{
				GameObjectPool.Instantiate(triggerEffect, null, dunkTankTrigger.transform.position);
			}

			var obstacle = GetComponent<Obstacle>();
			if(obstacle != null && obstacle.indicator != null)
			{
				obstacle.indicator.FadeAndDestroy(2.0f);
			}
			
			person.StartDrop();

			Destroy(dunkTankTrigger.gameObject);
		}

		/// <summary>
		/// Effect position is the person if present. Otherwise it is the collider's bounds centre
		/// moved to the bounds' minimum z, and failing that the objective's own position.
		/// </summary>
		public override Vector3 GetEffectPosition ()
		{
			Vector3 pos = cachedTransform.position;


			if(person)
			{
				pos = person.cachedTransform.position;
			}
			else if(GetComponent<Collider>())
			{
				Bounds b = GetComponent<Collider>().bounds;
				pos = b.center;
				pos.z = GetComponent<Collider>().bounds.min.z;
			}
			
			return pos;
		}


		#endregion
	}
}
