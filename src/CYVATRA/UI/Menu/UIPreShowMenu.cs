using elbeRo.UI.Window;
using System;

namespace CYVATRA.UI.Menu {
    public sealed class UIPreShowMenu : UIMDSMenu {
        /// <summary>
        /// Both the back button and Escape do nothing on this menu, so it is left only by other
        /// navigation.
        /// </summary>
        protected override void NavigateBack(Action onComplete = null) {
            // we never navigate back from this menu! Just do nothing.
        }
    }
}
