namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Marks a class that is sent over the EventSystem.
	/// </summary>
	public interface IEvent
	{
	}
}
