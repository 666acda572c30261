/*
 * One costume cell in the shop grid. SetCostume stores the costume, and Initialize derives all of
 * the cell's visuals from it: ownership, selection frame, buff comparison, price or video badge,
 * and the IAP special styling. The cell stays current by re-running Initialize when event-system
 * messages about its own costume arrive (bought, sold, or the preference keys for ownership and
 * unlock) and when ShopGrid broadcasts OnBought. A click selects an owned costume through the
 * owning ShopGrid. Otherwise it runs a rewarded video that buys through a ShopGrid, or stores the
 * costume id and fades to the ShopBuy menu. OnReturnedToPool clears the cell so FillGrid can reuse
 * pooled instances.
 */
using CYVATRA;
using CYVATRA.Ads;
using CYVATRA.Events.Costumes;
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;
using CYVATRA.Shop.Packages.Unlockables;
using CYVATRA.Social;
using CYVATRA.ThirdParty;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Localization;
using elbeRo.Pooling;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;

[AddComponentMenu("CYVATRA/UI/Shop Item")]
public class ShopItem : UIGridItem
{
	/// <summary>
	/// Set through SetCostume and cleared in OnReturnedToPool. Most members read it without a null
	/// check, so it must be set before they run.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private CostumeItem m_costume;
	public CostumeItem Costume { 
		get { 
			return m_costume; 
		} 
		private set {
			m_costume = value;
		}
	}
	public UILabel LabelPrice;
	public UILabel LabelNew;
	public UISprite Sprite;
	public UISprite coinSprite;
	public UISprite BackgroundEnabled;
	public UISprite BackgroundDisabled;
	[SerializeField]
	private GameObject selectionFrame;
	[SerializeField]
	private GameObject confettiEffect;
	public UILabel airtime;
	public UILabel speed;
	[SerializeField]
	private UILabel airtimeAmount;
	[SerializeField]
	private UILabel speedAmount;
	public ParticleSystem sparkles;
	[SerializeField]
	private GameObject WatchVideo;
	[SerializeField]
	private GameObject specialLabel;
	[SerializeField]
	private GameObject coinPrice;
	[SerializeField]
	private SerializedSprite originalBackground;
	[SerializeField]
	private SerializedSprite originalDisabledBackground;
	[SerializeField]
	private SerializedSprite specialBackground;
	/// <summary>
	/// Ownership cached by the last Initialize. It also counts initially owned costumes that
	/// Initialize buys on the spot.
	/// </summary>
	private bool bought;
	
	/// <summary>
	/// Assigned by ShopGrid.FillGrid. OnClick selects owned costumes through it.
	/// </summary>
	[HideInInspector]
	public ShopGrid grid;

	private static readonly Color coinFontColor = Color.yellow;

	protected override void OnEnable()
	{
		base.OnEnable();
		Singleton<EventSystem>.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
		Singleton<EventSystem>.Instance.AddListener<BoughtCostumeEvent>(HandleBoughtCostumeEvent);
		Singleton<EventSystem>.Instance.AddListener<SoldCostumeEvent>(HandleSoldCostumeEvent);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		// Resets saturation, so an instance greyed out elsewhere comes back at full color when it
		// is reused.
		gameObject.SetSaturation(1f);
		
		Singleton<EventSystem>.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
		Singleton<EventSystem>.Instance.RemoveListener<BoughtCostumeEvent>(HandleBoughtCostumeEvent);
		Singleton<EventSystem>.Instance.RemoveListener<SoldCostumeEvent>(HandleSoldCostumeEvent);
	}

	private void HandlePlayerPrefsEvent(PlayerPrefsEvent ev)
	{
		if (ev.Key.Equals("SelectedCostume"))
		{
			int selectedId = CostumeManager.SelectedCostumeID;
			if (selectionFrame)
			{
				// Only the cell matching the saved id shows its frame. For example, with selected
				// id 3, only the cell with CostumeId 3 lights up.
				NGUITools.SetActive(selectionFrame, selectedId == Costume.CostumeId);
			}
		}
		else if (ev.Key == "HasCostume"+Costume.CostumeId ||
				 ev.Key == "CostumeUnlocked"+Costume.CostumeId)
		{
			UpdateData();
		}
	}

