/*
 * Builds and tears down the scene objects of a multiplayer trickset. InstantiateTricksetInternal
 * spawns one object under TricksetRoot for each element that has a prefab, adjusts its obstacle
 * and buoyancy, and records it in trickInstances. DestroyTricksetInternal schedules a delayed
 * destroy for each recorded object and waits until the tracked routines finish. IsDestroyed is
 * read from that shared list. Activate turns on target indicators and, when the main camera has a
 * FollowPan, makes the dolphin physical and the ghost kinematic.
 */
using System.Collections.Generic;
using elbeRo.General;
using CYVATRA.Multiplayer.Level;
using UnityEngine;
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Multiplayer.Level
{
	public class MultiplayerTricksetRuntime : CYVATRA.Show.Tricks.AbstractTricksetRuntime
	{
		#region Variables

		private readonly List<GameObject> trickInstances = new List<GameObject>();

		#endregion

		#region Properties

		public override bool ShouldSpawnBonusFish { get { return false; } }

		/// <summary>
		/// Gets a value indicating whether this instance is destroyed.
		/// </summary>
		/// <value><c>true</c> if this instance is destroyed; otherwise, <c>false</c>.</value>
		public override bool IsDestroyed
		{
			get { return trickInstances.Count == 0; }
		}

		#endregion

        #region Constructors

        public MultiplayerTricksetRuntime(MultiplayerTrickset trickset) : base(trickset) { }

        #endregion

		#region Abstraction

		/// <summary>
		/// Instantiates the trickset.
		/// </summary>
		/// <param name="tween">If set to <c>true</c> tween.</param>
		/// <param name="onComplete">On complete.</param>
		protected override System.Collections.IEnumerator InstantiateTricksetInternal(bool tween, System.Action onComplete)
		{
			// Requests teardown of earlier instances, untweened and with zero delay, before new
			// ones are added to the list.
			DestroyTricks(false, 0f);

			int count = Trickset.TrickPrefabs.Count;

			for(int i = 0; i < count; i++)
			{
				CYVATRA.Show.Tricks.TricksetElement tricksetElement = Trickset.TrickPrefabs[i];

				// An element without a prefab only logs a warning and the loop goes on, so
				// trickInstances can end up shorter than TrickPrefabs.
				if(tricksetElement.Prefab)
				{
					GameObject trickInstance = SpawnTrick(tricksetElement);
					trickInstances.Add(trickInstance);

					CYVATRA.Show.Tricks.AbstractPhysicsObstacle apo = trickInstance.GetComponentInChildren<CYVATRA.Show.Tricks.AbstractPhysicsObstacle>();

					if(apo)
					{
						// The obstacle gets the same position, rotation and scale that SpawnTrick
						// gave the instance.
						apo.Initialize(tricksetElement.Position, tricksetElement.Rotation, tricksetElement.Scale);
					}

					// Buoyancy scaling and the OnCreate broadcast happen only in play mode;
					// outside it, objects are just spawned and initialized.
					if(Application.isPlaying)
					{
						// Adjust buoyancy
						var buoyancies = trickInstance.GetComponentsInChildren<CYVATRA.Physics.Buoyancy>(true);

						for (int j = 0, c = buoyancies.Length; j < c; j++)
						{
							var buoyancy = buoyancies[j];
							// Mass and volume are both multiplied by Scale.x only, so their ratio
							// is kept; with Scale.x 2, a mass of 10 becomes 20 and the volume
							// doubles.
							buoyancy.GetComponent<Rigidbody>().mass *= tricksetElement.Scale.x;
							buoyancy.volume *= tricksetElement.Scale.x;
						}

						// DontRequireReceiver lets children that have no OnCreate method pass
						// without an error.
						trickInstance.BroadcastMessage("OnCreate", tween, SendMessageOptions.DontRequireReceiver);
					}
				}
				else
				{
                    Debug.LogWarning("Trickset Prefab at index " + i + " is null: " + Trickset.name, Trickset);
				}
			}
            
            // Waits one frame before reporting completion.
            yield return null;

            if (onComplete != null)
                onComplete();
		}

		/// <summary>
		/// Spawns the trick.
		/// </summary>
		/// <returns>The spawned trick.</returns>
		private GameObject SpawnTrick(CYVATRA.Show.Tricks.TricksetElement trick)
		{
			GameObject go = GameObject.Instantiate(trick.Prefab, trick.Position, trick.Rotation, TricksetRoot);
			go.transform.localScale = trick.Scale;
			return go;
		}

		/// <summary>
		/// Destroys the trickset.
		/// </summary>
		/// <param name="tween">If set to <c>true</c> tween.</param>
		/// <param name="time">Time.</param>
		/// <param name="onComplete">On complete.</param>
		protected override System.Collections.IEnumerator DestroyTricksetInternal(bool tween, float time, System.Action onComplete)
		{
			// When the list is already empty, the routine ends at once and onComplete is never
			// invoked.
			if(!IsDestroyed)
			{
				// Remove null instances
				trickInstances.RemoveAll((GameObject o) => { return o == null; });

				// Holds the pending delayed-destroy routines; each one removes itself when its job
				// completes.
				List<elbeRo.General.Coroutine> routines = new List<elbeRo.General.Coroutine>();

				// Destroy tricks with delay
				for(int i = trickInstances.Count-1; i >= 0; i--)
				{
					GameObject go = trickInstances[i];
					if(!go) continue;

					float t = 0f;

					if(tween)
					{
						Show.Tricks.Obstacle[] obst = go.GetComponentsInChildren<Show.Tricks.Obstacle>(true);

						for(int j = obst.Length-1; j >= 0; j--)
						{
							Show.Tricks.Obstacle o = obst[j];
							// The delay is the longest FadeDelay of the obstacles, but at least
							// time: fade delays 0.5 and 1.2 with time 1 give 1.2.
							t = Mathf.Max(t, o.FadeDelay);
							o.FadeAndDestroy(false);
						}
					}

					// Destroy at least after set time, or last element
					float delay = Mathf.Max(t, time);

					// Removing the object from trickInstances here is what eventually makes
					// IsDestroyed true.
					var routine = elbeRo.General.Coroutine.WaitForSeconds(delay, () =>
					{
						trickInstances.Remove (go);
						GameObject.Destroy(go);
					});

					// Runs whether or not the routine was killed, so a killed routine also ends
					// the wait below.
					routine.OnJobComplete += (bool wasKilled) =>
					{
						if(routines.Contains(routine))
							routines.Remove(routine);
					};

					// A routine not running at this point is never tracked, so the wait does not
					// include it.
					if(routine != null && routine.IsRunning)
						routines.Add(routine);
				}

				// Wait until remaining coroutines are finished
				while(routines.Count > 0)
					yield return null;

				if(onComplete != null)
					onComplete();
			}
		}
		#endregion

		#region Public Functions

		public override void Activate(float audienceTimeBonus)
		{
			base.Activate(audienceTimeBonus);

            // Turns on every target indicator found under the trickset root.
            var taps = TricksetRoot.GetComponentsInChildren<CYVATRA.UI.AddTargetIndicator>();
            for (int i = 0; i < taps.Length; i++)
                taps[i].Activate();

            // Reset the physics state when the main camera has a follow pan component
            var followPan = UnityEngine.Camera.main.GetComponent<FollowPan>();
            if(followPan != null)
            {
                // Enable buoyancy again for dolphin
                Dolphin.Instance.Buoyancy.EnableBuoyancy = true;
                Dolphin.Instance.Buoyancy.Reset();
                Dolphin.Instance.BendController.Reset();
                // The dolphin is made dynamic with gravity, while the ghost below is made
                // kinematic without gravity and buoyancy.
                Dolphin.Instance.CachedRigidbody.useGravity = true;
                Dolphin.Instance.CachedRigidbody.isKinematic = false;

                // Disable buoyancy for ghost
                Ghost.Instance.Buoyancy.EnableBuoyancy = false;
                Ghost.Instance.Buoyancy.Reset();
                Ghost.Instance.BendController.Reset();
                Ghost.Instance.CachedRigidbody.useGravity = false;
                Ghost.Instance.CachedRigidbody.isKinematic = true;
            }
        }

        public override CYVATRA.Show.Tricks.AudienceBonusData GetAudienceBonus()
		{
			// Always passes time zero to the trickset's own bonus lookup.
			return Trickset.GetAudienceBonus(0f);
		}

		#endregion
	}
}
