/*
 * Scores a shot by whichever of two targets, low or high, an object passes through, each with its
 * own description key and point value. Awake attaches a pass-trigger component to each assigned
 * target, and the matching handler stores that target's values, notifies the passing object, then
 * completes the objective. GetPoints, GetLocalizedDescription and GetEffectPosition report
 * whatever the last pass stored; before any pass the points are 0.
 */
using elbeRo.Localization;
using elbeRo.Physics;
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using CYVATRA.Show.Tricks;
using UnityEngine;

namespace CYVATRA.Show
{
	[AddComponentMenu("CYVATRA/Show/Objective/Price Wall Objective")]
	public sealed class PriceWallObjective : Objective
	{
		[SerializeField]
		private GameObject targetLow;

		[SerializeField]
		private string descriptionLow = string.Empty;

		[SerializeField]
		private int pointsLow = 200;

		[SerializeField]
		private GameObject targetHigh;

		[SerializeField]
		private string descriptionHigh = string.Empty;

		[SerializeField]
		private int pointsHigh = 500;

		/// <summary>
		/// -1 sets every layer bit, so by default objects on any layer count.
		/// </summary>
		[SerializeField]
		private LayerMask targetLayer = -1;

		private string currentDescription;

		private int currentPoints;

		private Vector3 currentEffectPosition;

		protected override void Awake()
		{
			base.Awake();
			if ((bool)targetLow)
			{
				TriggerPassDelegate triggerPassDelegate = targetLow.AddComponent<TriggerPassDelegate>();
				triggerPassDelegate.hideFlags = HideFlags.HideInInspector;
				triggerPassDelegate.separationNormal = Vector3.left;
				triggerPassDelegate.layerMask = targetLayer;
				triggerPassDelegate.OnTriggerPassed += HandleTriggerPassedEvent_Low;
			}
			if ((bool)targetHigh)
			{
				TriggerPassDelegate triggerPassDelegate2 = targetHigh.AddComponent<TriggerPassDelegate>();
				triggerPassDelegate2.hideFlags = HideFlags.HideInInspector;
				triggerPassDelegate2.separationNormal = Vector3.left;
				triggerPassDelegate2.layerMask = targetLayer;
				triggerPassDelegate2.OnTriggerPassed += HandleTriggerPassedEvent_High;
			}
		}

		internal override int GetPoints()
		{
			return currentPoints;
		}

		internal override string GetLocalizedDescription()
		{
			return Localizer.Get(currentDescription, null);
		}

		public override Vector3 GetEffectPosition()
		{
			return currentEffectPosition;
		}

		private void HandleTriggerPassedEvent_Low(Collider trigger, Collider otherCollider)
		{
			currentDescription = descriptionLow;
			currentPoints = pointsLow;
			currentEffectPosition = trigger.bounds.center;
			// Sent to the passing object and its children; PhysicsBall answers
			// OnPassTriggerObjective by deactivating and removing itself. DontRequireReceiver lets
			// objects without a handler pass silently.
			otherCollider.gameObject.BroadcastMessage("OnPassTriggerObjective", base.gameObject, SendMessageOptions.DontRequireReceiver);
			// Values are stored first so the overrides already return this target's data when
			// SetCompleted runs.
			SetCompleted(Dolphin.Instance);
		}

		private void HandleTriggerPassedEvent_High(Collider trigger, Collider otherCollider)
		{
			currentDescription = descriptionHigh;
			currentPoints = pointsHigh;
			currentEffectPosition = trigger.bounds.center;
			otherCollider.gameObject.BroadcastMessage("OnPassTriggerObjective", base.gameObject, SendMessageOptions.DontRequireReceiver);
			SetCompleted(Dolphin.Instance);
		}
	}
}
