/*
 * Drives Google in-app billing for a subclass singleton. TryConnect starts billing, the
 * billing-supported answer queries the inventory for the subclass's skus, and that answer fills
 * itemDataTable and the set of owned skus. Store answers arrive through the plugin's static
 * events, subscribed in the constructor, and become calls of the subclass's OnPurchased plus the
 * public OnPurchaseFinished and restore events. The restoring flag decides how an inventory answer
 * is handled: during a restore, every purchased item is replayed as a restored purchase; otherwise
 * the answer only refreshes the tables.
 */
using System;
using System.Collections.Generic;
using elbeRo.Singleton;
using Prime31;
using UnityEngine;

namespace CYVATRA.Platform.IAP
{
    /// <summary>
    /// The store connection under the game's IAP manager: connects to Google billing, keeps the
    /// store's product data (itemDataTable) and the owned skus, and hands purchases, restores and
    /// consumes to the subclass through the virtual handlers. Answers of the store arrive later,
    /// through the plugin's events.
    /// </summary>
    public abstract class AbstractIAPManager<T> : AbstractSingleton<T> where T : class, new()
    {
        /// <summary>
        /// Store data of every sku the store knows, filled by the inventory query.
        /// </summary>
        protected readonly Dictionary<string, GoogleSkuInfo> itemDataTable = new Dictionary<string, GoogleSkuInfo>();

        /// <summary>
        /// Set by PurchaseItem before the store call; the purchase-failed handler keeps only the
        /// error, so failures are reported against this sku (empty before any purchase).
        /// </summary>
        protected string lastClickedSKU = string.Empty;

        /// <summary>
        /// Skus the store reported as owned, plus purchases and restores since; consuming removes a
        /// sku so it can be bought again.
        /// </summary>
        private readonly HashSet<string> purchasedSkus = new HashSet<string>();
        /// <summary>
        /// connecting stops TryConnect from starting billing twice while the first start is
        /// pending; restoring marks the next inventory answer as a restore.
        /// </summary>
        private bool connecting;
        private bool restoring;

        /// <summary>
        /// (success, sku, restored) after every purchase answer of the store.
        /// </summary>
        public event Action<bool, string, bool> OnPurchaseFinished;
        public event Action OnPurchaseRestoreFinishedEvent;
        public event Action<string> OnPurchaseRestoreFailedEvent;

        public bool IsConnected { get; private set; }

        public bool ShowConnectingDialogs { get; set; }

        protected AbstractIAPManager()
        {
            ShowConnectingDialogs = true;
            // Each constructed instance subscribes to the plugin's static events, so it receives
            // every store answer.
            GoogleIABManager.billingSupportedEvent += HandleBillingSupported;
            GoogleIABManager.billingNotSupportedEvent += HandleBillingNotSupported;
            GoogleIABManager.queryInventorySucceededEvent += HandleQueryInventorySucceeded;
            GoogleIABManager.queryInventoryFailedEvent += HandleQueryInventoryFailed;
            GoogleIABManager.purchaseSucceededEvent += HandleGooglePurchaseSuccessful;
            GoogleIABManager.purchaseFailedEvent += (error, response) => OnPurchaseCanceled(error);
            GoogleIABManager.consumePurchaseSucceededEvent += purchase => OnConsumeSuccessful(purchase.productId);
            GoogleIABManager.consumePurchaseFailedEvent += error => Debug.LogWarning("IAP consume failed: " + error);
        }

        #region Connection
        /// <summary>
        /// Starts billing once; the inventory is queried when the store answers.
        /// </summary>
        public void TryConnect()
        {
            // Returns without effect while connected or while a connect is pending, so repeated
            // calls start billing only once.
            if (IsConnected || connecting)
            {
                return;
            }
            connecting = true;
            if (ShowConnectingDialogs)
            {
                // This progress is hidden only when the inventory query answers or billing is
                // refused, not when billing is merely supported.
                ShowProgress("IAP.Connecting.Title", "IAP.Connecting.Message");
            }
            GoogleIAB.init(string.Empty);
        }

        private void HandleBillingSupported()
        {
            connecting = false;
            IsConnected = true;
            GoogleIAB.queryInventory(GetArrayOfItemSkus());
        }

        private void HandleBillingNotSupported(string error)
        {
            connecting = false;
            HideProgress();
            Debug.LogWarning("IAP billing not supported: " + error);
        }

