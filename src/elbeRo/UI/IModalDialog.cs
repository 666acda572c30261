using UnityEngine;

namespace elbeRo.UI
{
    /// <summary>
    /// Menu.IWindow resolves to elbeRo.UI.Menu.IWindow through the enclosing elbeRo.UI
    /// namespace.
    /// </summary>
    public interface IModalDialog : Menu.IWindow
    {
		bool IsHiding { get; }

		bool IsActive { get; }

		bool UseBackButton { get; }
    }
}
