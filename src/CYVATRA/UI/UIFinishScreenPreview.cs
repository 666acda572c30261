using System;
using UnityEngine;
using elbeRo.General;
using CYVATRA.Game.Costumes;

namespace CYVATRA.UI
{
	/// <summary>
	/// A clip's volume for a finish-screen sound.
	/// </summary>
	[Serializable]
	public class AudioClipVolume
	{
		public AudioClip clip;

		[Range(0f, 1f)]
		public float volume = 1f;
	}

	/// <summary>
	/// The dolphin shown on a finish screen, cheering or sad.
	/// </summary>
	public class UIFinishScreenPreview : CachedMonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		public CostumeItem Costume { get; private set; }

		public void PlayHappy()
		{
			PlayFinishAnimation(true);
		}

		public void PlaySad()
		{
			PlayFinishAnimation(false);
		}

		public void PlayFinishAnimation(bool happy)
		{
			if (animator)
			{
				animator.SetTrigger(happy ? "Happy" : "Sad");
			}
		}

		public void SetCostume(CostumeItem costume, EquipRecord equip)
		{
			Costume = costume;
		}
	}
}
