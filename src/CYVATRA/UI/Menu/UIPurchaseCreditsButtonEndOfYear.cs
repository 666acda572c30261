/*
 * A standalone purchase button that shows an older SKU's price, with a localized prefix, next to
 * the current price. UpdateData fills both prices. It then shows either the coin amount or the
 * doubler-owned state. While enabled it runs on the doubler-bought event; otherwise it runs only
 * when called. A click buys the SKU through the parental gate, except when this is a doubler that
 * is already owned.
 */
using elbeRo.EventSystems;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Platform;
using elbeRo.UI;
using CYVATRA.Attributes;
using CYVATRA.Events;
using CYVATRA.Platform.IAP;
using CYVATRA.Platform.IAP.Components;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI.Menu
{
	[AddComponentMenu("CYVATRA/UI/UIPurchaseCreditsButtonEndOfYear")]
	public sealed class UIPurchaseCreditsButtonEndOfYear : UIBase 
	{
		[SerializeField] private bool coindoubler;
		[SerializeField] private UISprite cddoneSprite;
		[SerializeField] private UILabel creditsLabel;
		[SerializeField] private UILabel priceLabel;
		[SerializeField] private UILabel oldPriceLabel;
		[SerializeField] [Sku] private string sku;
		/// <summary>
		/// A second product whose price is shown as the earlier price; it is never bought here.
		/// </summary>
		[SerializeField] [Sku] private string oldSku;
		
		/// <summary>
		/// A write-only shortcut onto the price label; the next UpdateData overwrites it.
		/// </summary>
		public string FormattedPrice { set { priceLabel.text = value; } }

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

		private void OnClick()
		{
			bool doublerPurchased = IAPManager.HasCoinDoubler;
			if (!coindoubler || !doublerPurchased)
			{
				// Passes null and true as the extra parental-gate arguments, where
				// UIPurchaseCreditsButton passes only the SKU.
				IAPManager.Instance.PurchaseItemParentalGate(sku, null, true);
			}
		}

		private void HandleCoinDoublerBoughtEvent(CoinDoublerBoughtEvent ev)
		{
			UpdateData();
		}

		public void UpdateData()
		{
			string formattedPrice = string.Empty;
			IAPManager.Instance.GetPrice(sku, out formattedPrice);
			priceLabel.text = formattedPrice;

			string previousPriceTierAmount = Localizer.Get("previous_price_tier_amount_txt");
			string formattedOldPrice = string.Empty;
			IAPManager.Instance.GetPrice(oldSku, out formattedOldPrice);
			// Left empty when no old price is found, so the prefix never shows alone; otherwise it
			// reads as the prefix, a space, then the old price.
			oldPriceLabel.text = string.IsNullOrEmpty(formattedOldPrice) ? string.Empty : (previousPriceTierAmount + " " + formattedOldPrice);

			if (coindoubler)
			{
				var doublerPurchased = IAPManager.HasCoinDoubler;
				// When the doubler is owned, both prices hide and the done sprite shows.
				NGUITools.SetActive(priceLabel.gameObject, !doublerPurchased);
				NGUITools.SetActive(oldPriceLabel.gameObject, !doublerPurchased);
				NGUITools.SetActive(cddoneSprite.gameObject, doublerPurchased);
			}
			else
			{
				NGUITools.SetActive(creditsLabel.gameObject, true);
				creditsLabel.text = GetCoinPackValue(sku).IntToStringCulture();
			}
		}

		/// <summary>
		/// Same lookup as in UIPurchaseCreditsButton: returns 0 when the SKU or its coin pack
		/// component is missing.
		/// </summary>
		private int GetCoinPackValue(string sku)
		{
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
