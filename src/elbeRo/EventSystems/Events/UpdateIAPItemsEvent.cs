namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Asks the shop screens to refresh their in-app purchase items.
	/// </summary>
	public class UpdateIAPItemsEvent : IEvent
	{
	}
}
