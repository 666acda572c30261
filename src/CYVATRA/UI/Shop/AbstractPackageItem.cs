using elbeRo.Localization;
using CYVATRA.Platform.IAP;
using CYVATRA.Shop.Packages;
using UnityEngine;

namespace CYVATRA.UI.Shop
{
    /// <summary>
    /// A package's entry in the shop: its image and name; a click on the buy button buys its
    /// store item (behind the parental gate).
    /// </summary>
    public abstract class AbstractPackageItem : UIGridItem
    {
        [SerializeField]
        protected UITexture image;

        [SerializeField]
        private UILabel nameLabel;

        [SerializeField]
        private GameObject buyButton;

        public AbstractPackage Package { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            if (buyButton)
                UIEventListener.Get(buyButton).onClick = HandleBuyButtonClicked;
        }

        public virtual void UpdatePackageData(AbstractPackage package)
        {
            Package = package;
            if (image && package.Image)
                image.mainTexture = package.Image;
            if (nameLabel)
                nameLabel.text = Localizer.Get(package.PackageName);
        }

        private void HandleBuyButtonClicked(GameObject go)
        {
            if (Package && Package.CanBePurchased && Package.IapItem)
                IAPManager.Instance.PurchaseItemParentalGate(Package.IapItem.Sku);
        }
    }
}
