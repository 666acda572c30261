/*
 * Displays and buys one in-app item, either a coin pack or the coin doubler. UpdateData writes the
 * store's formatted price for the SKU. It then shows the coin amount from the item database, or
 * for the doubler toggles the price band, price and done sprite by ownership. A click starts a
 * parental-gated purchase unless this is the doubler and it is already owned. While enabled, the
 * doubler-bought event refreshes the display.
 */
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using elbeRo.Platform;
using elbeRo.Localization;
using CYVATRA.Events;
using CYVATRA.Attributes;
using CYVATRA.Platform.IAP;
using CYVATRA.Platform.IAP.Components;

namespace CYVATRA.UI.Menu
{
	/// <summary>
	/// User Interface for purchase Button
	/// </summary>
	[AddComponentMenu("CYVATRA/UI/UIPurchaseCreditsButton")]
	public class UIPurchaseCreditsButton : UIBase
	{
		#pragma warning disable 649
		[SerializeField] private bool coindoubler;
		[SerializeField] private UISprite cddoneSprite;
		[SerializeField] private UISprite cdpriceBand;
		[SerializeField] private UILabel creditsLabel;
		[SerializeField] protected UILabel priceLabel;
		/// <summary>
		/// Store product id used for the price lookup, the purchase and the coin pack value.
		/// </summary>
		[SerializeField] [Sku] protected string sku;
		#pragma warning restore 649
		
		protected override void Awake()
		{
			base.Awake();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			EventSystem.Instance.AddListener<CoinDoublerBoughtEvent>(HandleCoinDoublerBoughtEvent);
		}

		protected override void OnDisable()
		{
			EventSystem.Instance.RemoveListener<CoinDoublerBoughtEvent>(HandleCoinDoublerBoughtEvent);
			base.OnDisable();
		}

		protected virtual void OnClick()
		{
			bool doublerPurchased = IAPManager.HasCoinDoubler;
			// A coin pack can be bought again and again; the doubler can be bought only until it
			// is owned.
			if (!coindoubler || !doublerPurchased)
			{
				IAPManager.Instance.PurchaseItemParentalGate(sku);
			}
		}
		
		private void HandleCoinDoublerBoughtEvent(CoinDoublerBoughtEvent @event)
		{
			UpdateData();
		}

		public virtual void UpdateData()
		{
			string formattedPrice = string.Empty;
			IAPManager.Instance.GetPrice(sku, out formattedPrice);
			priceLabel.text = formattedPrice;

			if (coindoubler)
			{
				var doublerPurchased = IAPManager.HasCoinDoubler;
				// Once the doubler is owned, the price band and price hide and the done sprite
				// shows in their place.
				NGUITools.SetActive(cdpriceBand.gameObject, !doublerPurchased);
				NGUITools.SetActive(priceLabel.gameObject, !doublerPurchased);
				NGUITools.SetActive(cddoneSprite.gameObject, doublerPurchased);
			}
			else
			{
				NGUITools.SetActive(creditsLabel.gameObject, true);
				creditsLabel.text = GetCoinPackValue(sku).IntToStringCulture();
			}
		}

		private int GetCoinPackValue(string sku)
		{
			// Returns 0 when the SKU is unknown or the item has no coin pack component, so the
			// label then shows zero.
			IAPItemSettings iapItemSetting = IAPItemDatabase.GetIAPItemBySku(sku);
			if (iapItemSetting != null)
			{
				CoinPackComponent coinPack = iapItemSetting.GetComponent<CoinPackComponent>();
				if (coinPack != null)
				{
					return coinPack.CoinValue;
				}
			}
			return 0;
		}
	}
}
