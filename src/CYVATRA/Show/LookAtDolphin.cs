using UnityEngine;
using CYVATRA.Game.Dolphin;
using elbeRo.Singleton;

namespace CYVATRA.Show
{
  [AddComponentMenu("CYVATRA/Show/LookAtDolphin")]
  public sealed class LookAtDolphin : elbeRo.General.CachedMonoBehaviour
  {
	void LateUpdate ()
	{
		Dolphin d = MonoBehaviourSingleton<Dolphin>.Instance;
		if (d != null)
		{
			// This replaces the current rotation each frame with one facing the dolphin. The
			// extra 180 degrees turns around the Y axis.
			cachedTransform.rotation = Quaternion.LookRotation(d.cachedTransform.position - cachedTransform.position) * Quaternion.Euler (0, 180, 0);
		}
	}
}
}
