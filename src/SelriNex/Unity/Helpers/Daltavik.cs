// Stand-in for the publisher SDK's store-promotion service and the package records that
// PackagesHelper reads: no promotion is ever running.
using System.Collections.Generic;
using System.Linq;

namespace SelriNex.Unity.Helpers
{
    public class Daltavik
    {
        private static Daltavik instance;

        public static Daltavik Instance
        {
            get { return instance ?? (instance = new Daltavik()); }
        }

        /// <summary>
        /// The promotion JSON for a package; none here.
        /// </summary>
        public string getPromotion(string packageId)
        {
            return null;
        }
    }

    public class PackageItemData
    {
        public string id;
        public string type;
        public string value;
    }

    public class PackageData
    {
        public string packageId;
        public string discountLabel;
        public List<PackageItemData> items = new List<PackageItemData>();
        public bool hasPromotion;
    }

    public class PromotionData
    {
        public System.DateTime startTime;
        public System.DateTime endTime;
        public string discountLabel;
        public List<PackageItemData> items = new List<PackageItemData>();
    }

    /// <summary>
    /// A package with its items; a running promotion gives items their promotion values.
    /// </summary>
    public class Package
    {
        public Package(string id, string discountLabel, List<PackageItemData> items, List<PackageItemData> promotionItems = null, string promotionDiscountLabel = null, string promotionStart = null, string promotionEnd = null)
        {
            Id = id;
            DiscountLabel = promotionDiscountLabel ?? discountLabel;
            Items = items.Select(item =>
            {
                var promoted = promotionItems == null ? null : promotionItems.FirstOrDefault(p => p.id == item.id);
                return new Item(item.id, item.type, item.value, promoted == null ? null : promoted.value);
            }).ToList();
        }

        public string Id { get; private set; }
        public string DiscountLabel { get; private set; }
        public List<Item> Items { get; private set; }
    }
}
