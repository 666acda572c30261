/*
 * Floating donut whose buoyancy grows with the number of donuts stacked on it. A TriggerDelegate
 * on the stack trigger reports colliders on triggerlayer. Any that have both a DonutStack and an
 * Objective among their parents are recorded and watched for completion. Buoyancy volume is kept
 * at one plus the count above. An optional indicator is hidden once this donut's own objective
 * completes, and otherwise shows only when a donut above leaves without being completed and none
 * remain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using elbeRo.Physics;
using CYVATRA.Physics;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/DonutStack")]
	public sealed class DonutStack : elbeRo.General.CachedMonoBehaviour
	{
		#region Fields

		[SerializeField]
		private Collider stackTigger;

		[SerializeField]
		private LayerMask triggerlayer;


		private List<Objective> donutsAbove = new List<Objective>();
		
		private GameObject indicatorInstance;
		
		private Buoyancy buoyancy;
		
		private Objective objective;


		#endregion



		#region Properties

		#endregion



		#region Methods

		protected override void Awake ()
		{
			base.Awake ();

			if(stackTigger != null)
			{
				var tg = stackTigger.gameObject.AddComponent<TriggerDelegate>();
				tg.ignoreTrigger = false;
				tg.targetLayerMask = triggerlayer;
				tg.hideFlags = HideFlags.NotEditable;
				tg.TriggerEnter += FoundDonut;
				tg.TriggerExit += LostDonut;
			}
			
			
			objective = GetComponentInParent<Objective>();
			// Awake assumes an Objective exists on this object or a parent.
			objective.onObjectiveCompleted += HandleObjectiveCompleted;
			
			buoyancy = GetComponent<Buoyancy>();
		}

		private void HandleObjectiveCompleted (Objective o)
		{
			// Unsubscribing on first completion makes the indicator hide run only once.
			objective.onObjectiveCompleted -= HandleObjectiveCompleted;
			
			if(indicatorInstance != null)
			{
				indicatorInstance.SetActive(false);
			}
		}

		private void FoundDonut (Collider thisCollider, Collider other)
		{
			DonutStack stack = other.gameObject.GetComponentInParent<DonutStack>();
			Objective o = other.gameObject.GetComponentInParent<Objective>();
			if(stack && o)
			{
				o.onObjectiveCompleted += HandleDonutAboveCompleted;
				donutsAbove.Add(o);
				// Each donut above adds one unit of volume. With two donuts resting on top, the
				// volume is 3.
				buoyancy.volume = donutsAbove.Count+1;
			}
		}
		/// <summary>
		/// The parameter refers to the donut above and hides the objective field inside this
		/// method. The method is called both when that donut completes and when it leaves the
		/// trigger.
		/// </summary>
		private void HandleDonutAboveCompleted (Objective objective)
		{
			if(donutsAbove.Contains(objective))
			{
				donutsAbove.Remove(objective);
				
				// A donut that left by completing does not change the indicator. Only a departure
				// without completion updates it.
				if(indicatorInstance != null && !objective.IsCompleted)
				{
					indicatorInstance.SetActive(donutsAbove.Count == 0);
				}
				
				buoyancy.volume = donutsAbove.Count+1;		
			}
		}
		private void LostDonut (Collider thisCollider, Collider other)
		{
			DonutStack stack = other.gameObject.GetComponentInParent<DonutStack>();
			Objective o = other.gameObject.GetComponentInParent<Objective>();
			if(stack && o)
			{
				HandleDonutAboveCompleted(o);
			} 
		}
		
		/// <summary>
		/// Takes the given indicator object and hides it straight away.
		/// </summary>
		private void InitIndicator(GameObject indicator)
		{
			indicatorInstance = indicator;
			indicatorInstance.SetActive(false);
		}

		#endregion
	}
}
