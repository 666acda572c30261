using elbeRo.Pooling;

namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Sent when the game is paused or resumed.
	/// </summary>
	public class GamePauseEvent : IEvent, IPoolObject
	{
		public bool Paused { get; set; }

		public void OnReturnedToPool()
		{
			Paused = false;
		}
	}
}
