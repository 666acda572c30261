/*
 * Counts objects that pass all the way through this trigger and completes the objective once
 * numberOfBallsNeeded passes are counted. The exit side is compared with enterDistance, which
 * comes from the base class. Each counted pass broadcasts OnPassTriggerObjective, even when it
 * does not complete the objective.
 */
using CYVATRA.Game;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/MultiplePassTriggerObjective")]
	public sealed class MultiplePassTriggerObjective : PassTriggerObjective
	{
		[SerializeField] private int numberOfBallsNeeded = 1;
		
		private int numberOfBalls = 0;
		/// <summary>
		/// Holds the object counted last, so the same object cannot count twice in a row. Once a
		/// different object has passed in between, it can count again.
		/// </summary>
		private GameObject lastSuccessfulBall = null;
		
		public bool IsLastBall()
		{
			// True when the next counted pass will complete the objective. For example, with 3
			// needed and 2 counted, 2 + 1 == 3.
			return numberOfBalls + 1 == numberOfBallsNeeded;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// Enabling resets the count, so passes made before the object was disabled are lost.
			numberOfBalls = 0;
			lastSuccessfulBall = null;
		}

		protected override void OnTriggerExit(Collider other)
		{
			if(objective && objective.IsActive)
			{
				IPlayerAgent playerAgent = other.gameObject.GetComponent<IPlayerAgent>();
                if(playerAgent == null)
                {
                    // A ball without its own agent is credited to its TriggerAgent.
                    PhysicsBall physicsBall = other.gameObject.GetComponent<PhysicsBall>();
                    if(physicsBall)
                        playerAgent = physicsBall.TriggerAgent;
                }

				if(playerAgent != null)
				{
					float distance = CalculateDistance(other.transform.position, GetComponent<Collider>().bounds.center);

					// A pass counts only when the exit distance has the opposite sign from the
					// entry distance, meaning the object left on the other side from where it
					// entered.
					if(Mathf.Sign(distance) != Mathf.Sign(enterDistance) && lastSuccessfulBall != other.gameObject)
					{
						numberOfBalls ++;
						lastSuccessfulBall = other.gameObject;

						// The test is equality, so passes beyond the needed count do not complete
						// the objective again.
						if(numberOfBalls == numberOfBallsNeeded)
							objective.SetCompleted(playerAgent);

						gameObject.BroadcastMessage("OnPassTriggerObjective", other.gameObject, SendMessageOptions.DontRequireReceiver);
						other.gameObject.BroadcastMessage("OnPassTriggerObjective", gameObject, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
