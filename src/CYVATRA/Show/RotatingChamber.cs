/*
 * Swings the chamber back and forth about its local z axis and completes the sibling Objective
 * whenever a trigger exit leaves no collectible coins beneath it.
 */
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using CYVATRA.Show.Tricks;
using UnityEngine;

namespace CYVATRA.Show
{
	public sealed class RotatingChamber : elbeRo.General.CachedMonoBehaviour
	{
		[SerializeField]
		private float rotationSpeed = 1f;

		[SerializeField]
		private float rotationArc = 180f;

		private float timePassed;

		private Objective objective;
		
		private void Start()
		{
			objective = GetComponent<Objective>();
		}

		private void Update()
		{
			timePassed += Time.deltaTime * rotationSpeed;
			// Sine keeps the angle within ±rotationArc degrees; with the default 180 it swings a
			// half-turn each way.
			base.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Sin(timePassed) * rotationArc);
		}

		private void OnTriggerExit()
		{
			if (GetComponentsInChildren<AbstractCollectibleCoin>().Length == 0)
			{
				objective.SetCompleted(Dolphin.Instance);
			}
		}
	}
}
