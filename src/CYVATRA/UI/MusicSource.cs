using UnityEngine;
using elbeRo.Audio;
using elbeRo.Singleton;

namespace CYVATRA.UI
{
	/// <summary>
	/// The background music player: its volume is the music category's volume.
	/// </summary>
	public class MusicSource : MonoBehaviourSingleton<MusicSource>
	{
		public static float Volume
		{
			get { return AudioManager.GetVolume(AudioManager.musicCategoryId); }
			set { PlayerPrefs.SetFloat("AudioManager.Volume." + AudioManager.musicCategoryId, Mathf.Clamp01(value)); }
		}

		public void FadeOut(float duration)
		{
			AudioManager.StopCategory(AudioManager.musicCategoryId, duration > 0f);
		}
	}
}
