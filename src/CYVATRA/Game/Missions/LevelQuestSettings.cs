using elbeRo.EventSystems;
using CYVATRA.Events.Level;
using CYVATRA.Level;

namespace CYVATRA.Game.Missions
{
	/// <summary>
	/// A mission counting the levels finished successfully: each one is one unit of progress.
	/// </summary>
	public class LevelQuestSettings : AbstractQuestSettings
	{
		protected override void StartListening()
		{
			EventSystem.Instance.AddListener<LevelCompletedEvent<PlayableLevelData>>(HandleLevelCompletedEvent);
		}

		protected override void StopListening()
		{
			EventSystem.Instance.RemoveListener<LevelCompletedEvent<PlayableLevelData>>(HandleLevelCompletedEvent);
		}

		private void HandleLevelCompletedEvent(LevelCompletedEvent<PlayableLevelData> ev)
		{
			if (ev.Succeeded)
			{
				ReportQuestProgress();
			}
		}
	}
}
