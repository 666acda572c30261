/*
 * A window that is also modal, with flags for hiding, active and back-button use.
 */
namespace elbeRo.UI.Window
{
	public interface IModalDialog : IWindow
	{
		bool IsHiding { get; }
		bool IsActive { get; }
		bool UseBackButton { get; }
	}
}
