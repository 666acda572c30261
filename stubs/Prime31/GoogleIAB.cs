// Stand-in for Prime31's Google in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). A store that answers unpaid: billing starts, the inventory is empty, every purchase
// is cancelled and nothing can be consumed. The store knows every sku it is asked about (title = sku,
// a placeholder price). Answers come on a later frame, as the plugin's do. Only a test's own call to
// GoogleIABManager.SimulatePurchaseForTest makes a purchase succeed; that purchase is owned until consumed.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		public static void init(string publicKey)
		{
			UnityEngine.Debug.Log("[GoogleIAB] init");
			StubLoop.Later(() => GoogleIABManager.billingSupportedEvent?.Invoke());
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		public static void queryInventory(string[] skus)
		{
			var known = new List<GoogleSkuInfo>();
			foreach (var sku in skus ?? new string[0])
				known.Add(new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = "0.99" });
			var owned = new List<GooglePurchase>(GoogleIABManager.owned);
			StubLoop.Later(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(owned, known));
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			UnityEngine.Debug.Log("[GoogleIAB] purchase " + sku + ": cancelled (no store here)");
			StubLoop.Later(() => GoogleIABManager.purchaseFailedEvent?.Invoke("User canceled", 1));
		}

		public static void consumeProduct(string sku)
		{
			var purchase = GoogleIABManager.owned.Find(p => p.productId == sku);
			if (purchase == null)
				StubLoop.Later(() => GoogleIABManager.consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku));
			else
			{
				GoogleIABManager.owned.Remove(purchase);
				StubLoop.Later(() => GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(purchase));
			}
		}
	}

	public static class GoogleIABManager
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<string, int> purchaseFailedEvent;
		public static Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;

		// Purchases a test made succeed, until consumed.
		internal static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

		/// <summary>Stand-in only, for tests: reports the purchase as paid.</summary>
		public static void SimulatePurchaseForTest(GooglePurchase purchase)
		{
			owned.Add(purchase);
			purchaseSucceededEvent?.Invoke(purchase);
		}
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased,
			Canceled,
			Refunded
		}

		public string orderId;
		public string productId;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;
		public string purchaseToken;

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, state: {2}, time: {3}", productId, orderId, purchaseState, purchaseTime);
		}
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string description;
		public string price;

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}", productId, title, price);
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			UnityEngine.Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(obj));
		}
	}
}
