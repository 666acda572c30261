/*
 * Builds the list of purchasable packages from raw package data and adds promotion details only
 * when a promotion applies right now. For each entry flagged with a promotion, the promotion
 * string returned by `Daltavik.Instance.getPromotion` is parsed as JSON into `PromotionData`. The
 * promotion is attached only if the current local time lies within its start and end times. In
 * every other case the package gets just its id, discount label and items. `Item` stores a base
 * value and an optional promotion value, and reports whichever one applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelriNex.Unity.Utils;

namespace SelriNex.Unity.Helpers
{
    public class PackagesHelper
    {
        /// <summary>
        /// Holds one package for each input entry, in input order, and is filled completely by the
        /// constructor.
        /// </summary>
        public List<Package> Packages;

        public PackagesHelper(List<PackageData> packages)
        {
            Packages = new List<Package>();

            foreach (PackageData packageData in packages)
            {
                if (packageData.hasPromotion)
                {
                    string promoString = Daltavik.Instance.getPromotion(packageData.packageId);
                    
                    if (!String.IsNullOrEmpty(promoString))
                    {
                        PromotionData promotionData = JsonHelper.getObjectFromJson<PromotionData>(promoString);

                        DateTime now = DateTime.Now;

                        // Both bounds are inclusive: for a window from 10:00 to 12:00, a package
                        // built at exactly 12:00 still carries the promotion.
                        if (now >= promotionData.startTime && now <= promotionData.endTime)
                        {
                            Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items, promotionData.items, promotionData.discountLabel, promotionData.startTime.ToString(), promotionData.endTime.ToString()));
                        }
                        else
                        {
                            // The promotion exists but is outside its window, so the package falls
                            // back to the same plain form used when there is no promotion.
                            Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items));
                        }
                    }
                    else
                    {
                        Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items));
                    }
                }
                else
                {
                    Packages.Add(new Package(packageData.packageId, packageData.discountLabel, packageData.items));
                }
            }
        }

        /// <summary>
        /// Does a linear search and returns the first package whose id matches, so a duplicate id
        /// yields the earlier entry; with no match it returns null.
        /// </summary>
        public Package GetPackageById(string packageId)
        {
            return Packages.FirstOrDefault(package => package.Id.Equals(packageId));
        }

    }

    public class Item
    {
        private string id;
        private string type;
        private string originalValue;
        private string promotionValue;

        public Item(string id, string type, string originalValue, string promotionValue = null)
        {
            this.id = id;
            this.type = type;
            this.originalValue = originalValue;
            this.promotionValue = promotionValue;
        }

        public string Id
        {
            get { return id; }
        }

        public string Type
        {
            get { return type; }
        }

        public string OriginalValue
        {
            get { return originalValue; }
        }

        public string PromotionValue
        {
            get { return promotionValue; }
        }

        /// <summary>
        /// Prefers the promotion value whenever one was given and falls back to the original value
        /// otherwise.
        /// </summary>
        public string GetRealValue()
        {
            return PromotionValue != null ? PromotionValue : OriginalValue;
        }

        /// <summary>
        /// Any non-null promotion value counts as active, including an empty string.
        /// </summary>
        public bool HasActivePromotion()
        {
            return PromotionValue != null;
        }

    }
}
