using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show
{
	/// <summary>
	/// Turns its object towards the target each frame.
	/// </summary>
	public class LookAtObject : CachedMonoBehaviour
	{
		public GameObject target;

		protected virtual void LateUpdate()
		{
			if (target)
			{
				cachedTransform.LookAt(target.transform);
			}
		}
	}
}
