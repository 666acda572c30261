/*
 * A time-limited coin offer built on the purchase button. Its state lives in player prefs keyed by
 * the app version. That state is an end date, set on the first Update to now plus showForDays, and
 * an expired flag, set when this SKU is bought. GetMoreCoinsMenu reads both to pick the offer menu
 * or the plain coins menu. Update refreshes the countdown label each frame, and UpdateData adds a
 * price suffix and the old price on top of the base display.
 */
using System;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Platform;
using CYVATRA.Attributes;
using CYVATRA.Events;
using CYVATRA.Events.IAP;
using CYVATRA.Platform.IAP;
using UnityEngine;
using CoinPack = CYVATRA.Platform.IAP.Components.CoinPackComponent;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI.Menu
{
	[AddComponentMenu("CYVATRA/UI/UIPurchaseCreditsButtonOffer")]
	public sealed class UIPurchaseCreditsButtonOffer: UIPurchaseCreditsButton
	{
		#pragma warning disable 649
		[SerializeField] private UILabel oldPriceLabel;
		[SerializeField] [Sku] private string oldSku;
		[SerializeField] private UILabel timeRemaining;
		[SerializeField] private bool inSaleList;
		/// <summary>
		/// Length of the offer window in days, applied when the end date is first stored.
		/// </summary>
		[SerializeField] private float showForDays = 3;
		#pragma warning restore 649

		public string FormattedPrice { set { priceLabel.text = value; } }

		/// <summary>
		/// DateTime.MinValue means no end date has been stored yet for this app version.
		/// </summary>
		private static DateTime EndDate
	    {
	        // The app version is part of the key, so each version starts its own offer window.
	        get { return PlayerPrefsManager.GetDateTime("Coins.Offer_" + Application.version, DateTime.MinValue); }
	        set { PlayerPrefsManager.SetDateTime("Coins.Offer_" + Application.version, value);}
	    }

	    private static bool OfferExpired
	    {
	        get { return PlayerPrefsManager.GetBool("Coins.Offer.Expired_" + Application.version); }
	        set { PlayerPrefsManager.SetBool("Coins.Offer.Expired_" + Application.version, value);}
	    }

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateData();

		    // This key has no version suffix, so it is a separate pref from the one behind
		    // OfferExpired.
		    bool showExpired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
            if(showExpired && inSaleList)
		    {
		        HandleOfferExpired();
		    }
			EventSystem.Instance.AddListener<PurchaseSucceededEvent>(HandlePurchaseSucceededEvent);
		}

		protected override void OnDisable()
		{
			EventSystem.Instance.RemoveListener<PurchaseSucceededEvent>(HandlePurchaseSucceededEvent);
			base.OnDisable();
		}

	    public void Update()
	    {
	        UpdateTimer();
	    }

		protected override void OnClick()
		{
			// The purchase is skipped while the unversioned expired pref is set.
			bool showExpired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
			if (!showExpired)
			{
                base.OnClick();
			}
		}

		private void HandlePurchaseSucceededEvent(PurchaseSucceededEvent @event)
		{
			// Only a purchase of this button's SKU ends the offer; buying other items leaves it
			// running.
			if (@event.Item.Sku.Equals(sku))
		    {
			    HandleOfferExpired();
			}
		}

		public override void UpdateData()
		{
			base.UpdateData();

		    string formattedPrice = string.Empty;
			bool gotPrice = IAPManager.Instance.GetPrice(sku, out formattedPrice);
			// Replaces the price that base.UpdateData just wrote. A price of 1.99 shows as 1.99!!,
			// and a failed lookup leaves the label empty.
			priceLabel.text = gotPrice ? formattedPrice + "!!" : string.Empty;
			
			string formattedOldPrice = string.Empty;
			IAPManager.Instance.GetPrice(oldSku, out formattedOldPrice);
			string previousPriceTierAmount = Localizer.Get("previous_price_tier_amount_txt");
		    oldPriceLabel.text = string.IsNullOrEmpty(formattedOldPrice) ? string.Empty : previousPriceTierAmount + " " + formattedOldPrice;
        }
		
		public static string GetMoreCoinsMenu()
		{
			var menu = "MoreCoins";
			if (OfferExpired == false)
			{
		        // The offer menu is chosen while not expired and the end date is either unset or
		        // still ahead. An end date two hours ahead gives MoreCoinsOffer, and one a second
		        // past gives MoreCoins.
		        if (EndDate == DateTime.MinValue || (EndDate - DateTime.Now).TotalSeconds > 0)
		        {
		            menu = "MoreCoinsOffer";
		        }
			}
			return menu;
		}

		private void UpdateTimer()
        {
            DateTime endDate = EndDate;
            // The end date is written once per version, on the first frame before expiry. The
            // local copy is used below because EndDate reads prefs on every access.
            if (OfferExpired == false && EndDate == DateTime.MinValue)
            {
                endDate = DateTime.Now.AddDays(showForDays);
                EndDate = endDate;
            }

            DateTime now = DateTime.Now;
            // Negative once the end date has passed; it is formatted without clamping.
            TimeSpan remaining = endDate - now;
            timeRemaining.text = remaining.ToDayTimeString();
        }

		/// <summary>
		/// Only the flag is set; the countdown keeps updating, and the menu choice changes on the
		/// next GetMoreCoinsMenu call.
		/// </summary>
		public void HandleOfferExpired()
		{
			OfferExpired = true;
		}
	}
}
