/*
 * Each physics step pulls the dolphin passed to Attract toward this object, with acceleration
 * growing with distance: 2 units away at force 50 gives 100. Passing null stops the pull.
 */
using UnityEngine;
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Show
{
  public sealed class DolphinAttractor : elbeRo.General.CachedMonoBehaviour
  {
      private Dolphin dolphin;
      public float force = 50f;

		void FixedUpdate()
	  {
		  if(dolphin)
		  {
			  Vector3 dir = cachedTransform.position - dolphin.cachedTransform.position;
			  dolphin.GetComponent<Rigidbody>().AddForce(dir * force, ForceMode.Acceleration);
		  }
	  }


	  public void Attract(Dolphin d)
	  {
		  dolphin = d;
	  }
	}
}