	private void HandleBoughtCostumeEvent(BoughtCostumeEvent ev)
	{
		if (ev.Costume == Costume)
		{
			UpdateData();
		}
	}

	private void HandleSoldCostumeEvent(SoldCostumeEvent ev)
	{
		if (ev.Costume == Costume)
		{
			UpdateData();
		}
	}

	void OnReturnedToPool ()
	{
		// Clears the cell's binding and sparkle state, so a pooled instance carries nothing into
		// its next SetCostume.
		Index = -1;
		Costume = null;
		Grid = null;

		if (sparkles) {
			sparkles.enableEmission = false;
			sparkles.Clear ();
			sparkles.time = 0f;
		}

		gameObject.SetSaturation(1f);
	}
	
	private void Initialize(bool isNewCostume = false)
	{
		GetComponent<Collider>().enabled = true;

		// Ownership is worked out first because every later visibility choice depends on it. A
		// costume whose UnlockType is InitiallyOwned is bought here the first time its cell
		// initializes.
		this.bought = Costume.IsBought;
		if (Costume.UnlockType == UnlockType.InitiallyOwned && !bought)
		{
			CostumeManager.BuyCostume(Costume);
			bought = true;
		}
		
		NGUITools.SetActive(BackgroundEnabled.gameObject, bought);
		NGUITools.SetActive(BackgroundDisabled.gameObject, !bought);
		
		if (Sprite && Costume.PreviewImage != null)
		{
			Sprite.ApplySerializedSprite(Costume.PreviewImage);
		}
		
		int selectedId = CostumeManager.SelectedCostumeID;
		if ( selectionFrame )
		{
			NGUITools.SetActive(selectionFrame, selectedId == Costume.CostumeId);
		}
		
		// The stats are compared against the costume currently worn, not the one selected in the
		// grid.
		UpdateBuffsDisplay( CostumeManager.CurrentCostume);
		
		if ( LabelNew )
		{
			NGUITools.SetActive(LabelNew.gameObject, isNewCostume);
		}
		
		if ( sparkles )
		{
			sparkles.enableEmission = Costume.ShowSparkles;
		}


		// The video badge replaces the coin price only for costumes that are unowned and unlock by
		// video.
		var watchVideo = Costume.UnlockViaVideo && !bought;
		if (LabelPrice != null)
		{
			LabelPrice.color = coinFontColor;
			// An unowned costume costing 250 shows "250" in yellow next to the coin sprite. Once
			// owned, the label is emptied and hidden.
			LabelPrice.text = bought ? string.Empty : Costume.Price.ToString();
			NGUITools.SetActive(LabelPrice.gameObject, !watchVideo && !bought);
		}
		if (coinSprite != null)
		{
			NGUITools.SetActive(coinSprite.gameObject, !watchVideo && !bought);
		}
		if (WatchVideo != null)
		{
			NGUITools.SetActive(WatchVideo, watchVideo);
		}
		// An unowned IAP costume shows the special label and special background instead of a coin
		// price. Every other case restores the original backgrounds and hides the special label.
		if (Costume.UnlockViaIAP && !bought)
		{
			if (specialLabel != null)
				NGUITools.SetActive(specialLabel, true);
			if (coinPrice != null)
				NGUITools.SetActive(coinPrice, false);
			if (specialBackground != null)
			{
				if (BackgroundEnabled != null)
				{
					BackgroundEnabled.ApplySerializedSprite(specialBackground);
				}
				if (BackgroundDisabled != null)
				{
					BackgroundDisabled.ApplySerializedSprite(specialBackground);
				}
			}
		}
		else
		{
			if (specialLabel != null)
				NGUITools.SetActive(specialLabel, false);
			// The coin price is switched on only for unowned coin purchases.
			if (coinPrice != null && !Costume.UnlockViaVideo && !bought)
				NGUITools.SetActive(coinPrice, true);
			if (BackgroundEnabled != null && originalBackground != null)
			{
				BackgroundEnabled.ApplySerializedSprite(originalBackground);
			}
			if (BackgroundDisabled != null && originalDisabledBackground != null)
			{
				BackgroundDisabled.ApplySerializedSprite(originalDisabledBackground);
			}
		}
	}

