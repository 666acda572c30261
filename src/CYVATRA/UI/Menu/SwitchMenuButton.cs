/*
 * Switches to a named menu through the MenuManager singleton when the component receives OnClick.
 * With activateFirst off, one ActivateMenu call opens the target and handles the current menu as
 * deactivateCurrent says. With it on, the target opens first, and the previous menu is handled
 * only after activation completes.
 */
using System;
using UnityEngine;
using elbeRo;
using elbeRo.UI.Window;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI.Menu
{
    [AddComponentMenu("EvdaTia/UI/SwitchMenuButton"), Obsolete]
    public class SwitchMenuButton : UIBase
    {
        [SerializeField] private string Menu;
        [SerializeField] private bool activateFirst;
        [SerializeField] private MenuDeactivationType deactivateCurrent = MenuDeactivationType.Deactivate;

        protected virtual void OnClick()
        {
            if (activateFirst)
            {
                // The current menu is read before activation starts, so the callback still holds
                // the menu that was open at click time. If that menu is not a UIMDSMenu, the cast
                // yields null and the callback leaves it alone. Hide also re-applies blocking with
                // the menu's own IgnoredByBlocking value.
                UIMDSMenu current = MenuManager.Instance.CurrentMenu as UIMDSMenu;
                elbeRo.UI.Window.Menu next = MenuManager.Instance.GetMenu(Menu);
                MenuManager.Instance.ActivateMenu(next, () =>
                {
                    if (current)
                    {
                        if (deactivateCurrent == MenuDeactivationType.Deactivate)
                        {
                            MenuManager.Instance.DeactivateMenu(current.name);
                        }
                        else if (deactivateCurrent == MenuDeactivationType.Hide)
                        {
                            current.Hide();
                            current.Block(current.IgnoredByBlocking);
                        }
                    }
                });
            }
            else
            {
                MenuManager.Instance.ActivateMenu(Menu, null, deactivateCurrent);
            }
        }
    }
}
