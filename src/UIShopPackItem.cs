/*
 * Displays one purchasable costume pack in a shop grid. SetCostumes fills the preview sprites, and
 * UpdateLabels fills the name, prices and airtime and speed labels from a ShopPackItem. The buy
 * button shows only while the IAP manager is connected. A click goes through the parental gate
 * before purchasing by the pack's DiscountPrice. OnPackItemBought, matched by pack id, hides this
 * item and its filler items and repositions the owning grids.
 */
using UnityEngine;
using System.Collections.Generic;
using elbeRo;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Localization;
using elbeRo.UI.Window;
using CYVATRA.Game.Costumes;
using CYVATRA.Platform.IAP;
using CYVATRA.Social;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Shop;

[AddComponentMenu("CYVATRA/UI/Shop Pack Item")]
public class UIShopPackItem : UIGridItem
{
	[SerializeField]
	[VerifyNotNull]
	private UILabel				packName;
	
	[VerifyNotNull]
	[SerializeField]
	private UILabel				price;
	
	[VerifyNotNull]
	[SerializeField]
	private UILabel				discountPrice;
	
	[VerifyNotNull]
	[SerializeField]
	protected UILabel				airtime;
	
	[VerifyNotNull]
	[SerializeField]
	private UILabel				speed;
	
	
	[VerifyContiguous]
	[VerifyNotEmpty]
	[SerializeField]
	private List<UISprite>		uiCostumes;
	
	[VerifyNotNull]
	[SerializeField]
	private GameObject			buyButton;
	
	[VerifyNotNull]
	[SerializeField]
	private GameObject 		strikeThrough;
	
	private List<CostumeItem> dolphinCostumes;
	
	/// <summary>
	/// Set by UpdateLabels; the purchase and bought handlers read it, so UpdateLabels must run
	/// before either.
	/// </summary>
	private ShopPackItem packItem;
	
	private bool isAvailable = true;
	
	/// <summary>
	/// Grid objects that are hidden together with this item once its pack is bought.
	/// </summary>
	private List<GameObject> fillerItems = new List<GameObject>();
	
	#region properties
	public bool IsAvailable
	{
		get
		{
			return isAvailable;
		}
		set
		{
			isAvailable = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the sales grid.
	/// </summary>
	/// <value>The sales grid.</value>
	public SalesGrid SalesGrid
	{
		get;
		set;
	}
	
	public ShopGrid ShopGrid
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the filler items.
	/// </summary>
	/// <value>The filler items.</value>
	public List<GameObject> FillerItems
	{
		get
		{
			return fillerItems;
		}
		set
		{
			fillerItems = value;
		}
	}
	
	public GameObject BuyButton {
		get { return buyButton; }
		set { buyButton = value; }
	}
	#endregion
	
	#region UIGridImte implementation
	protected override void Awake()
	{
		base.Awake();
		
		// add listeners
		if (buyButton)
		{
			// Assigning with = replaces any onClick handler already on the button.
			UIEventListener.Get(buyButton).onClick = HandleBuyButtonClickEvent;
		}
	}
	#endregion
	
	/// <summary>
	/// A sprite slot changes only when a costume with a preview image exists at the same index.
	/// Costumes beyond the slot count are ignored, and unmatched slots keep their old sprite. A
	/// flip list shorter than the slots leaves the extra slots unflipped.
	/// </summary>
	public void SetCostumes(List<CostumeItem> costumes, List<bool> flip) 
	{
		dolphinCostumes = costumes;
		
		for (int i = 0; i < uiCostumes.Count; i++)
		{
			if  (i < costumes.Count && uiCostumes[i] && costumes[i].PreviewImage != null)
			{
				uiCostumes[i].ApplySerializedSprite(costumes[i].PreviewImage, true, false);
				if (i < flip.Count && flip[i]) {
					uiCostumes[i].flip = UIBasicSprite.Flip.Horizontally;
				} else {
					uiCostumes[i].flip = UIBasicSprite.Flip.Nothing;
				}
			}
		}
	}

	public virtual void UpdateLabels(ShopPackItem pack) 
	{
		string formattedPrice = string.Empty;
		string formattedDiscountPrice = string.Empty;
	
		// When the IAP manager is not connected, both prices are blanked and the buy button is
		// hidden.
		if (Singleton<IAPManager>.Instance.IsConnected)
		{
			Singleton<IAPManager>.Instance.GetPrice(pack.BasePrice.ToString(), out formattedPrice);
			Singleton<IAPManager>.Instance.GetPrice(pack.DiscountPrice.ToString(), out formattedDiscountPrice);
			
			// The strike-through is shown only when a base price could be formatted.
			if (formattedPrice != string.Empty)
			{
				price.text = formattedPrice;
				strikeThrough.SetActive(true);
			}

			else
			{
				price.text = string.Empty;
				strikeThrough.SetActive(false);
			}	

			if (formattedDiscountPrice != string.Empty)
			{
				discountPrice.text = formattedDiscountPrice;
			}

			else
			{
				discountPrice.text = string.Empty;
			}
			
			buyButton.SetActive(true);
			buyButton.GetComponent<Collider>().enabled = true;
		}
				
		else
		{
			price.text = string.Empty;
			discountPrice.text = string.Empty;
			strikeThrough.SetActive(false);
			
			buyButton.SetActive(false);
		}

		packItem = pack;
		packName.text = Localizer.Get(pack.PackName);
		
		if (airtime != null) {
			// For example, AirTime 0.25 rounds to 25, giving "25%[-] " followed by the localized
			// Airtime text without its last character; [-] is NGUI's colour-end tag.
			int airTime = Mathf.RoundToInt(pack.AirTime * 100);
			string airText = Localizer.Get("Airtime");
			airText = airText.Remove(airText.Length-1);
			airtime.text = airTime.ToString() + "%[-] " + airText;
			airtime.color = Color.yellow;
		}
		if (speed != null) {
			int sp = Mathf.RoundToInt(pack.Speed * 100);
			string speedText = Localizer.Get("Speed");
			speedText = speedText.Remove(speedText.Length-1);
			speed.text = sp.ToString() + "%[-] " + speedText;
			speed.color = Color.yellow;
		}
	}

	private void HandleBuyButtonClickEvent(GameObject go)
	{		
		UIParentalGate.Instance.ShowIOS (null, false, null, null, 
					() => {
							// The purchase is identified by the pack's DiscountPrice value, not by
							// its id.
							Singleton<IAPManager>.Instance.PurchaseItem(packItem.DiscountPrice);
					}, null);
	}
	
	private void OnActivateShopComplete(Menu menu)
	{
		UIParentalGate.Instance.ShowIOS (null, false, null, null, 
					() => {
							Singleton<IAPManager>.Instance.PurchaseItem(packItem.DiscountPrice);
					}, null);
	}
	
	private void OnPackItemBought(int id)
	{
		// Notifications for other packs are ignored.
		if (packItem != null && packItem.Id == id)
		{
			AchievementChecker.CheckAndReportShoppingAchievements();
			gameObject.SetActive(false);
			
			for (int i = 0; i < fillerItems.Count; i++)
			{
				fillerItems[i].SetActive(false);
			}
			
			// The grids are repositioned so the remaining items close the gap left by the hidden
			// ones.
			if (SalesGrid != null && SalesGrid.Grid != null)
			{
				SalesGrid.Grid.Reposition();
			}
			
			if (ShopGrid != null && ShopGrid.Grid != null)
			{
				ShopGrid.Grid.Reposition();
			}
		}
	}
}
