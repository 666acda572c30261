/*
 * Shop entry for one package, with a live countdown for timed packages. UpdatePackageData fills
 * the info, description and duration parts from the package and asks the bottom table to re-lay
 * itself out. Every frame, a timed package either shows its remaining time or, when
 * TryGetDurationLeftOrStartTimer returns false, has Grid refill its entries. OnLocalize re-applies
 * the package data so the texts follow the current language.
 */
using UnityEngine;
using CYVATRA.Shop.Packages;
using elbeRo.Extensions;
using elbeRo.AssetVerifier.Attributes;
using System;
using elbeRo.Legacy.NGUIExtensions.Extension;

namespace CYVATRA.UI.Shop.Packages
{
    [AddComponentMenu("CYVATRA/UI/Package Item")]
    public class MultiPackShopItem : AbstractPackageItem
    {
        [VerifyNotNull]
        [SerializeField]
        private UILabel additionalInfo;

        [VerifyNotNull]
        [SerializeField]
        private UILabel topLeft;

        [VerifyNotNull]
        [SerializeField]
        private UILabel bottomCenter;

        [VerifyNotNull]
        [SerializeField]
        private GameObject durationContainer;

        [VerifyNotNull]
        [SerializeField]
        private UILabel durationLabel;

        [VerifyNotNull]
        [SerializeField]
        private UITable bottomTable;

        private void Update()
        {
            if (Package.HasDuration)
            {
                TimeSpan durationLeft;
                // True gives the time left for the label; false leaves the label alone and refills
                // the grid instead.
                if (Package.TryGetDurationLeftOrStartTimer(out durationLeft))
                {
                    durationLabel.text = durationLeft.ToDayTimeString();
                }
                else
                {
                    Grid.FillGrid();
                }
            }
        }

        public override void UpdatePackageData(AbstractPackage package)
        {
            base.UpdatePackageData(package);

            if (additionalInfo != null)
            {
                additionalInfo.text = package.GetLocalizedAdditionalInfo();
                // The info label is hidden when the package gives no additional info text.
                additionalInfo.gameObject.SetActive(!string.IsNullOrEmpty(additionalInfo.text));
            }

            if (topLeft != null)
            {
                topLeft.text = package.AdditionalDescription;
            }

            if (bottomCenter != null)
            {
                bottomCenter.text = package.ExtraDescription;
            }

            durationContainer.SetActive(package.HasDuration);

            // Label contents may change size, so the table repositions its children.
            bottomTable.repositionNow = true;
        }

        /// <summary>
        /// Rebuilds all package texts from the current Package.
        /// </summary>
        protected virtual void OnLocalize()
        {
            UpdatePackageData(Package);
        }
    }
}
