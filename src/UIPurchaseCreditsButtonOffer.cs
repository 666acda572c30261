/*
 * A store button for a coin purchase offer that is only available for a limited time. When
 * enabled, it fills in the price labels and refreshes them whenever a coin doubler is bought.
 * Every frame, it counts down an expiry time that is stored in player prefs. The first time no
 * expiry is stored, the expiry is set `showForDays` ahead. Once that time passes, the offer is
 * flagged as expired, and the button either removes itself from a sale grid or navigates the menu
 * back.
 */
using System;
using UnityEngine;

[AddComponentMenu("CYVATRA/UI/UIPurchaseCreditsButtonOffer")]
public class UIPurchaseCreditsButtonOffer : UIBase
{
	[SerializeField]
	private bool coindoubler;

	[SerializeField]
	private UISprite cddoneSprite;

    [SerializeField]
    private UILabel creditsLabel;

	[SerializeField]
	private UILabel priceLabel;

	[SerializeField]
	private UILabel oldPriceLabel;

	[SerializeField]
	private string sku;

	[SerializeField]
	private string oldSku;

	[SerializeField]
	private UILabel timeRemaining;

	[SerializeField]
	private bool inSaleList;

	[SerializeField]
	private float showForDays = 3f;

	public string FormattedPrice
	{
		set
		{
			priceLabel.text = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		UpdateData();
		// An offer that already expired in an earlier session is hidden right away instead of
		// waiting for `Update` to notice.
		bool expired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
		if (expired && inSaleList)
		{
			HandleOfferExpired();
		}
		// The listener is added here and removed in `OnDisable`, so only active buttons refresh
		// when a coin doubler is bought.
		Singleton<EventSystem>.Instance.AddListener<CoinDoublerBoughtEvent>(HandleCoinDoublerBoughtEvent);
	}

	protected override void OnDisable()
	{
		Singleton<EventSystem>.Instance.RemoveListener<CoinDoublerBoughtEvent>(HandleCoinDoublerBoughtEvent);
		base.OnDisable();
	}

	private void OnClick()
	{
		bool expired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
		// A purchase goes through the parental gate only when the offer has not expired and the
		// store is connected. For a coin doubler offer, it also requires that the doubler is not
		// already owned.
		if (!expired && Singleton<IAPManager>.Instance.IsConnected && (!coindoubler || !IAPManager.HasCoinDoubler))
		{
			MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS(false, null, null, delegate
			{
				Singleton<IAPManager>.Instance.PurchaseItem(sku);
			});
		}
	}

	private void HandleCoinDoublerBoughtEvent(CoinDoublerBoughtEvent ev)
	{
		UpdateData();
	}

	public void UpdateData()
	{
		string outString = string.Empty;
		if (Singleton<IAPManager>.Instance.IsConnected)
		{
			// A failed price lookup leaves the label empty instead of showing a stale value.
			priceLabel.text = ((!Singleton<IAPManager>.Instance.GetPrice(sku, out outString)) ? string.Empty : (outString + "!!"));
		}
		else
		{
			priceLabel.text = string.Empty;
		}
		outString = string.Empty;
		if (Singleton<IAPManager>.Instance.IsConnected)
		{
			string sometxt = Localizer.Get("previous_price_tier_amount_txt");
			string oldprice = ((!Singleton<IAPManager>.Instance.GetPrice(oldSku, out outString)) ? string.Empty : outString);
			// If the old price lookup fails, the localized prefix still shows, followed by a
			// trailing space.
			oldPriceLabel.text = sometxt + " " + oldprice;
		}
		else
		{
			oldPriceLabel.text = string.Empty;
		}
		// Once a coin doubler is owned, its prices are hidden and the done sprite is shown
		// instead. Other offers show the coin amount for `sku`.
		if (coindoubler)
		{
			bool cdd = IAPManager.HasCoinDoubler;
			NGUITools.SetActive(priceLabel.gameObject, !cdd);
			NGUITools.SetActive(oldPriceLabel.gameObject, !cdd);
			NGUITools.SetActive(cddoneSprite.gameObject, cdd);
		}
        else
        {
            NGUITools.SetActive(creditsLabel.gameObject, true);
            creditsLabel.text = Singleton<IAPManager>.Instance.GetCoinPackValue(sku).IntToStringCulture();
        }
	}

	public void Update()
	{
		UpdateTimer();
	}

	private void UpdateTimer()
	{
		DateTime expirationDate = PlayerPrefsManager.GetObject<DateTime>("Coins.Offer");
		bool expired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
		// A stored value equal to `DateTime.MinValue` is treated as "no expiry set yet".
		if (!expired && expirationDate == DateTime.MinValue)
		{
			expirationDate = DateTime.Now.AddDays(showForDays);
			PlayerPrefsManager.SetObject("Coins.Offer", expirationDate);
		}
		DateTime currentDate = DateTime.Now;
		// These are the components of the remaining time span, not totals. For example, 2 days, 5
		// hours and 30 minutes remaining displays as 2 days and 5 hours.
		int days = (expirationDate - currentDate).Days;
		int hours = (expirationDate - currentDate).Hours;
		// Only exactly 1 uses the singular form, so 0 uses the plural.
		string dayText = ((days == 1) ? Localizer.Get("day_txt") : Localizer.Get("days_txt"));
		string hourText = ((hours == 1) ? Localizer.Get("hour_txt") : Localizer.Get("hours_txt"));
		timeRemaining.text = days + " " + dayText + "\n" + hours + " " + hourText;
		// The expired flag stops `HandleOfferExpired` from running again on later frames.
		if ((expirationDate - currentDate).TotalSeconds <= 0.0 && !expired)
		{
			HandleOfferExpired();
		}
	}

	public void HandleOfferExpired()
	{
		PlayerPrefsManager.SetBool("Coins.Offer.Expired", true);
		if (!inSaleList)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.NavigateBack();
			return;
		}
		// In a sale list, the button deactivates itself and the parent grid is repositioned so the
		// remaining entries close the gap.
		NGUITools.SetActive(base.gameObject, false);
		UIGrid component = GetComponentInParent<UIGrid>();
		component.Reposition();
	}
}
