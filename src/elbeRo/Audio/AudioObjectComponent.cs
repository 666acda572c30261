using UnityEngine;
using elbeRo.General;

namespace elbeRo.Audio
{
	/// <summary>
	/// One playing AudioObject on its own AudioSource. The object removes itself when a
	/// non-looping sound has finished or when it is stopped.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioObjectComponent : CachedMonoBehaviour
	{
		private AudioSource source;
		private float pitch = 1.0f;
		private bool stopping;

		public AudioObject CurrentAudioObject { get; private set; }

		public string CategoryId
		{
			get { return CurrentAudioObject ? CurrentAudioObject.CategoryId : AudioManager.sfxCategoryId; }
		}

		/// <summary>
		/// Pitch factor on top of the AudioObject's own pitch.
		/// </summary>
		public float Pitch
		{
			get { return pitch; }
			set
			{
				pitch = value;
				Source.pitch = (CurrentAudioObject ? CurrentAudioObject.Pitch : 1.0f) * pitch;
			}
		}

		private AudioSource Source
		{
			get
			{
				if(!source)
				{
					source = GetComponent<AudioSource>();
					if(!source)
					{
						source = cachedGameObject.AddComponent<AudioSource>();
					}
				}
				return source;
			}
		}

		public void Play(AudioObject audioObject)
		{
			CurrentAudioObject = audioObject;
			stopping = false;
			Source.clip = audioObject.NextClip();
			Source.loop = audioObject.Loop;
			Pitch = pitch;
			UpdateVolume();
			Source.Play();
		}

		/// <summary>
		/// Sets the source's volume from the AudioObject's volume and its category's volume and
		/// mute state.
		/// </summary>
		public void UpdateVolume()
		{
			float volume = CurrentAudioObject ? CurrentAudioObject.Volume : 1.0f;
			Source.volume = volume * AudioManager.GetVolume(CategoryId, true);
		}

		/// <summary>
		/// Stops the sound; with fadeOut it fades over a short time first.
		/// </summary>
		public void Stop(bool fadeOut = false)
		{
			if(fadeOut && Source.isPlaying && cachedGameObject.activeInHierarchy)
			{
				stopping = true;
				StartCoroutine(FadeOutAndDestroy(AudioManager.fadeTime));
			}
			else
			{
				Destroy();
			}
		}

		public void Destroy()
		{
			Source.Stop();
			Destroy(cachedGameObject);
		}

		private System.Collections.IEnumerator FadeOutAndDestroy(float time)
		{
			float start = Source.volume;
			for(float t = 0.0f; t < time; t += Time.unscaledDeltaTime)
			{
				Source.volume = Mathf.Lerp(start, 0.0f, t / time);
				yield return null;
			}
			Destroy();
		}

		private void Update()
		{
			if(!stopping && !Source.loop && !Source.isPlaying)
			{
				Destroy();
			}
		}
	}
}
