using UnityEngine;

namespace CYVATRA.Tricks.World8
{
	/// <summary>
	/// Counts balls leaving the trigger on the side opposite to where they entered; completes the
	/// objective once the count reaches numberOfBallsNeeded.
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/MultiplePassTriggerObjective")]
	public sealed class MultiplePassTriggerObjective : PassTriggerObjective
	{

		[SerializeField]
		private int numberOfBallsNeeded = 1;		

		private int numberOfBalls = 0;

		private GameObject lastSuccessfulBall;

		public bool IsLastBall()
		{
			// True while the next counted pass would complete the objective, e.g. needed 3 and 2
			// counted gives true.
			return ((this.numberOfBalls+1) == this.numberOfBallsNeeded);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// Reset so a re-enabled objective starts counting from zero.
			this.numberOfBalls = 0;
			this.lastSuccessfulBall = null;
		}

		protected override void OnTriggerExit(Collider other)
		{					
			// do nothing when there is no objective or it's no longer active
			if (!this.objective || !this.objective.IsActive)
			{
				return;
			}

			// if we can't test the tag, or the tag matches
			if (string.IsNullOrEmpty(this.targetTag) || other.CompareTag(this.targetTag))
			{																
				float exitDistance = this.CalculateDistance(other.transform.position, this.GetComponent<Collider>().bounds.center);

				// if we exited the collider on the correct side
				// AND
				// IF this balls hasn't triggered already the objective
				if (Mathf.Sign(exitDistance) != Mathf.Sign(this.enterDistance) && (this.lastSuccessfulBall != other.gameObject))
				{					
					// Only the most recent ball is remembered, so ball A, B, A counts three
					// passes.
					numberOfBalls++;

					// hold last ball
					this.lastSuccessfulBall = other.gameObject;
					
					// in any case, broadcast a specific message, so that the target object is aware of the pass
					if (this.numberOfBalls == this.numberOfBallsNeeded)
					{
						// Fires only on the exact match, so passes beyond the target do not
						// complete it again.
						this.objective.SetCompleted();
					}

					this.gameObject.BroadcastMessage("OnPassTriggerObjective", other.gameObject, SendMessageOptions.DontRequireReceiver);
					other.gameObject.BroadcastMessage("OnPassTriggerObjective", this.gameObject, SendMessageOptions.DontRequireReceiver);
				}						
			}																								
		}		
	}
}
