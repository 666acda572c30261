/*
 * Builds and drives the costume shop grid. FillGrid returns the current child items to the pool,
 * then creates one ShopItem per visible costume and, for each pack without the
 * TooManyUnlockedCostumes flag, a pack item with optional filler cells, and repositions the grid.
 * PostInit chooses what to scroll to: an expiring limited offer, then a new costume shown once,
 * then the selected costume, then the first item. Selection runs from SelectItem through the
 * ShopPreview callback into CostumeManager. Buy and BuyPack scroll to their target and broadcast
 * OnBought to child items, and lastPackCostumes carries a pack's costumes from BuyPack to its
 * scroll-complete callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CYVATRA;
using CYVATRA.Game.Costumes;
using CYVATRA.Legacy;
using CYVATRA.Shop;
using CYVATRA.UI.Shop;
using elbeRo.EventSystems;
using elbeRo.Platform;
using elbeRo.Pooling;
using elbeRo.Singleton;
using elbeRo.UI.Window;

[AddComponentMenu("CYVATRA/UI/Shop Grid")]
public class ShopGrid : UIGridExtended
{
	/// <summary>
	/// Cell whose selection frame is on. FillGrid sets it to the created item whose costume id
	/// matches the saved selection, and OnPostSelectItem replaces it.
	/// </summary>
	[HideInInspector]
	public ShopItem selected { get; private set; }
	public UILabel CostsLabel;
	public GameObject gridItemPrefab;
	[SerializeField]
	private GameObject gridPackItemPrefab;
	[SerializeField]
	private GameObject emptyFillerItemPrefab;

	protected override void Awake()
	{
		base.Awake();
		// The template is hidden so that the prefab object itself never shows as a grid cell.
		if (gridItemPrefab)
		{
			NGUITools.SetActive(gridItemPrefab, false);			
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		Singleton<EventSystem>.Instance.AddListener<ActivateCostumeEvent>(HandleActivateCostume);
	}

	protected override void OnDisable()
	{
		// Turns scrolling back on, so the next PostInit scrolls even if DisableScrollTo was called
		// while the grid was open.
		useScrollTo = true;
		Singleton<EventSystem>.Instance.RemoveListener<ActivateCostumeEvent>(HandleActivateCostume);
		base.OnDisable();
	}

	void HandleActivateCostume(ActivateCostumeEvent e)
	{
		// Any costume activation rebuilds the whole grid, so every cell reflects the new current
		// costume.
		InitItems();
	}
	
	public override void FillGrid()
	{
		// Without a current costume nothing is rebuilt and the old children stay as they are.
		if (!CostumeManager.CurrentCostume)
			return;
		
		int selectedId = CostumeManager.SelectedCostumeID;
		
		// return all active items
		ShopItem[] items = GetComponentsInChildren<ShopItem>();
		for (int i = 0; i < items.Count (); i++)
		{
			// Each of the three passes returns one cell type to the pool, and cells the pool does
			// not take are deactivated instead. GetComponentsInChildren without includeInactive
			// finds only active children, so a deactivated cell is not collected again on the next
			// rebuild.
			if (!GameObjectPool.ReturnToPool (items[i].gameObject)) {
				NGUITools.SetActive (items [i].gameObject, false);
			}
		}

		UIShopPackItem[] packItems = GetComponentsInChildren<UIShopPackItem>();
		for (int i = 0; i < packItems.Count (); i++)
		{
			if (!GameObjectPool.ReturnToPool (packItems[i].gameObject)) {
				NGUITools.SetActive (packItems [i].gameObject, false);
			}
		}

		UIEmptyFillerItem[] FillerItems = GetComponentsInChildren<UIEmptyFillerItem>();
		
		for (int i = 0; i < FillerItems.Count (); i++)
		{
			if (!GameObjectPool.ReturnToPool (FillerItems[i].gameObject)) {
				NGUITools.SetActive (FillerItems [i].gameObject, false);
			}
		}

		// add costumes
		List<CostumeItem> costumes = CostumeDatabase.GetAllItems();
		// Only the cell whose costume equals this one gets the "new" label.
		CostumeItem newCostume = CostumeManager.GetNewCostume();
		for (int i = 0; i < costumes.Count; i++)
		{
			CostumeItem costume = costumes[i];
			if (costume.IsVisible)
			{
				GameObject item = GameObjectPool.Instantiate (gridItemPrefab, cachedTransform);
				item.transform.localScale = gridItemPrefab.transform.localScale;
				NGUITools.SetActive(item, true);

				ShopItem shopItem = item.GetComponent<ShopItem>();
				shopItem.SetCostume(costume, costume == newCostume);
				shopItem.Grid = this;
				// Both the base-class Grid reference and the ShopGrid-typed grid field are set.
				// ShopItem.OnClick calls back through grid.
				shopItem.grid = this;
				
				UIDragScrollView dragScroll = item.GetComponent<UIDragScrollView>();
				// Drags that start on a cell then move the enclosing scroll view.
				dragScroll.scrollView = GetComponentInParent<UIScrollView>();
				
				if ( selectedId == costume.CostumeId )
				{
					selected = shopItem;
				}
			}
		}

		List<ShopPackItem> packs = MonoBehaviourSingleton<PackItemManager>.Instance.PackItems;
		for (int i = 0; i < packs.Count; i++) 
		{
			if (!packs [i].TooManyUnlockedCostumes) 
			{
				// With a filler prefab set, each pack takes three cells in the order filler, pack,
				// filler. For example, two eligible packs add six children after the costume
				// cells.
				GameObject filler = null;
				if (emptyFillerItemPrefab) {
					filler = GameObjectPool.Instantiate (emptyFillerItemPrefab, cachedTransform);
					filler.transform.localScale = emptyFillerItemPrefab.transform.localScale;
					NGUITools.SetActive (filler, true);
				}
			
				GameObject packItem = GameObjectPool.Instantiate (gridPackItemPrefab, cachedTransform);
				packItem.transform.localScale = gridPackItemPrefab.transform.localScale;
				NGUITools.SetActive (packItem, true);
			
				UIShopPackItem shopPackItem = packItem.GetComponent<UIShopPackItem> ();
				shopPackItem.SetCostumes (packs [i].Costumes, packs [i].FlipHorizontally);
			
				shopPackItem.UpdateLabels (packs [i]);
				shopPackItem.Grid = this;
				shopPackItem.ShopGrid = this;
			
				UIDragScrollView dragScroll = packItem.GetComponent<UIDragScrollView> ();
				dragScroll.scrollView = GetComponentInParent<UIScrollView> ();
			
				if (emptyFillerItemPrefab) {
					// Both fillers are recorded on the pack item, so it holds references to the
					// cells around it.
					shopPackItem.FillerItems.Add (filler);
					filler = GameObjectPool.Instantiate (emptyFillerItemPrefab, cachedTransform);
					filler.transform.localScale = emptyFillerItemPrefab.transform.localScale;
					NGUITools.SetActive (filler, true);
					shopPackItem.FillerItems.Add (filler);
				}
			}
		}

		Grid.Reposition();
	}

	public void DisableScrollTo()
	{
		useScrollTo = false;
	}

	public void EnableScrollTo()
	{
		useScrollTo = true;
	}

	private void OnTweenOut()
	{
        // Stops any running scroll, then tweens back to the first item.
        StopAllMovement();
        ScrollTo(0, true, null);
	}

	protected override void PostInit()
	{
		base.PostInit();
		if (useScrollTo) {
			if (!CostumeManager.CurrentCostume || Items == null)
				return;
			
			int idToScrollTo = CostumeManager.SelectedCostumeID;
			
			CostumeItem nC = CostumeManager.GetNewCostume();
			if (nC) {
				// The flag is stored per costume id and defaults to true. The first PostInit after
				// a costume becomes new scrolls to it and clears the flag, for example the key
				// "ShouldShowNewCostume7" for id 7. Later opens fall back to the selected costume.
				bool shouldShow = PlayerPrefsManager.GetBool ("ShouldShowNewCostume" + nC.CostumeId, true);
				if (shouldShow) {
					PlayerPrefsManager.SetBool ("ShouldShowNewCostume" + nC.CostumeId, false);
					idToScrollTo = nC.CostumeId;	
				}
			}
			
			UIGridItem itemToShow = null;

			var expOffer = MonoBehaviourSingleton<LimitedItemManager>.Instance.TryFindExpiringOffer();

			foreach (var elem in Items)
			{
				ShopItem item = elem.GetComponent<ShopItem>();
				var offer = elem.GetComponent<UILimitedItem>();

				// While an expiring offer exists, the costume id is ignored. Cells without
				// UILimitedItem are skipped, and the loop does not break, so the last matching
				// offer cell wins.
				if (expOffer != null)
				{
					if (offer == null)
						continue;
					if (expOffer.Costume == offer.DolphinCostume)
						itemToShow = elem;
				}
				else if (item && item.Costume.CostumeId == idToScrollTo)
				{
					itemToShow = elem;
					break;
				}
			}
			// If nothing matched, the grid falls back to the first item, and it does not scroll at
			// all when Items is empty.
			if (!itemToShow)
				itemToShow = Items.FirstOrDefault();
			if (itemToShow)
				ScrollTo(itemToShow.Index);
		}
	}

	internal override void ScrollTo(int index, bool tween = false, System.Action<UIGridItem> onCompleteScroll = null)
	{
		base.ScrollTo(index, tween, onCompleteScroll);
	}

	public void OnPostSelectItem(ShopItem item)
	{
		// Moves the frame from the old selection to the new one. Every ShopItem then recomputes
		// its green and white stat colors against the newly selected costume.
		if (selected != null)
		{
			selected.SetSelected(false);
		}
		
		selected = item;
		
		if (selected != null){
			selected.SetSelected(true);
		}
		
		// update all buffs display
		foreach (UIGridItem i in Items)
		{
			ShopItem j = i.GetComponent<ShopItem>();
			if (j) {
				j.UpdateBuffsDisplay(selected.Costume);				
			}
		}

		if (selected != null) {
			AbstractShopMenu shopMenu = MonoBehaviourSingleton<MenuManager>.Instance.CurrentMenu as AbstractShopMenu;
			// The polaroid is updated only when the current menu is a shop menu.
			if (shopMenu != null) {
				shopMenu.UpdatePolaroid (selected.Costume.PreviewImage, selected.Costume.PolaroidOffset);
			}
		}
	}

	public void SelectItem(ShopItem item)
	{
		// The preview commits the costume only through OnCompleteSelectCostume when it finishes.
		// OnPostSelectItem runs at once, so the frame and buff colors change before the costume is
		// actually set. If there is no ShopPreview, this path never calls
		// CostumeManager.SetCostume.
		ShopPreview preview = (ShopPreview)FindObjectOfType(typeof(ShopPreview));
		if ( preview )
		{
			preview.OnSelectItem(item, OnCompleteSelectCostume, item);
		}
		
		OnPostSelectItem(item);
	}

	void OnCompleteSelectCostume(object param)
	{
		ShopItem item = param as ShopItem;
		if ( item )
		{
			// After the costume is committed, every cell re-initializes, so ownership and
			// selection visuals match the new state.
			CostumeManager.SetCostume(item.Costume);
			
			// update all items
			foreach (UIGridItem i in Items)
			{
				ShopItem j = i.GetComponent<ShopItem>();
				if (j) {
					j.UpdateData();
				}
			}
		}
	}

	internal void Buy(CostumeItem costume)
	{
		// A purchase goes ahead if the player can afford it or if the costume unlocks by video or
		// IAP. Coins are removed only for plain coin purchases.
		if ( costume.CanAfford || costume.UnlockViaVideo || costume.UnlockViaIAP)
		{
			GoogleAnalyticsCYVATRA.Analytics.LogEvent ("outfit", "buy", costume.name, 0);

			if ( !costume.UnlockViaVideo && !costume.UnlockViaIAP )
			{
				string name = costume.name;
				CYVATRA.LocalPlayer.RemoveCredits(costume.Price, MoneyType.Coin, name, "2");
			}

			CostumeManager.BuyCostume(costume);

			ShopItem item = GetItem(costume.CostumeId);
			ScrollTo(item.Index, true);
			// OnBought reaches every descendant. Each ShopItem re-initializes only if the costume
			// is its own.
			BroadcastMessage("OnBought", costume, SendMessageOptions.DontRequireReceiver);

			SelectItem(item);
			
		}
	}

	/// <summary>
	/// Holds the last pack's costumes between BuyPack and the scroll-complete callback.
	/// </summary>
	private List<CostumeItem> lastPackCostumes;
	public void BuyPack(ShopPackItem costumePack)
	{
		// BuyPack itself grants nothing. It scrolls, with a tween, to the cell with
		// ScrollTargetID, and UnlockPackEffect runs once the scroll completes.
		lastPackCostumes = costumePack.Costumes;

		ShopItem item = GetItem(costumePack.ScrollTargetID);
		ScrollTo(item.Index, true,UnlockPackEffect);
	}

	void UnlockPackEffect(UIGridItem grid)
	{
		if (lastPackCostumes != null)
		{
			// Each pack costume is broadcast as bought, so its cell refreshes, and the cell plays
			// confetti.
			for(int i = 0; i<lastPackCostumes.Count;i++)
			{
				BroadcastMessage("OnBought", lastPackCostumes[i], SendMessageOptions.DontRequireReceiver);
				ShopItem item = GetItem (lastPackCostumes [i].CostumeId);
				item.ShowConfetti ();
			}

			ShopItem item2 = GetItem (lastPackCostumes [lastPackCostumes.Count - 2].CostumeId);
			item2.Costume.CostumePrefab.PlayChooseAudio();
		}

		
	}
	
	public ShopItem GetItem(int id)
	{
		// A linear search over the active child ShopItems by costume id that returns the first
		// match, or null if no cell matches.
		ShopItem[] items = GetComponentsInChildren<ShopItem>();
		for (int i = 0, imax = items.Length; i < imax; i++)
		{
			ShopItem item = items[i];
			if ( item.Costume && item.Costume.CostumeId == id )
			{
				return item;
			}
		}
		
		return null;
	}

	public ShopItem GetItem(CostumeItem costume)
	{
		// A null costume gives null without searching.
		return costume ? GetItem(costume.CostumeId) : null;
	}
}
