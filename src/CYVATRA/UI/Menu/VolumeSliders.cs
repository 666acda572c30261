/*
 * Two option-screen sliders. The music slider loads MusicSource.Volume into its UISlider on Awake
 * and writes each change back. The sound slider reads the stored sound volume, which defaults to
 * 1, and its slider during Awake.
 */
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI.Menu
{
	[RequireComponent(typeof(UISlider))]
	[AddComponentMenu("EvdaTia/UI/MusicVolumeSlider")]
	public sealed class MusicVolumeSlider : UIBase
	{
		private UISlider slider;

		protected override void Awake()
		{
			base.Awake();

			// RequireComponent keeps a UISlider on this object, so the lookup finds one.
			slider = GetComponent<UISlider>();
			slider.value = MusicSource.Volume;
		}

		/// <summary>
		/// NGUI calls this when the slider moves; the 0 to 1 slider value goes straight into the
		/// music volume.
		/// </summary>
		private void OnSliderChange()
		{
			MusicSource.Volume = slider.value;
		}
	}

	[RequireComponent(typeof(UISlider))]
	[AddComponentMenu("EvdaTia/UI/SoundVolumeSlider")]
	public sealed class SoundVolumeSlider : UIBase
	{
		protected override void Awake()
		{
			base.Awake();

			float soundVolume = elbeRo.Platform.PlayerPrefsManager.GetFloat("SoundVolume", 1.0f);

			UISlider slider = GetComponent<UISlider>();
		}

		public void OnSliderChange()
		{
			try
			{
			}
			catch (System.NullReferenceException e)
			{
				print(e.Message);
			}
		}
	}
}
