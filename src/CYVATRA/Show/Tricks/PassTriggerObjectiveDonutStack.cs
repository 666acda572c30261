namespace CYVATRA.Show.Tricks
{
	using CYVATRA.Game;
	using CYVATRA.Game.Dolphin;
	using UnityEngine;
	
	/// <summary>
	/// Version of the <see cref="PassTriggerObjective"/> that lets the player drift a bit before completing
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/PassTriggerObjectiveDonutStack")]
	public sealed class PassTriggerObjectiveDonutStack : PassTriggerObjective
	{
		/// <summary>
		/// Raises the trigger enter event.
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		protected override void OnTriggerEnter(Collider other)
		{
			if (this.objective && this.objective.IsActive)
			{
				var playerAgent = other.gameObject.GetComponent<IPlayerAgent>();
				
				// The first entry side is kept until an exit on the same side resets it to zero,
				// so leaving and re-entering briefly does not change which side counts as the
				// start.
				if (playerAgent != null && this.enterDistance == 0.0f)
				{
					// Only IPlayerAgent objects count here; PhysicsBall contacts are ignored.
					this.enterDistance = Vector3.Dot(other.transform.position - this.GetComponent<Collider>().bounds.center, this.cachedTransform.TransformDirection(this.separationNormal));
				}
			}
		}

		/// <summary>
		/// Raises the trigger exit event.
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		protected override void OnTriggerExit(Collider other)
		{
			if (this.objective && this.objective.IsActive)
			{
				var playerAgent = other.gameObject.GetComponent<IPlayerAgent>();
				if (playerAgent != null)
				{
					var distanceCalc = Vector3.Dot(other.transform.position - this.GetComponent<Collider>().bounds.center, this.cachedTransform.TransformDirection(this.separationNormal));
					
					if (Mathf.Sign(distanceCalc) != Mathf.Sign(this.enterDistance))
					{
						this.objective.SetCompleted(playerAgent);
						base.gameObject.BroadcastMessage("OnPassTriggerObjective", other.gameObject, SendMessageOptions.DontRequireReceiver);
                        other.gameObject.BroadcastMessage("OnPassTriggerObjective", base.gameObject, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						// Leaving on the entry side clears the stored side so the next entry
						// records a fresh one.
						this.enterDistance = 0.0f;
					}
				}
			}
		}
	}
}
