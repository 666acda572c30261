/*
 * Maps a SKU to its tracking tier name by searching the registered TrackingEventData entries.
 */
namespace CYVATRA.Platform.Tracking
{
    using System.Collections.Generic;
    using elbeRo;
    using elbeRo.Attributes;
    using elbeRo.Database;
    using UnityEngine;
    using elbeRo.AssetVerifier.Attributes;

    public sealed class TrackingEventDatabase : AbstractDatabase<TrackingEventData>
    {
        [SerializeField, HideInInspector, VerifyContiguous]
        private List<TrackingEventData> orderedItems = new List<TrackingEventData>();

        /// <summary>
        /// Members are reported by name through ToString, so renaming a member changes the string
        /// that GetTierBySku produces.
        /// </summary>
        public enum Tiers
        {
            tier1,
            tier2,
            tier3,
            tier4,
            tier5,
            tier10,
            tier12,
            tier25
        }

        public static string GetTierBySku(string sku)
        {
            AbstractDatabase<TrackingEventData> iDatabase;
            Data.TryGetDatabase(out iDatabase);
            TrackingEventData data = ((TrackingEventDatabase) iDatabase).FindFirst(
                delegate(TrackingEventData item)
                {
                    return item.Sku == sku;
                });
            // With no matching entry the result is string.Empty rather than null; otherwise it is
            // that entry's tier name.
            return data != null ? data.Tier : string.Empty;
        }
    }
}
