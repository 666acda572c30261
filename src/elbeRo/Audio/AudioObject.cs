using UnityEngine;

namespace elbeRo.Audio
{
	/// <summary>
	/// A sound asset: the clips to pick from, how to pick and loop them, their volume and pitch,
	/// and the category whose volume and mute state apply. AudioManager finds it by name.
	/// </summary>
	[CreateAssetMenu(menuName = "elbeRo/Audio Object")]
	public class AudioObject : ScriptableObject
	{
		[SerializeField]
		private AudioClip[] clips = new AudioClip[0];

		[SerializeField]
		[Range(0.0f, 1.0f)]
		private float volume = 1.0f;

		[SerializeField]
		private float pitch = 1.0f;

		[SerializeField]
		private CategoryType category;

		[SerializeField]
		private string customCategoryId;

		[SerializeField]
		private PickType pickType;

		[SerializeField]
		private LoopType loopType;

		private int lastIndex = -1;

		public float Volume
		{
			get { return volume; }
		}

		public float Pitch
		{
			get { return pitch; }
		}

		public bool Loop
		{
			get { return loopType != LoopType.None && loopType != LoopType.SequenceOnce; }
		}

		public string CategoryId
		{
			get
			{
				switch(category)
				{
					case CategoryType.Music: return AudioManager.musicCategoryId;
					case CategoryType.Custom: return customCategoryId;
					default: return AudioManager.sfxCategoryId;
				}
			}
		}

		/// <summary>
		/// The clip to play next, chosen by the pick type; null when there are no clips.
		/// </summary>
		public AudioClip NextClip()
		{
			if(clips == null || clips.Length == 0)
			{
				return null;
			}
			switch(pickType)
			{
				case PickType.Random:
					lastIndex = UnityEngine.Random.Range(0, clips.Length);
					break;
				case PickType.RandomNotTwice:
					int index = UnityEngine.Random.Range(0, clips.Length - 1);
					lastIndex = clips.Length > 1 && index >= lastIndex ? index + 1 : index;
					break;
				case PickType.Sequence:
				case PickType.LoopStartingWithFirst:
					lastIndex = (lastIndex + 1) % clips.Length;
					break;
				default:
					lastIndex = 0;
					break;
			}
			return clips[lastIndex];
		}

		public static AudioObject Create(string name, AudioClip clip)
		{
			AudioObject audioObject = CreateInstance<AudioObject>();
			audioObject.name = name;
			audioObject.clips = clip ? new[] { clip } : new AudioClip[0];
			return audioObject;
		}
	}
}
