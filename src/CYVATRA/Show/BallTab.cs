/*
 * Impulse gives the Rigidbody an upward kick of strength impulse plus a spin of half that strength
 * on all three axes, and plays the touchball sound.
 */
using UnityEngine;

namespace CYVATRA.Show
{
  [AddComponentMenu("CYVATRA/Show/BallTab")]
  public sealed class BallTab : elbeRo.General.CachedMonoBehaviour
  {
      public float impulse = 1.0f;
	
	  void Impulse()
	  {
		  GetComponent<Rigidbody>().AddForce(Vector3.up * impulse, ForceMode.Impulse);
		  GetComponent<Rigidbody>().AddTorque(Vector3.one * impulse / 2.0f, ForceMode.Impulse);
		  elbeRo.Audio.AudioManager.Play("touchball");
	  }
	}
}
