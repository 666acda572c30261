using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;

/// <summary>
/// The game: its pause state and the content shown on this platform.
/// </summary>
public class CYVATRAGame : Game<CYVATRAGame>
{
	/// <summary>
	/// Game objects check it to stand still; a change is announced with a GamePauseEvent.
	/// </summary>
	public static bool Paused
	{
		get { return Instance.paused; }
		set
		{
			if (Instance.paused != value)
			{
				Instance.paused = value;
				EventSystem.Instance.SendEvent<GamePauseEvent>(e => e.Paused = value);
			}
		}
	}

	public static bool IsContentEnabled(ContentFlag contentFlag)
	{
		ContentFlag platform = Application.platform == RuntimePlatform.IPhonePlayer ? ContentFlag.iOS : ContentFlag.Android;
		return (contentFlag & platform) != 0;
	}
}
