/*
 * Game-specific in-app purchase manager built on AbstractIAPManager. It supplies the store SKU
 * list from IAPItemDatabase and turns purchase, restore, inventory and cancel callbacks into item
 * grants, ad disabling, tracking calls and game events. Purchases first pass a connection check
 * and, optionally, a parental gate. An item is granted only when the SKU is in the base
 * itemDataTable and also has an IAPItemSettings asset.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using CYVATRA;
using CYVATRA.Events;
using CYVATRA.Events.IAP;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.Platform.IAP;
using CYVATRA.Platform.IAP.Components;
using CYVATRA.Platform.Tracking;
using Prime31;
using SelriNex.Unity;
using UnityEngine;
using elbeRo.IAP;

public class IAPManager : AbstractIAPManager<IAPManager>
{
    public static bool IsRestoring = false;

    public static bool HasCoinDoubler
    {
        // Given these OR merges, the getter reports true once either the local or the cloud value
        // is true, and setting false does not replace a true cloud value.
        get { return CloudSave.GetBool("CoinDoubler", (local, cloud) => local || cloud); }
        set { CloudSave.SetBool("CoinDoubler", value, (target, cloud) => target || cloud); }
    }
    public static string UnlockAllEditorItemSKU
    {
        get
        {
			// Takes the first SKU among items that carry a LevelEditorComponent; if there is no
			// such item the array is empty and indexing it throws IndexOutOfRangeException.
			string[] iAPItemWithComponent = IAPItemDatabase.GetArrayOfItemSkusWithComponent<LevelEditorComponent>();
            return iAPItemWithComponent[0];
        }
       
    }

    protected override void HandleGoogleQueryInventorySuccessful(List<GooglePurchase> inventory, List<GoogleSkuInfo> items)
    {
        base.HandleGoogleQueryInventorySuccessful(inventory, items);
        
        int count = inventory.Count;
        for (int i = 0; i < count; i++)
        {
            GooglePurchase purchase = inventory[i];

            // After the base handler runs, only entries in the purchased state are replayed, and
            // they go to OnPurchased with true, as restored purchases.
            if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                IAPItemSettings iapItem = IAPItemDatabase.GetIAPItemBySku(purchase.productId);

                if (itemDataTable.ContainsKey(purchase.productId) && iapItem != null)
                {
                    iapItem.OnPurchased(true);
                }
            }
        }
    }

    protected override void HandleGooglePurchaseSuccessful(GooglePurchase purchase)
    {
        if (purchase != null)
        {
            base.HandleGooglePurchaseSuccessful(purchase);

            IAPItemSettings iapItem = IAPItemDatabase.GetIAPItemBySku(purchase.productId);
            if (iapItem)
            {
                // purchaseTime counts milliseconds from the 1970-01-01 epoch, so 86,400,000 lands
                // exactly one day after it. Purchases dated on or after DisableAdsPatchDate turn
                // off all ads.
                var utcDateTimeOfPurchase = new DateTime(1970, 1, 1).AddMilliseconds(purchase.purchaseTime);
                if (utcDateTimeOfPurchase.CompareTo(AdsManager.DisableAdsPatchDate) >= 0) AdsManager.AllAdsDisabled = true;

                // Orders without an orderId get a fresh GUID, so tracking still receives a
                // transaction id, although that id differs on each call for the same purchase.
                var transactionID = string.IsNullOrEmpty(purchase.orderId) ? Guid.NewGuid().ToString() : purchase.orderId;
                Debug.Log(string.Format("new purchase {0}({1}): date ({2}), disable ads? {3}", iapItem.name, iapItem.Sku, utcDateTimeOfPurchase.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), AdsManager.AllAdsDisabled));
                Singleton<TrackingManager>.Instance.TrackPurchaseEvent(iapItem, false, transactionID, utcDateTimeOfPurchase.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), purchase.purchaseToken);                
            }
        }
    }

    protected override void HandleGooglePurchaseRestored(GooglePurchase purchase)
    {
        if (purchase != null)
        {
			base.HandleGooglePurchaseRestored(purchase);

            IAPItemSettings iapItem = IAPItemDatabase.GetIAPItemBySku(purchase.productId);
            if (iapItem)
            {
                // Applies the same epoch conversion and ad check as a new purchase, but tracking
                // is told the purchase was restored.
                var utcDateTimeOfPurchase = new DateTime(1970, 1, 1).AddMilliseconds(purchase.purchaseTime);
                if (utcDateTimeOfPurchase.CompareTo(AdsManager.DisableAdsPatchDate) >= 0) AdsManager.AllAdsDisabled = true;

                var transactionID = string.IsNullOrEmpty(purchase.orderId) ? Guid.NewGuid().ToString() : purchase.orderId;
                Debug.Log(string.Format("restored purchase {0}({1}): date ({2}), disable ads? {3}", iapItem.name, iapItem.Sku, utcDateTimeOfPurchase.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), AdsManager.AllAdsDisabled));
                Singleton<TrackingManager>.Instance.TrackPurchaseEvent(iapItem, true, transactionID, utcDateTimeOfPurchase.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), purchase.purchaseToken);
            }
        }
    }

    protected override string[] GetArrayOfItemSkus()
    {
        return IAPItemDatabase.GetArrayOfItemSkus();
    }

    protected override void OnConsumeSuccessful(string sku)
    {
        base.OnConsumeSuccessful(sku);
        // Every successful consume disables all ads, whatever the SKU.
        AdsManager.AllAdsDisabled = true;
    }

    protected override void OnPurchased(string sku, bool restored = false)
    {
        PerformPurchase(sku, restored);
    }

    protected override void OnPurchaseCanceled(string error)
    {
        base.OnPurchaseCanceled(error);

        // trigger "purchaseCanceled" failed
        var currentTime = TimeZoneInfo.ConvertTimeToUtc(DateTime.Now);
        var currentDate = (XmlConvert.ToString(currentTime, XmlDateTimeSerializationMode.Utc));
        // The failure is reported against lastClickedSKU, not against a SKU taken from this
        // callback.
        Spil.Instance.TrackIAPFailedEvent(error, lastClickedSKU);

        // Let the game know that a purchase was cancelled
        IAPItemSettings iapItem = IAPItemDatabase.GetIAPItemBySku(lastClickedSKU);
        // The cancel event goes out only when the last clicked SKU is in the base table and also
        // in IAPItemDatabase.
        if (itemDataTable.ContainsKey(lastClickedSKU) && iapItem != null)
        {
            Singleton<EventSystem>.Instance.SendEvent<PurchaseCanceledEvent>(@event =>
            {
                @event.Item = iapItem;
            });
        }
    }

    public void PurchaseItemParentalGate(string sku, Action parentalGateClosed = null, bool saveParentalGate = true)
    {
        // With saveParentalGate the gate gets the key "Purchase_" followed by the SKU; otherwise
        // the key is empty. The purchase starts in the final callback, followed by
        // parentalGateClosed if one was supplied.
        UIParentalGate.Instance.ShowIOS(saveParentalGate ? "Purchase_" + sku : string.Empty, false, null, null,
                                        () =>
                                            {
                                                PurchaseItem(sku);

                                                if (parentalGateClosed != null) parentalGateClosed();
                                            });
    }

    public override void PurchaseItem(string sku)
    {
        // IsConnected is read right after TryConnect; if it is false, the player gets the
        // IAP.NoConnection error dialogue and no store request is made.
        TryConnect();
        if (IsConnected)
        {
			base.PurchaseItem(sku);
        }
        else
        {
			ErrorMessageDialogue.Instance.Show("IAP.NoConnection", "OK", null);
        }
    }

    private void PerformPurchase(string sku, bool restored = false)
    {
        // look up the item in the info dictionary
        IAPItemSettings iapItem = IAPItemDatabase.GetIAPItemBySku(sku);

        // Unknown SKUs are logged as errors, and nothing is granted or broadcast for them.
        if (itemDataTable.ContainsKey(sku) && iapItem != null)
        {
            iapItem.OnPurchased(restored);

            // Consumable items are consumed right after being granted, for both new and restored
            // purchases.
            if (iapItem.IsConsumable) ConsumeItem(sku);

            // Ad disabling, first-purchase tracking and the sound happen only for new purchases;
            // restores skip them.
            if (!restored)
            {
                AdsManager.AllAdsDisabled = true;
                Singleton<TrackingManager>.Instance.TryTrackFirstTimePurchase(iapItem.Sku);

                // Play really awesome sound!
                AudioManager.Play("score");
            }

            // Sent for both new and restored purchases, with Restored telling listeners which kind
            // it was.
            Singleton<EventSystem>.Instance.SendEvent<PurchaseSucceededEvent>(@event => {
                @event.Item = iapItem;
                @event.Restored = restored;
            });
        }
        else
        {
            Debug.LogError(sku + " is not a valid IAP item");
        }
    }

    /// <summary>
    /// These empty overrides mean this class shows no progress UI for store operations.
    /// </summary>
    protected override void ShowProgress(string title, string message) { }
    protected override void HideProgress() { }
}
