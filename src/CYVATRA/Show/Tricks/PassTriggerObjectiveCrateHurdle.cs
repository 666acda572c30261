namespace CYVATRA.Show.Tricks
{
	using CYVATRA.Game;
	using CYVATRA.Game.Dolphin;
	using UnityEngine;
	using elbeRo.General;
	using elbeRo.Physics;


	
	/// <summary>
	/// Completes an attached <see cref="Objective"/> when the user passes
	/// through the <see cref="GameObject"/> with an attached <see cref="Collider"/>.
	/// <para>
	/// Optionally use a separation normal to set the direction in which <see cref="Objective"/> preogress can come in from.
	/// </para>
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/PassTriggerObjectiveCrateHurdle")]
	public sealed class PassTriggerObjectiveCrateHurdle : CachedMonoBehaviour
	{
		/// <summary>
		/// This normal will calculate above and below to determine that the player went through
		/// <para>
		/// If Vector3.up, only from below triggers
		/// </para>
		/// <para>
		/// If Vector3.down, only from above triggers
		/// </para>
		/// <para>
		/// Takes rotation into account (This value is local)
		/// </para>
		/// </summary>
		[SerializeField]
		private Vector3 separationNormal;
		/// <summary>
		/// Whether the objective is taken from the parent instead of this object.
		/// </summary>
		public bool ParentObjective;
		/// <summary>
		/// The player trigger.
		/// </summary>
		[SerializeField]
		private Collider playerTrigger;
		/// <summary>
		/// The player trigger layer mask.
		/// </summary>
		[SerializeField]
		private LayerMask playerTriggerLayerMask;
		/// <summary>
		/// The value of the dot when the player enters
		/// </summary>
		private float enterDistance;

		/// <summary>
		/// The objective.
		/// </summary>
		private Objective objective;
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			
			if(ParentObjective)
                this.objective = base.transform.parent.GetComponent<Objective>();
			else
				this.objective = base.GetComponent<Objective>();
			
			if (this.playerTrigger != null)
			{
				// Events come from a separate collider through an added TriggerDelegate filtered
				// by playerTriggerLayerMask, not from this object's own trigger callbacks.
				var playerTriggerDelegate = this.playerTrigger.gameObject.AddComponent<TriggerDelegate>();
				playerTriggerDelegate.ignoreTrigger = false;
				playerTriggerDelegate.targetLayerMask = this.playerTriggerLayerMask;
				playerTriggerDelegate.hideFlags = HideFlags.HideInInspector;
				playerTriggerDelegate.TriggerEnter += this.PlayerEntered;
				playerTriggerDelegate.TriggerExit += this.PlayerExit;
			}
		}

		/// <summary>
		/// Players the entered.
		/// </summary>
		/// <param name='thisCollider'>
		/// This collider.
		/// </param>
		/// <param name='other'>
		/// Other.
		/// </param>
		private void PlayerEntered(Collider thisCollider, Collider other)
		{
            if (this.objective && this.objective.IsActive)
            {
                var dolphinController = other.gameObject.GetComponent<IPlayerAgent>();
				if (dolphinController != null)
				{
					// Measured from the delegate collider's bounds centre, not this object's
					// position; unlike PassTriggerObjective, a PhysicsBall does not count.
					this.enterDistance = Vector3.Dot(other.transform.position - thisCollider.bounds.center, this.cachedTransform.TransformDirection(this.separationNormal));
				}
            }
		}

		/// <summary>
		/// Players the exit.
		/// </summary>
		/// <param name='thisCollider'>
		/// This collider.
		/// </param>
		/// <param name='other'>
		/// Other.
		/// </param>
		private void PlayerExit(Collider thisCollider, Collider other)
		{
			if (this.objective && this.objective.IsActive)
			{
				var dolphinController = other.gameObject.GetComponent<IPlayerAgent>();
				
				if (dolphinController != null)
				{
					var distanceCalc = Vector3.Dot(other.transform.position - thisCollider.bounds.center, this.cachedTransform.TransformDirection(this.separationNormal));
					
					// Opposite signs mean the player crossed the plane through the collider's
					// centre.
					if (Mathf.Sign(distanceCalc) != Mathf.Sign(this.enterDistance))
					{
						this.objective.SetCompleted(dolphinController);
						base.gameObject.BroadcastMessage("OnPassTriggerObjective", other.gameObject, SendMessageOptions.DontRequireReceiver);
                        other.gameObject.BroadcastMessage("OnPassTriggerObjective", base.gameObject, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
