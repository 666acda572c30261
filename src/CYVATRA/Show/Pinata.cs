/*
 * Removes one section of the piñata per body-objective hit and spawns a pooled hit effect where
 * that section was. With 1 hit left the left mesh goes, with 0 the centre and then the right;
 * other counts remove nothing.
 */
using elbeRo.General;
using elbeRo.Pooling;
using UnityEngine;

namespace CYVATRA.Show
{
	[AddComponentMenu("CYVATRA/Show/Objective/Pinata")]
	public sealed class Pinata : CachedMonoBehaviour
	{
		[SerializeField]
		private GameObject hitEffect;

		[SerializeField]
		private GameObject meshLeft;

		[SerializeField]
		private GameObject meshCenter;

		[SerializeField]
		private GameObject meshRight;

		private void OnHitBodyObjective(int hitsLeft)
		{
			// Without a hit effect assigned, nothing happens at all, mesh removal included.
			if ((bool)hitEffect)
			{
				Vector3 position = cachedTransform.position;
				switch (hitsLeft)
				{
				case 1:
					if ((bool)meshLeft)
					{
						position = meshLeft.transform.position;
						UnityEngine.Object.Destroy(meshLeft);
					}
					break;
				case 0:
					if ((bool)meshCenter)
					{
						position = meshCenter.transform.position;
						UnityEngine.Object.Destroy(meshCenter);
						if ((bool)meshRight)
						{
							UnityEngine.Object.Destroy(meshRight);
						}
					}
					break;
				}
				// For any other count, or a section already gone, the effect spawns at the
				// piñata's own position.
				GameObjectPool.Instantiate(hitEffect, null, position, Quaternion.identity, null);
			}
		}
	}
}
