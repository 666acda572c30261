/*
 * Switches the shop between its outfits, power-ups and sale grids. Each category button calls
 * ShowCategory, which records the choice in the static CurrentCategory and activates only the
 * matching grid. On enable, the menu reapplies that stored category, so it reopens on the last one
 * or on the one passed to ActivateMenuWithCategory, and shows the worn costume in the polaroid.
 */
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;
using UnityEngine;

namespace CYVATRA.UI.Shop
{
    /// <summary>
    /// The shop menu ("Shop"): one grid per category (outfits, power-ups, sale), switched by its
    /// category buttons; the polaroid shows the costume worn.
    /// </summary>
    [AddComponentMenu("CYVATRA/UI/Shop/Shop Menu")]
    public class ShopMenu : AbstractShopMenu
    {
        [SerializeField]
        private GameObject outfitsGrid;

        [SerializeField]
        private GameObject powersGrid;

        [SerializeField]
        private GameObject salesGrid;

        [SerializeField]
        private GameObject outfitsButton;

        [SerializeField]
        private GameObject powersButton;

        [SerializeField]
        private GameObject salesButton;

        protected override void Awake()
        {
            base.Awake();
            // The clicked object is ignored; each button maps to one fixed category.
            if (outfitsButton)
                UIEventListener.Get(outfitsButton).onClick = go => ShowCategory(ShopCategoryType.Outfits);
            if (powersButton)
                UIEventListener.Get(powersButton).onClick = go => ShowCategory(ShopCategoryType.Powers);
            if (salesButton)
                UIEventListener.Get(salesButton).onClick = go => ShowCategory(ShopCategoryType.Sale);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Because CurrentCategory is static, it survives the menu being disabled and is
            // restored here.
            ShowCategory(CurrentCategory);
            CostumeItem costume = CostumeManager.CurrentCostume;
            // With no current costume, the polaroid keeps whatever it showed before.
            if (costume)
                UpdatePolaroid(costume.PreviewImage, costume.PolaroidOffset);
        }

        public override void ShowCategory(ShopCategoryType category)
        {
            // The base call records the category first, so a later OnEnable reopens it.
            base.ShowCategory(category);
            // Each grid is null-checked on its own. For example, Powers turns the outfits grid
            // off, the powers grid on and the sales grid off.
            if (outfitsGrid)
                NGUITools.SetActive(outfitsGrid, category == ShopCategoryType.Outfits);
            if (powersGrid)
                NGUITools.SetActive(powersGrid, category == ShopCategoryType.Powers);
            if (salesGrid)
                NGUITools.SetActive(salesGrid, category == ShopCategoryType.Sale);
        }
    }
}