        private void HandleQueryInventorySucceeded(List<GooglePurchase> inventory, List<GoogleSkuInfo> items)
        {
            // The tables are filled first, so during a restore the subclass's handlers already see
            // current prices and owned skus.
            HandleGoogleQueryInventorySuccessful(inventory, items);
            HideProgress();

            if (restoring)
            {
                restoring = false;
                // Only items in Purchased state are replayed, each raising OnPurchaseFinished with
                // restored true; the restore-finished event follows after the last one.
                for (int i = 0; i < inventory.Count; i++)
                {
                    if (inventory[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                    {
                        HandleGooglePurchaseRestored(inventory[i]);
                    }
                }
                if (OnPurchaseRestoreFinishedEvent != null)
                {
                    OnPurchaseRestoreFinishedEvent();
                }
            }
        }

        private void HandleQueryInventoryFailed(string error)
        {
            HideProgress();
            Debug.LogWarning("IAP inventory query failed: " + error);

            // A failure during a restore ends it and passes on the store's error text; outside a
            // restore, it is only logged.
            if (restoring)
            {
                restoring = false;
                if (OnPurchaseRestoreFailedEvent != null)
                {
                    OnPurchaseRestoreFailedEvent(error);
                }
            }
        }
        #endregion

        #region Google
        protected virtual void HandleGoogleQueryInventorySuccessful(List<GooglePurchase> inventory, List<GoogleSkuInfo> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // An indexer instead of Add, so a repeated query overwrites known skus instead of
                // throwing.
                itemDataTable[items[i].productId] = items[i];
            }
            for (int i = 0; i < inventory.Count; i++)
            {
                if (inventory[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                {
                    purchasedSkus.Add(inventory[i].productId);
                }
            }
        }

        protected virtual void HandleGooglePurchaseSuccessful(GooglePurchase purchase)
        {
            // Marked owned before OnPurchased runs, so HasPurchased is already true inside the
            // subclass handler; OnPurchaseFinished comes last.
            purchasedSkus.Add(purchase.productId);
            OnPurchased(purchase.productId);
            FinishPurchase(true, purchase.productId, false);
        }

        protected virtual void HandleGooglePurchaseRestored(GooglePurchase purchase)
        {
            purchasedSkus.Add(purchase.productId);
            OnPurchased(purchase.productId, true);
            FinishPurchase(true, purchase.productId, true);
        }
        #endregion

        #region Purchase
        public virtual void PurchaseItem(string sku)
        {
            lastClickedSKU = sku;
            GoogleIAB.purchaseProduct(sku);
        }

        /// <summary>
        /// Asks the store for the owned items again; each one comes back through
        /// HandleGooglePurchaseRestored.
        /// </summary>
        public void RestoreTransactions()
        {
            if (!IsConnected)
            {
                // Without a connection, the restore fails at once with "not connected" and no
                // query is sent.
                if (OnPurchaseRestoreFailedEvent != null)
                {
                    OnPurchaseRestoreFailedEvent("not connected");
                }
                return;
            }
            restoring = true;
            GoogleIAB.queryInventory(GetArrayOfItemSkus());
        }

        /// <summary>
        /// A consumed sku is no longer owned, so it can be bought again.
        /// </summary>
        public void ConsumeItem(string sku)
        {
            // Removed locally before the store confirms; if the consume fails, only a warning is
            // logged, and the sku stays absent until an inventory query reports it Purchased
            // again.
            purchasedSkus.Remove(sku);
            GoogleIAB.consumeProduct(sku);
        }

        public bool HasPurchased(string sku)
        {
            return purchasedSkus.Contains(sku);
        }

        /// <summary>
        /// The store's formatted price; false (and an empty price) for a sku the store does not
        /// know.
        /// </summary>
        public bool GetPrice(string sku, out string price)
        {
            GoogleSkuInfo info;
            // Guards against a null sku and a null entry; a sku the inventory query never returned
            // yields false and an empty price.
            if (sku != null && itemDataTable.TryGetValue(sku, out info) && info != null)
            {
                price = info.price;
                return true;
            }
            price = string.Empty;
            return false;
        }

        private void FinishPurchase(bool success, string sku, bool restored)
        {
            if (OnPurchaseFinished != null)
            {
                OnPurchaseFinished(success, sku, restored);
            }
        }
        #endregion

        #region Events
        protected abstract string[] GetArrayOfItemSkus();

        /// <summary>
        /// restored is true only when called from HandleGooglePurchaseRestored.
        /// </summary>
        protected abstract void OnPurchased(string sku, bool restored = false);

        protected virtual void OnConsumeSuccessful(string sku)
        {
            purchasedSkus.Remove(sku);
        }

        protected virtual void OnPurchaseCanceled(string error)
        {
            Debug.Log("IAP purchase of " + lastClickedSKU + " canceled: " + error);
            FinishPurchase(false, lastClickedSKU, false);
        }
        #endregion

        #region Progress Functions
        protected abstract void ShowProgress(string title, string message);

        protected abstract void HideProgress();
        #endregion
    }
}
