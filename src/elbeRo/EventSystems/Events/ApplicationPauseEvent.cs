using elbeRo.Pooling;

namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Sent when the application is paused or resumed by the system.
	/// </summary>
	public class ApplicationPauseEvent : IEvent, IPoolObject
	{
		public bool IsPaused { get; set; }

		public void OnReturnedToPool()
		{
			IsPaused = false;
		}
	}
}
