/*
 * Play starts the particle system and the firework sound, keeping the AudioManager handle; Stop
 * ends only that sound and drops the handle, and disabling the object calls Stop.
 */
using UnityEngine;
using elbeRo.Audio;

namespace CYVATRA.Show
{
  [AddComponentMenu("CYVATRA/Show/Fireworks")]
  [RequireComponent(typeof(AudioSource))]
  [RequireComponent(typeof(ParticleSystem))]
  public sealed class Fireworks : elbeRo.General.CachedMonoBehaviour
  {
	private AudioObjectComponent fireworksInstance;

	void OnDisable()
	{
		Stop();
	}

	public void Play()
	{
        GetComponent<ParticleSystem>().Play();
        fireworksInstance = AudioManager.Play("Gaming-firework 50 or higher");
	}

	public void Stop()
	{
		if(fireworksInstance) 
		{
			fireworksInstance.Stop();
			fireworksInstance = null;
		}
	}
	}
}
