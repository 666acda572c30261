using UnityEngine;

/// <summary>
/// Plays the UI's clip once through the AudioSource beside it, at this component's volume and
/// pitch, which callers change between plays.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class UIAudioSource : MonoBehaviour
{
	public AudioClip clip;
	public float volume = 1f;
	public float pitch = 1f;

	public void PlayOneShot()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (!source)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		if (clip)
		{
			source.pitch = pitch;
			source.PlayOneShot(clip, volume);
		}
	}
}
