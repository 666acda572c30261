namespace CYVATRA.Show
{
	using System;

	using UnityEngine;

	using elbeRo.Singleton;

	using Level;

	/// <summary>
	/// Singleton access for running shows.
	/// </summary>
	public class ShowRuntimeManager : AutoCreatedMonoBehaviourSingleton<ShowRuntimeManager>
	{
		#region Members

		public static event Action<ShowRuntime> OnShowStarted;
		public static event Action<ShowRuntime> OnShowStopped;

		/// <summary>
		/// Gets the currently active <see cref="ShowRuntime"/> or 
		/// <c>null</c> if no show is active.
		/// </summary>
		public static ShowRuntime CurrentShowRuntime
		{
			get
			{
				// Returns null when no show is running.
				return Instance.currentRuntimeBehaviour ? Instance.currentRuntimeBehaviour.Runtime : null;
			}
		}

		/// <summary>
		/// Only one show runs at a time; starting another replaces this reference without stopping
		/// the old one.
		/// </summary>
		private ShowRuntimeBehaviour currentRuntimeBehaviour;

		#endregion

		#region Methods

		/// <summary>
		/// Tries to get the show runtime behaviour from a specified show.
		/// </summary>
		/// <param name="show">The parent of the show runtime behaviour.</param>
		private static bool TryGetShowRuntimeBehaviour(ShowSettings show, out ShowRuntimeBehaviour showRuntime)
		{
			showRuntime = null;

			// Shows are matched by asset Id, not by reference.
			if(Instance.currentRuntimeBehaviour && Instance.currentRuntimeBehaviour.Runtime.ShowSettingsInstance.Id == show.Id)
			{
				showRuntime = Instance.currentRuntimeBehaviour;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tries to get the show runtime behaviour from a specified show runtime.
		/// </summary>
		/// <param name="showRuntime">The show runtime.</param>
		private static bool TryGetShowRuntimeBehaviour(ShowRuntime showRuntime, out ShowRuntimeBehaviour behaviour)
		{
			behaviour = null;

			// Matches only when the runtime is the current one; any other runtime finds nothing.
			if(Instance.currentRuntimeBehaviour && Instance.currentRuntimeBehaviour.Runtime == showRuntime)
			{
				behaviour = Instance.currentRuntimeBehaviour;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tries to get the runtime instance.
		/// </summary>
		/// <param name="show">The show.</param>
		public static bool TryGetShowRuntime(ShowSettings show, out ShowRuntime showRuntime)
		{
			showRuntime = null;
			ShowRuntimeBehaviour runtimeBehaviour = null;
			if(TryGetShowRuntimeBehaviour(show, out runtimeBehaviour) && runtimeBehaviour != null)
			{
				showRuntime = runtimeBehaviour.Runtime;
				return showRuntime != null;
			}

			return false;
		}

		/// <summary>
		/// Starts the show and automatically creates a <see cref="ShowRuntime"/> for the show if required.
		/// </summary>
		/// <param name="show">The show.</param>
		/// <param name="target">The target the show should be spawned on. E.g. <see cref="KingFreeLunchLevelController"/>.</param>
		public static ShowRuntime StartShow(ShowSettings show, PlayableLevelController target)
		{
			ShowRuntime result = null;

			if(show != null)
			{
				if(TryGetShowRuntime(show, out result) == false)
				{
					// The object is named after the show and placed under the manager so it is
					// easy to find in the hierarchy.
					var showRuntimeGo = new GameObject(show.name);
					showRuntimeGo.transform.parent = Instance.cachedTransform;

					var runtimeBehaviour = showRuntimeGo.AddComponent<ShowRuntimeBehaviour>();
					// Must be set before Initialize, because the start state already runs inside
					// that call and may look up CurrentShowRuntime.
					Instance.currentRuntimeBehaviour = runtimeBehaviour;

					runtimeBehaviour.Initialize(show, target);
					result = runtimeBehaviour.Runtime;

					// Fires only for newly created runtimes.
					if(OnShowStarted != null)
					{
						OnShowStarted(runtimeBehaviour.Runtime);
					}
				}
			}
			else
			{
				Debug.LogError("The specified show is null.", Instance);
			}

			return result;
		}

		/// <summary>
		/// Ends the current show.
		/// </summary>
		public static void CancelCurrentShow()
		{
			// Uses the object's truth test; cancelling does not destroy the behaviour, so the show
			// still has to be stopped.
			if(CurrentShowRuntime)
			{
				CurrentShowRuntime.CancelShow();
			}
		}

		/// <summary>
		/// Stops the current show.
		/// </summary>
		public static void StopCurrentShow()
		{
			// Logs an error when no show is running.
			StopShow(CurrentShowRuntime);
		}

		/// <summary>
		/// Stops a specified show.
		/// </summary>
		/// <param name="show">The run-time instance of the <see cref="ShowSettings"/> asset to be stopped.</param>
		public static bool StopShow(ShowSettings show)
		{
			ShowRuntimeBehaviour showRuntime = null;
            if (show != null)
			{
				if(TryGetShowRuntimeBehaviour(show, out showRuntime))
				{
					StopShow(showRuntime);
					return true;
				}
				else
				{
					Debug.LogError("The specified show asset has no runtime behaviour.", Instance);
				}
			}
			else
			{
				Debug.LogError("The specified show asset is null.", Instance);
			}

			return false;
		}

        /// <summary>
        /// Stops a specified show, given its runtime behaviour.
        /// </summary>
        /// <param name="showRuntime">Its runtime behaviour.</param>
		private static void StopShow(ShowRuntimeBehaviour showRuntime)
		{
			// Disabling stops Update before the listeners are told.
			showRuntime.enabled = false;

			if(OnShowStopped != null)
			{
				OnShowStopped(showRuntime.Runtime);
			}

			// Destroy takes effect at the end of the frame; the current reference is cleared at
			// once.
			if(showRuntime)
			{
				UnityEngine.Object.Destroy(showRuntime.cachedGameObject);
                Instance.currentRuntimeBehaviour = null;
			}
		}

        /// <summary>
        /// Stops a given show.
        /// </summary>
        /// <param name="showRuntime">The <see cref="ShowRuntime"/> that should be stopped.</param>
        /// <returns>true, if <paramref name="showRuntime"/> has been deactivated, false, otherwise.</returns>
		public static bool StopShow(ShowRuntime showRuntime)
		{
			ShowRuntimeBehaviour behaviour = null;
			if(TryGetShowRuntimeBehaviour(showRuntime, out behaviour))
			{
				StopShow(behaviour);
				return true;
			}
			else
			{
				Debug.LogError("The specified show runtime has no behaviour.", Instance);
			}

			return false;
		}
		#endregion
	}
}
