using System;
using elbeRo.UI.Window;
using CYVATRA.UI.Menu;

namespace CYVATRA.UI.Shop
{
    /// <summary>
    /// Base of the shop menu (named "Shop"): it opens on a category, outfits, power-ups or sale.
    /// </summary>
    public abstract class AbstractShopMenu : UIMDSMenu
    {
        public static ShopCategoryType CurrentCategory { get; private set; }

        /// <summary>
        /// Opens the shop on the category; onComplete runs once the shop is active.
        /// </summary>
        public static void ActivateMenuWithCategory(ShopCategoryType category, Action onComplete = null)
        {
            CurrentCategory = category;
            MenuManager.Instance.ActivateMenu("Shop", () =>
            {
                AbstractShopMenu shop = MenuManager.Instance.GetMenu("Shop") as AbstractShopMenu;
                if (shop)
                    shop.ShowCategory(category);
                if (onComplete != null)
                    onComplete();
            });
        }

        public virtual void ShowCategory(ShopCategoryType category)
        {
            CurrentCategory = category;
        }
    }
}
