using System.Collections.Generic;
using elbeRo.Platform;
using elbeRo.Singleton;
using CYVATRA.Platform.IAP;
using SelriNex.Unity;

namespace CYVATRA.Platform.Tracking
{
    /// <summary>
    /// Sends the store's tracking events to the analytics SDK; a purchase is tracked with the
    /// price tier of its sku (TrackingEventDatabase).
    /// </summary>
    public sealed class TrackingManager : AbstractSingleton<TrackingManager>
    {
        private const string firstPurchaseKey = "Tracking.FirstTimePurchase";

        public void TrackPurchaseEvent(IAPItemSettings item, bool restored, string transactionId, string date, string purchaseToken)
        {
            Spil.Instance.TrackEvent(restored ? "iapRestored" : "iapPurchased", new Dictionary<string, object> {
                { "sku", item.Sku },
                { "tier", TrackingEventDatabase.GetTierBySku(item.Sku) },
                { "transactionId", transactionId },
                { "date", date },
                { "token", purchaseToken }
            });
        }

        /// <summary>
        /// Only the player's very first purchase is tracked.
        /// </summary>
        public void TryTrackFirstTimePurchase(string sku)
        {
            if (!PlayerPrefsManager.GetBool(firstPurchaseKey))
            {
                PlayerPrefsManager.SetBool(firstPurchaseKey, true);
                Spil.Instance.TrackEvent("firstTimePurchase", new Dictionary<string, object> { { "sku", sku } });
            }
        }
    }
}
