/*
 * News entry that advertises one costume. It shows while that costume is visible and not yet
 * bought, and uses the costume's preview image. On click it opens the shop's outfit category and
 * scrolls to the costume.
 */
using elbeRo.Attributes;
using elbeRo.Database;
using elbeRo.Utilities;
using elbeRo.UI.Window;
using CYVATRA.Game.Costumes;
using CYVATRA.UI.Shop;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.AssetVerifier.Attributes;

namespace CYVATRA.Platform.News
{
    public sealed class OutfitNews : AbstractNewsSettings
    {
        [SerializeField, VerifyNotNull]
        private CostumeItem costume;

        public CostumeItem Costume
        {
            get { return costume; }
        }

        public override bool CanBeDisplayed
        {
            get { return costume.IsVisible && !costume.IsBought; }
        }

        public override void OnClick()
        {
            // Scrolling runs in the callback passed to ActivateMenuWithCategory, so the shop grid
            // is looked up only after the menu has been activated.
            AbstractShopMenu.ActivateMenuWithCategory(ShopCategoryType.Outfits, delegate {
                ScrollToCostume();
            });
        }

        private void ScrollToCostume()
        {
            // Each lookup (menu, grid, item) is checked in turn, so if any of them is missing the
            // scroll is quietly skipped.
            Menu menu = MenuManager.Instance.GetMenu("Shop");
            if (menu != null)
            {
                ShopGrid grid = menu.GetComponentInChildren<ShopGrid>();
                if (grid != null)
                {
                    ShopItem item = grid.GetItem(costume.CostumeId);
                    if (item)
                    {
                        grid.ScrollTo(item);
                    }
                }
            }
        }

        public override SerializedSprite GetImage()
        {
            return costume.PreviewImage;
        }
    }
}
