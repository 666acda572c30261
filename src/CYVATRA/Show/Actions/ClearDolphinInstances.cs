using System.Collections.Generic;
using elbeRo.Pooling;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	public class ClearDolphinInstances : AbstractShowAction
	{
		#region Public Methods
		/// <summary>
		/// Hands the first child of every spawn point back to the pool; a spawn point with no child
		/// is skipped.
		/// </summary>
		public override void OnStateEnter() {
			base.OnStateEnter();
			List<SpawnPosition> spawnpoints = MonoBehaviourSingleton<ShowData>.Instance.Spawnpoints;
			for(int i = 0; i < spawnpoints.Count; i++) {
				SpawnPosition spawnPosition = spawnpoints[i];
				if(spawnPosition.transform.childCount > 0) {
					Transform dolphin = spawnpoints[i].transform.GetChild(0);
					GameObjectPool.ReturnToPool(dolphin.gameObject);
				}
			}
		}
		#endregion
	}
}
