using UnityEngine;

/// <summary>
/// The FreeShow scene's root behaviour as the older dolphin and trainer scripts see it: the
/// photo sparkle of the gesture minigame, and whether the show has finished.
/// </summary>
public class FreeShow : MonoBehaviour
{
	private static FreeShow instance;

	public GameObject gmgFotoSparkle;

	public static FreeShow Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType<FreeShow>();
			}
			return instance;
		}
	}

	public bool HasFinished
	{
		get
		{
			return CYVATRA.Level.LevelManager.CurrentLevelController == null;
		}
	}

	private void Awake()
	{
		instance = this;
	}
}
