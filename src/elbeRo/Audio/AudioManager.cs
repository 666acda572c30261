using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.Audio
{
	/// <summary>
	/// Plays sounds: AudioObjects (found by name among the AudioObject assets in Resources, else
	/// made from an AudioClip of that name) each on their own object, and one-shot clips. Keeps a
	/// volume and a mute state per category in the PlayerPrefs.
	/// </summary>
	public static class AudioManager
	{
		public const string sfxCategoryId = "Sfx";
		public const string musicCategoryId = "Music";

		public const float fadeTime = 0.5f;

		private const string volumeKey = "AudioManager.Volume.";
		private const string muteKey = "AudioManager.Mute.";

		private static Dictionary<string, AudioObject> audioObjects;
		private static readonly List<AudioObjectComponent> playing = new List<AudioObjectComponent>();
		private static AudioSource oneShotSource;

		public static AudioObjectComponent Play(string audioObjectName, Transform parent = null)
		{
			return Play(Find(audioObjectName), parent);
		}

		/// <summary>
		/// Plays the AudioObject on a new object (under parent when given) and returns its component.
		/// </summary>
		public static AudioObjectComponent Play(AudioObject audioObject, Transform parent = null)
		{
			if(!audioObject)
			{
				return null;
			}

			GameObject go = new GameObject("Audio: " + audioObject.name);
			if(parent)
			{
				go.transform.SetParent(parent, false);
			}
			else
			{
				Object.DontDestroyOnLoad(go);
			}
			go.AddComponent<AudioSource>();
			AudioObjectComponent component = go.AddComponent<AudioObjectComponent>();
			component.Play(audioObject);

			playing.RemoveAll(c => !c);
			playing.Add(component);
			return component;
		}

		public static void PlayOneShot(AudioClip clip, float volume = 1.0f, float pitch = 1.0f)
		{
			if(!clip)
			{
				return;
			}
			if(!oneShotSource)
			{
				GameObject go = new GameObject("Audio: OneShot");
				Object.DontDestroyOnLoad(go);
				oneShotSource = go.AddComponent<AudioSource>();
			}
			oneShotSource.pitch = pitch;
			oneShotSource.PlayOneShot(clip, volume * GetVolume(sfxCategoryId, true));
		}

		/// <summary>
		/// Fades out the music playing now and starts the new music; returns its component.
		/// </summary>
		public static AudioObjectComponent CrossFadeMusic(AudioObject music)
		{
			StopCategory(musicCategoryId, true);
			return Play(music);
		}

		public static void StopCategory(string categoryId, bool fadeOut = true)
		{
			foreach(AudioObjectComponent component in playing.ToArray())
			{
				if(component && component.CategoryId == categoryId)
				{
					playing.Remove(component);
					component.Stop(fadeOut);
				}
			}
		}

		public static void Mute(string categoryId, bool mute)
		{
			PlayerPrefs.SetInt(muteKey + categoryId, mute ? 1 : 0);
			UpdateVolumes();
		}

		public static bool GetIsMuted(string categoryId)
		{
			return PlayerPrefs.GetInt(muteKey + categoryId, 0) != 0;
		}

		/// <summary>
		/// The category's volume; with includeMute a muted category gives 0.
		/// </summary>
		public static float GetVolume(string categoryId, bool includeMute = false)
		{
			if(includeMute && GetIsMuted(categoryId))
			{
				return 0.0f;
			}
			return PlayerPrefs.GetFloat(volumeKey + categoryId, 1.0f);
		}

		private static void UpdateVolumes()
		{
			playing.RemoveAll(c => !c);
			foreach(AudioObjectComponent component in playing)
			{
				component.UpdateVolume();
			}
		}

		private static AudioObject Find(string audioObjectName)
		{
			if(string.IsNullOrEmpty(audioObjectName))
			{
				return null;
			}
			if(audioObjects == null)
			{
				audioObjects = new Dictionary<string, AudioObject>();
				foreach(AudioObject audioObject in Resources.LoadAll<AudioObject>(string.Empty))
				{
					audioObjects[audioObject.name] = audioObject;
				}
			}

			AudioObject found;
			if(!audioObjects.TryGetValue(audioObjectName, out found) || !found)
			{
				// Without an asset of that name the sound is played from a clip of that name (which
				// may be missing: the object then plays silently).
				found = AudioObject.Create(audioObjectName, Resources.Load<AudioClip>(audioObjectName));
				audioObjects[audioObjectName] = found;
			}
			return found;
		}
	}
}