	protected void OnLocalize(Localizer loca)
	{
		UpdateBuffsDisplay( CostumeManager.CurrentCostume);
	}
	
	/// <summary>
	/// Shows this cell's costume stats as rounded percentages, colored green when higher than
	/// costume c. For example, an AirTime of 1.25 shows "125%", green against a c with 1.0. IAP
	/// costumes are always yellow.
	/// </summary>
	public void UpdateBuffsDisplay(CostumeItem c)
	{
		if ( airtime )
		{
			airtime.text = Localizer.Get("Airtime");
			airtime.color = Color.white;
		}

		if (airtimeAmount != null)
		{
			airtimeAmount.text = Mathf.RoundToInt(Costume.AirTime*100).ToString()+"%";
			airtimeAmount.color = c.AirTime < Costume.AirTime ? Color.green : Color.white;
			if (Costume.UnlockViaIAP)
			{
				airtimeAmount.color = Color.yellow;
			}
		}
		
		if ( speed )
		{
			speed.text = Localizer.Get("Speed");
			speed.color = Color.white;
		}
		
		if (speedAmount != null)
		{
			speedAmount.text = Mathf.RoundToInt(Costume.Speed*100).ToString()+"%";
			speedAmount.color = c.Speed < Costume.Speed ? Color.green : Color.white;
			if (Costume.UnlockViaIAP)
			{
				speedAmount.color = Color.yellow;
			}
		}
	}

	void OnClick()
	{
		// unlocked costume, select it
		if ( Costume.IsBought )
		{
			grid.SelectItem(this);
		}
		// else show the buy dialog
		else
		{
			if (Costume.UnlockViaVideo)
			{
				MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS(null, false, null, null, () => {
					AdsManager.ShowRewardedVideo (
						(bool success) => { if (!success) return; //done
							Menu menu = MonoBehaviourSingleton<MenuManager>.Instance.CurrentMenu;
							if (menu != null)
							{
								ShopGrid[] grids = menu.GetComponentsInChildren<ShopGrid>(true);
								// The first ShopGrid of the current menu, if any, grants the costume.
								if (grids.Length > 0 && grids [0] && Costume != null)
								{
									grids [0].Buy (Costume);
									AchievementChecker.CheckAndReportAmazingAchievement ();
									AchievementChecker.CheckAndReportShoppingAchievements ();
								}
							}
						}
						,
						AdLocation.General,
						true, new System.Collections.Generic.Dictionary<string, object>(){{"location", "Unlock Costume" }}
					);
					MonoBehaviourSingleton<SpilCYVATRA>.Instance.TrackEvent("rewardButtonClicked", new System.Collections.Generic.Dictionary<string, string>(){{"type", "free_outfit" }});});
			}
			else
			{
				// The costume id is saved under "CurrentBuyItem" before the menu switch.
				PlayerPrefs.SetInt("CurrentBuyItem", Costume.CostumeId);

				Menu menu = GetComponentInParent<Menu>();
				var tweenOut = menu.Transitions;
				// Fades out, activates the ShopBuy menu while the screen is dark, then fades back
				// in.
				CameraFade.FadeOut(() => {
					MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ShopBuy");
					CameraFade.FadeIn();
				});
			}
		}
	}
	
	public void SetSelected(bool val)
	{
		if (selectionFrame != null)
		{
			NGUITools.SetActive(selectionFrame, val);
		}
	}
	
	public void SetCostume(CostumeItem c, bool isNewCostume = false)
	{
		Costume = c;
		Initialize(isNewCostume);
	}
	
	/// <summary>
	/// Receives ShopGrid's OnBought broadcast. Only the cell showing the bought costume rebuilds.
	/// </summary>
	private void OnBought(CostumeItem c)
	{
		if (c == Costume)
		{
			Initialize();
		}
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
		// The base refresh runs first, then the visuals are rebuilt from the costume's current
		// state.
		Initialize();
	}

    public void ShowConfetti()
	{
		// Spawns a pooled confetti instance under this cell at its position.
		if (confettiEffect)
		{
			GameObject cI = GameObjectPool.Instantiate (confettiEffect, cachedTransform, cachedTransform.position);
		}
	}
}
