using elbeRo.Pooling;
using elbeRo.UI.Window;

namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Sent by the MenuManager before it switches from PreviousMenu to Menu.
	/// </summary>
	public class MenuSwitchEvent : IEvent, IPoolObject
	{
		public Menu Menu { get; set; }

		public Menu PreviousMenu { get; set; }

		public void OnReturnedToPool()
		{
			Menu = null;
			PreviousMenu = null;
		}
	}
}
