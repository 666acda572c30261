namespace CYVATRA.Show.Tricks
{
	using CYVATRA.Game;
	using CYVATRA.Game.Dolphin;
	using UnityEngine;
	using elbeRo.General;
	
	/// <summary>
	/// Completes an attached <see cref="Objective"/> when the user passes
	/// through the <see cref="GameObject"/> with an attached <see cref="Collider"/>.
	/// <para>
	/// Optionally use a separation normal to set the direction in which <see cref="Objective"/> preogress can come in from.
	/// </para>
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/PassTriggerObjective")]
	public class PassTriggerObjective : CachedMonoBehaviour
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
		protected Vector3 separationNormal;
		/// <summary>
		/// The objective that is done when passing the trigger volume.
		/// <para>
		/// If null will attempt to find one attached to this or in hierarchy
		/// </para>
		/// </summary>
		[SerializeField]
		protected Objective objective;
		/// <summary>
		/// Calculate ignoring X
		/// </summary>
		[SerializeField]
		protected bool ignoreX;

		/// <summary>
		/// Calculate ignoring Y
		/// </summary>
		[SerializeField]
		protected bool ignoreY;

		/// <summary>
		/// Calculate ignoring Z
		/// </summary>
		[SerializeField]
		protected bool ignoreZ;
		/// <summary>
		/// The value of the dot when the player enters
		/// </summary>
		protected float enterDistance;
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			
			// A serialized objective takes priority; otherwise this object, then its parents, are
			// searched.
			if (!this.objective)
			{
				this.objective = GetComponent<Objective>();
				
				if (!this.objective)
				{
					this.objective = GetComponentInParent<Objective>();
				}
			}
		}

		/// <summary>
		/// Raises the trigger enter event.
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		protected virtual void OnTriggerEnter(Collider other)
		{
			if (this.objective && this.objective.IsActive)
			{
				var playerAgent = other.gameObject.GetComponent<IPlayerAgent>();
				
				if (playerAgent == null)
				{
					// A PhysicsBall stands in for the player through its TriggerAgent, so ball
					// contacts count like player contacts.
					var pb = other.gameObject.GetComponent<PhysicsBall>();
					
					if (pb)
					{
						playerAgent = pb.TriggerAgent;
					}
				}

				if (playerAgent != null)
				{
					// The signed side at entry is stored; only the most recent entry is kept, so
					// one player at a time is tracked.
					this.enterDistance = this.CalculateDistance(other.transform.position, this.GetComponent<Collider>().bounds.center);
				}
			}
		}

		/// <summary>
		/// Raises the trigger exit event.
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		protected virtual void OnTriggerExit(Collider other)
		{
			if (this.objective && this.objective.IsActive)
			{
				var playerAgent = other.gameObject.GetComponent<IPlayerAgent>();
				
				if (playerAgent == null)
				{
					var pb = other.gameObject.GetComponent<PhysicsBall>();
					
					if (pb)
					{
						playerAgent = pb.TriggerAgent;
					}
				}

				if (playerAgent != null)
				{
					var distanceCalc = this.CalculateDistance(other.transform.position, this.GetComponent<Collider>().bounds.center);
					
					// Completion needs entry and exit on opposite sides of the plane. Mathf.Sign
					// returns 1 for 0, so a position exactly on the plane counts as the positive
					// side.
					if (Mathf.Sign(distanceCalc) != Mathf.Sign(this.enterDistance))
					{
						this.objective.SetCompleted(playerAgent);
						// Both the trigger hierarchy and the passing object receive
						// OnPassTriggerObjective; receivers are optional.
						base.gameObject.BroadcastMessage("OnPassTriggerObjective", other.gameObject, SendMessageOptions.DontRequireReceiver);
                        other.gameObject.BroadcastMessage("OnPassTriggerObjective", base.gameObject, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
		
		/// <summary>
		/// Calculates the distance between the given position and this object's collider
		/// </summary>
		/// <returns>
		/// The distance.
		/// </returns>
		/// <param name='player'>
		/// Player position.
		/// </param>
		/// <param name='trick'>
		/// The trick position.
		/// </param>
		protected virtual float CalculateDistance(Vector3 player, Vector3 trick)
		{
			if (this.ignoreX)
			{
				player.x = 0;
				trick.x = 0;
			}
			
			if (this.ignoreY)
			{
				player.y = 0;
				trick.y = 0;
			}
			
			if (this.ignoreZ)
			{
				player.z = 0;
				trick.z = 0;
			}
			
			// Signed distance along the world-space normal, e.g. normal up and player 2 units
			// below centre gives -2. A zero normal always gives 0, so no pass ever completes.
			return Vector3.Dot(player - trick, this.cachedTransform.TransformDirection(this.separationNormal));
		}
	}
}
