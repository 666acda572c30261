using System;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.UI.Window;
using CYVATRA.UI.Menu;
using UnityEngine;

namespace CYVATRA.UI.Shop
{
    /// <summary>
    /// Base of the shop menu (named "Shop"): it opens on a category, outfits, power-ups or sale.
    /// </summary>
    public abstract class AbstractShopMenu : UIMDSMenu
    {
        [SerializeField]
        private UISprite polaroid;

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

        /// <summary>
        /// Shows the chosen costume's picture in the polaroid frame, moved by its offset.
        /// </summary>
        public void UpdatePolaroid(SerializedSprite image, Vector3 offset)
        {
            if (polaroid && image != null)
            {
                polaroid.ApplySerializedSprite(image);
                polaroid.transform.localPosition = offset;
            }
        }
    }
}
