namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Sent when the application quits.
	/// </summary>
	public class ApplicationQuitEvent : IEvent
	{
	}
}
