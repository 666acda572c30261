using elbeRo.Pooling;

namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Sent by the PlayerPrefsManager when the value under Key was set or deleted.
	/// </summary>
	public class PlayerPrefsEvent : IEvent, IPoolObject
	{
		public string Key { get; set; }

		public void OnReturnedToPool()
		{
			Key = null;
		}
	}
}
