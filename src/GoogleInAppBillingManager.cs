/*
 * Wraps the Prime31 Google billing plugin behind the IInAppPurchaseManager interface and turns its
 * plugin callbacks into this class's own static events. The constructor attaches private handlers
 * to the GoogleIABManager events, and the finalizer detaches them. Initialize starts the plugin
 * and sets billingSupport to Pending. The billingSupportedEvent and billingNotSupportedEvent
 * handlers then settle it to Yes or No. Consume, Purchase and QueryInventory each start a
 * coroutine that polls billingSupport every frame until it leaves the waiting states. Then each
 * either calls the plugin or raises its failure event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using elbeRo.Platform.IAP;
using Coroutine = elbeRo.General.Coroutine;

/// <summary>
/// Display data for one product; price and priceValue are both kept as strings, with the currency
/// code held separately.
/// </summary>
public struct IAPData
{
	public string title;
	public string description;
	public string price;
	public string priceValue;
	public string currencyCode;

	public IAPData(string title, string description, string price, string priceValue, string currencyCode)
	{
		this.title = title;
		this.description = description;
		this.price = price;
		this.priceValue = priceValue;
		this.currencyCode = currencyCode;
	}
}


public class GoogleInAppBillingManager : elbeRo.Singleton.AbstractSingleton<GoogleInAppBillingManager>, IInAppPurchaseManager
{
	/// <summary>
	/// Shared by every routine below: Unknow before Initialize, Pending until the plugin reports,
	/// then Yes or No.
	/// </summary>
	public BillingSupport billingSupport = BillingSupport.Unknow;

	#region Singleton Cleanup
	/// <summary>
	/// Detaches the same nine handlers the constructor attaches, so the plugin's static events stop
	/// referring to this instance.
	/// </summary>
	~GoogleInAppBillingManager()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	#endregion

	/// <summary>
	/// Static events re-raised by the private handlers below; each is null-checked before raising,
	/// so having no subscribers is fine.
	/// </summary>
	public static event Action initializationSucceeded;
	public static event Action<string> initializationFailed;
	public static event Action<GooglePurchase> purchaseSucceeded;
	public static event Action<string> purchaseFailed;
	public static event Action<GooglePurchase> consumePurchaseSucceeded;
	public static event Action<string> consumePurchaseFailed;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceeded;
	public static event Action<string> queryInventoryFailed;
	public static event Action<string> onPurchase;
	public static event Action<string> onConsume;

	/// <summary>
	/// Subscribes before Initialize can run, so the plugin's billing-support answer to
	/// GoogleIAB.init is always caught.
	/// </summary>
	public GoogleInAppBillingManager()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	#region IInAppPurchaseManager members
	/// <summary>
	/// Only the Unknow case calls GoogleIAB.init. A repeat call while Pending does nothing. Once
	/// settled, a repeat call replays the stored result to subscribers without contacting the
	/// plugin again.
	/// </summary>
	public void Initialize(string key, string[] skus)
	{
		switch (billingSupport) {
		case BillingSupport.Unknow:
			GoogleIAB.init(key);
			billingSupport = BillingSupport.Pending;
			QueryInventory(skus);
			break;
		case BillingSupport.Pending:
			break;
		case BillingSupport.No:
			// Replays the failure through the handler so initializationFailed fires again. The
			// queued query then sees No and raises queryInventoryFailed.
			billingNotSupportedEvent("billing not supported");
			// Queued before billing is known; QueryInventoryInternal waits through both Unknow and
			// Pending.
			QueryInventory(skus);
			break;
		case BillingSupport.Yes:
			billingSupportedEvent();
			break;
		}
	}

	public void Consume(string sku)
	{
		Coroutine.Create(ConsumeInternal(sku), true);
	}

	public void Purchase(string sku)
	{
		Coroutine.Create(PurchaseInternal(sku), true);
	}

	public void QueryInventory(string[] skus)
	{
		Coroutine.Create(QueryInventoryInternal(skus), true);
	}
	#endregion

	#region Private methods

	#region Routines
	/// <summary>
	/// Waits only while Pending, so calling Consume before Initialize finds Unknow and goes
	/// straight to consumePurchaseFailed.
	/// </summary>
	IEnumerator ConsumeInternal(string sku)
	{
		while(billingSupport == BillingSupport.Pending)
		{
			yield return null;
		}

		if(billingSupport == BillingSupport.Yes)
		{
			if(onConsume != null)
			{
				// onConsume is raised before the plugin call, so listeners see the sku even if the
				// consume later fails.
				onConsume(sku);
			}
			GoogleIAB.consumeProduct(sku);
		}
		else
		{
			if(consumePurchaseFailed != null)
			{
				consumePurchaseFailed("Purchase failed: billing not supported");
			}
		}
	}

	/// <summary>
	/// Same waiting rule as ConsumeInternal: a purchase requested before Initialize fails at once
	/// with purchaseFailed.
	/// </summary>
	IEnumerator PurchaseInternal(string sku)
	{
		while(billingSupport == BillingSupport.Pending)
		{
			yield return null;
		}

		if(billingSupport == BillingSupport.Yes)
		{
			if(onPurchase != null)
			{
				onPurchase(sku);
			}
			GoogleIAB.purchaseProduct(sku);
		}
		else
		{
			if(purchaseFailed != null)
			{
				purchaseFailed("Purchase failed: billing not supported");
			}
		}
	}

	/// <summary>
	/// Unlike the purchase and consume routines, this also waits while Unknow, so a query can be
	/// queued before Initialize.
	/// </summary>
	IEnumerator QueryInventoryInternal(string[] skus)
	{
		while(billingSupport == BillingSupport.Unknow || billingSupport == BillingSupport.Pending)
		{
			yield return null;
		}

		if(billingSupport == BillingSupport.Yes)
		{
			// Signature auto-verification is switched on right before every inventory query.
			GoogleIAB.setAutoVerifySignatures(true);
			GoogleIAB.queryInventory(skus);
		}
		else
		{
			if(queryInventoryFailed != null)
			{
				queryInventoryFailed("QueryInventory failed: billing not supported.");
			}
		}
	}
	#endregion

	#region Event callbacks
	void billingSupportedEvent()
	{
		// Setting Yes releases every coroutine still polling in its wait loop.
		billingSupport = BillingSupport.Yes;
		Debug.Log("billingSupportedEvent");

		if(initializationSucceeded != null)
		{
			initializationSucceeded();
		}
	}
	
	void billingNotSupportedEvent(string error)
	{
		// Setting No makes every waiting and later routine take its failure branch.
		billingSupport = BillingSupport.No;
		Debug.Log("billingNotSupportedEvent: " + error);
		
		if(initializationFailed != null)
		{
			initializationFailed(error);
		}
	}
	
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Debug.Log("queryInventorySucceededEvent, skuscount: " + skus.Count + ", purchases: " + purchases.Count);
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
		
		if(queryInventorySucceeded != null)
		{
			queryInventorySucceeded(purchases, skus);
		}
	}
	
	void queryInventoryFailedEvent(string error)
	{
		Debug.Log("queryInventoryFailedEvent: " + error);
		
		if(queryInventoryFailed != null)
		{
			queryInventoryFailed(error);
		}
	}
	
	
	/// <summary>
	/// Only logged; no public event is raised at this stage, and success is reported later through
	/// purchaseSucceededEvent.
	/// </summary>
	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
	
	
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
		
		if(purchaseSucceeded != null)
		{
			purchaseSucceeded(purchase);
		}
	}
	
	/// <summary>
	/// The numeric response code appears only in the log; subscribers receive just the error text.
	/// </summary>
	void purchaseFailedEvent(string error, int response)
	{
		Debug.Log(string.Format("purchaseFailedEvent: (response {0}) {1}", response, error));
		
		if(purchaseFailed != null)
		{
			purchaseFailed(error);
		}
	}
	
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		
		if(consumePurchaseSucceeded != null)
		{
			consumePurchaseSucceeded(purchase);
		}
	}
	
	void consumePurchaseFailedEvent(string error)
	{
		Debug.Log("consumePurchaseFailedEvent: " + error);
		
		if(consumePurchaseFailed != null)
		{
			consumePurchaseFailed(error);
		}
	}
	#endregion

	#endregion

}
