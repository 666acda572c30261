using UnityEngine;
using CYVATRA.Game.Dolphin;

[AddComponentMenu("CYVATRA/Show/LookAtDolphin")]
public sealed class LookAtDolphin : CachedMonoBehaviour
{
	private void LateUpdate() 
	{
		var dolphin = Dolphin.Instance;
		// Assigns the rotation each frame; the 180 degree
		// turn makes the prop's back axis point at the dolphin.
		if( dolphin != null )
			cachedTransform.rotation = Quaternion.LookRotation( dolphin.cachedTransform.position - cachedTransform.position ) * Quaternion.Euler(0f, 180f, 0)
		;
	}
}
