using elbeRo.Pooling;

namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Sent when an achievement's progress is reported.
	/// </summary>
	public class AchievementEvent : IEvent, IPoolObject
	{
		public string AchievementId { get; set; }

		public bool Completed { get; set; }

		public bool ShouldDisplayNotification { get; set; }

		public void OnReturnedToPool()
		{
			AchievementId = null;
			Completed = false;
			ShouldDisplayNotification = false;
		}
	}
}
