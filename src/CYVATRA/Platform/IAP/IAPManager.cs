/*
 * Game-side layer over the generic IAP manager base. A SKU counts only if it resolves to an item
 * in IAPItemDatabase and also appears in the base itemDataTable. A purchase begins with
 * PurchaseItemParentalGate or PurchaseItem, and completion arrives in OnPurchased. OnPurchased
 * grants the item, consumes consumables, disables ads, tracks and raises PurchaseSucceededEvent.
 * The Google purchase callbacks add logging and tracking, and disable ads when the purchase time
 * is on or after AdsManager.DisableAdsPatchDate. An inventory query re-grants each owned item as
 * restored.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.Platform;
using elbeRo.Platform.IAP;
using CYVATRA.Ads;
using CYVATRA.Events.IAP;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.Platform.Tracking;
using CYVATRA.UI.Dialogues;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Platform.IAP {
    public class IAPManager : AbstractIAPManager<IAPManager> {
        #region Properties
        public static bool IsRestoring;

        #region CloudSave
        public static bool HasCoinDoubler {
            // Both merge delegates favour true: a true local or target value wins, otherwise the
            // cloud value is returned.
            get { return CloudSave.GetBool("CoinDoubler", (local, cloud) => { return local ? true : cloud; }, false); }
            set { CloudSave.SetBool("CoinDoubler", value, (target, cloud) => { return target ? true : cloud; }); }
        }
        #endregion

        public static string UnlockAllEditorItemSKU {
            // First SKU whose item has a LevelEditorComponent; indexing throws if the database has
            // none.
            get { return IAPItemDatabase.GetArrayOfItemSkusWithComponent<Components.LevelEditorComponent>()[0]; }
        }
        #endregion

        #region Inventory
        protected override void HandleGoogleQueryInventorySuccessful(List<Prime31.GooglePurchase> inventory, List<Prime31.GoogleSkuInfo> items) {
            base.HandleGoogleQueryInventorySuccessful(inventory, items);

            var count = inventory.Count;
            for (int i = 0; i < count; i++) {
                Prime31.GooglePurchase purchase = inventory[i];
                // Only entries in the Purchased state that are known both to the database and to
                // itemDataTable are granted, each as a restore.
                if (purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased) {
                    var item = IAPItemDatabase.GetIAPItemBySku(purchase.productId);
                    if (itemDataTable.ContainsKey(purchase.productId) && item != null) {
                        item.OnPurchased(true);
                    }
                }
            }
        }
        #endregion

        #region Google
        protected override void HandleGooglePurchaseSuccessful(Prime31.GooglePurchase purchase) {
            if (purchase != null) {
                base.HandleGooglePurchaseSuccessful(purchase);
                var item = IAPItemDatabase.GetIAPItemBySku(purchase.productId);

                if (item) {
                    // purchaseTime is read as milliseconds since the Unix epoch. One tick is 100
                    // ns, so 10000 ticks make a millisecond; for example, 1500 becomes 1.5 seconds
                    // after the epoch.
                    DateTime date = new DateTime(1970, 1, 1).AddTicks(purchase.purchaseTime * 10000);
                    if (date.CompareTo(AdsManager.DisableAdsPatchDate) >= 0) {
                        AdsManager.AllAdsDisabled = true;
                    }
                    // A missing order id is replaced by a fresh GUID, so tracking always receives
                    // one.
                    var orderId = string.IsNullOrEmpty(purchase.orderId) ? Guid.NewGuid().ToString() : purchase.orderId;
                    Debug.Log(string.Format("new purchase {0}({1}): date ({2}), disable ads? {3}", item.name, item.Sku, date.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), AdsManager.AllAdsDisabled));
                    
                    TrackingManager.Instance.TrackPurchaseEvent(item, false, orderId, date.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), purchase.purchaseToken);
                }
            }
        }

        /// <summary>
        /// Works like a new purchase, except that the log text and the tracking call mark it as
        /// restored.
        /// </summary>
        protected override void HandleGooglePurchaseRestored(Prime31.GooglePurchase purchase) {
            if (purchase != null) {
                base.HandleGooglePurchaseRestored(purchase);
                var item = IAPItemDatabase.GetIAPItemBySku(purchase.productId);

                if (item) {
                    DateTime date = new DateTime(1970, 1, 1).AddTicks(purchase.purchaseTime * 10000);
                    if (date.CompareTo(AdsManager.DisableAdsPatchDate) >= 0) {
                        AdsManager.AllAdsDisabled = true;
                    }
                    var orderId = string.IsNullOrEmpty(purchase.orderId) ? Guid.NewGuid().ToString() : purchase.orderId;
                    Debug.Log(string.Format("restored purchase {0}({1}): date ({2}), disable ads? {3}", item.name, item.Sku, date.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), AdsManager.AllAdsDisabled));
                    
                    TrackingManager.Instance.TrackPurchaseEvent(item, true, orderId, date.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"), purchase.purchaseToken);
                }
            }
        }
        #endregion

        protected override string[] GetArrayOfItemSkus() {
            return IAPItemDatabase.GetArrayOfItemSkus();
        }

        #region Events
        protected override void OnConsumeSuccessful(string sku) {
            base.OnConsumeSuccessful(sku);
            AdsManager.AllAdsDisabled = true;
        }

        /// <summary>
        /// The base is not called; PerformPurchase handles the grant.
        /// </summary>
        protected override void OnPurchased(string sku, bool restored = false) {
            PerformPurchase(sku, restored);
        }

        protected override void OnPurchaseCanceled(string error) {
            base.OnPurchaseCanceled(error);

            DateTime convertTime_utc = TimeZoneInfo.ConvertTimeToUtc(DateTime.Now);
            string timeString = System.Xml.XmlConvert.ToString(convertTime_utc, System.Xml.XmlDateTimeSerializationMode.Utc);
            // The failure is reported against lastClickedSKU, and the cancel event is sent only if
            // that SKU is a valid item.
            SelriNex.Unity.Spil.Instance.TrackIAPFailedEvent(error, this.lastClickedSKU, null, null);

            var iapItem = IAPItemDatabase.GetIAPItemBySku(this.lastClickedSKU);

            if (itemDataTable.ContainsKey(this.lastClickedSKU) && iapItem != null) {
                EventSystem.Instance.SendEvent<PurchaseCanceledEvent>(@event => {
                    @event.Item = iapItem;
                });
            }
        }
        #endregion

        #region Purchase
        public void PurchaseItemParentalGate(string sku, Action parentalGateClosed = null, bool saveParentalGate = true) {
            // With saveParentalGate, the gate key is per SKU; otherwise an empty key is passed.
            // parentalGateClosed runs only after the gate is passed and after the purchase request
            // starts, not when the purchase completes.
            UIParentalGate.Instance.ShowIOS(saveParentalGate ? "Purchase_" + sku : string.Empty, onSuccess: () => {
                PurchaseItem(sku);
                if (parentalGateClosed != null) { parentalGateClosed(); }
            });
        }

        public override void PurchaseItem(string sku) {
            // Connection is checked right after TryConnect. When not connected, the purchase
            // request is dropped and an error dialog is shown instead.
            TryConnect();
            if (IsConnected) {
                base.PurchaseItem(sku);
            } else {
                ErrorMessageDialogue.Instance.Show("IAP.NoConnection", "OK");
            }
        }
        #endregion

        private void PerformPurchase(string sku, bool restored = false) {
            var iapItem = IAPItemDatabase.GetIAPItemBySku(sku);

            if (itemDataTable.ContainsKey(sku) && iapItem != null) {
                // The item is granted before a consumable is consumed. Restores skip the ad
                // disabling, first-purchase tracking and sound, but still raise
                // PurchaseSucceededEvent with Restored set.
                iapItem.OnPurchased(restored);

                if (iapItem.IsConsumable) { ConsumeItem(sku); }

                if (!restored) {
                    AdsManager.AllAdsDisabled = true;
                    TrackingManager.Instance.TryTrackFirstTimePurchase(iapItem.Sku);
                    elbeRo.Audio.AudioManager.Play("score");
                }

                EventSystem.Instance.SendEvent<PurchaseSucceededEvent>(@event => {
                    @event.Item = iapItem;
                    @event.Restored = restored;
                });
            } else {
                Debug.LogError(sku + " is not a valid IAP item");
            }
        }

        #region Progress Functions
        /// <summary>
        /// Both progress hooks have empty bodies, so nothing is shown or hidden from this manager.
        /// </summary>
        protected override void ShowProgress(string title, string message) {
        }

        protected override void HideProgress() {
        }
        #endregion
    }
}
