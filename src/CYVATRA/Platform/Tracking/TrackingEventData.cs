/*
 * Tracking metadata for one store SKU. Its tier is exposed as the enum member's name, so
 * Tiers.tier10 becomes "tier10".
 */
using elbeRo.Database;
using CYVATRA.Attributes;
using CYVATRA.UI;
using UnityEngine;

namespace CYVATRA.Platform.Tracking
{
    public sealed class TrackingEventData : IdAsset
    {
        private const string encryptionSecret = "YOUR_ENCRYPTION_SECRET";

        [SerializeField]
        private TrackingEventDatabase.Tiers tier = TrackingEventDatabase.Tiers.tier1;

        /// <summary>
        /// TrackingEventDatabase.GetTierBySku matches this value by exact, case-sensitive string
        /// equality.
        /// </summary>
        [SerializeField, Sku]
        private string sku;

        public string Tier
        {
            get { return tier.ToString(); }
        }

        public string Sku
        {
            get { return sku; }
        }
    }
}
