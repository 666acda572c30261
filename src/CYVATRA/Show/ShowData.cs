/*
 * Scene-level holder of the show's spawn positions and spotlights; it looks up a spawn point by
 * side and switches all spotlights together.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Attributes;
using elbeRo.Singleton;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Show
{
	public class ShowData : WeakMonoBehaviourSingleton<ShowData>
	{
		#region Variables
		[SerializeField]
		private List<SpawnPosition> spawnpoints;
		[SerializeField]
		private List<Spotlight> spotlights;
		#endregion
		#region Properties
		public List<SpawnPosition> Spawnpoints {
			get {
				return spawnpoints;
			}
		}
		#endregion
		#region Public Methods
		public Transform GetSpawnpoint(Side side) {
			// Returns the first spawn point with that side; with no match, Find yields null and
			// reading transform throws.
			return spawnpoints.Find(s => s.side == side).transform;
		}

		public void SetSpotlightsEnabled(bool enabled) {
			for(int i = 0; i < spotlights.Count; i++) {
				spotlights[i].LightEnabled = enabled;
			}
		}
		#endregion
	}
}
