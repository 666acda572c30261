/*
 * Builds a shop grid of power-up entries from the PowerUpManager singleton's PowerUpItems list.
 * Existing ShopPowerItem children are first handed back to the pool, then one copy of a template
 * prefab is made per item and linked to this grid and its enclosing scroll view. Buy enables a
 * power-up through the manager, finds its entry by id to play confetti, and broadcasts OnBought
 * down this grid's hierarchy.
 */
using UnityEngine;
using System.Linq;
using CYVATRA.PowerUp;
using CYVATRA.Legacy;
using elbeRo.Pooling;
using elbeRo.Singleton;

[AddComponentMenu("CYVATRA/UI/Shop Powers Grid")]
public class ShopPowersGrid : UIGridExtended 
{
    [SerializeField]
	private GameObject		gridPowerPrefab = null;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Hides the template itself so only the pooled copies made in FillGrid, which are
		// activated explicitly, appear in the grid.
		if (gridPowerPrefab)
		{
			NGUITools.SetActive(gridPowerPrefab, false);
		}
	}
	
	#region GridExtended implementation
	public override void FillGrid()
	{
		// Without the manager there is no item list, so the grid is left as it is.
		if (!MonoBehaviourSingleton<PowerUpManager>.Instance)
		{
			return;
		}
		
		ShopPowerItem[] shopPowerItems = GetComponentsInChildren<ShopPowerItem>();
		{
			for (int index = 0; index < shopPowerItems.Count(); ++index)
			{
				// If the pool does not take an old entry back, it is only hidden, so stale entries
				// never show next to the new ones.
				if (!GameObjectPool.ReturnToPool(shopPowerItems[index].gameObject)) {
					NGUITools.SetActive(shopPowerItems[index].gameObject, false);
				}
			}
		}
		
		var items = MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUpItems;
		for (int i = 0; i < items.Count; ++i) {
			var item = items[i];
			var powerGo = GameObjectPool.Instantiate(gridPowerPrefab, cachedTransform);
			// Each copy gets the template's local scale no matter how it was parented.
			powerGo.transform.localScale = gridPowerPrefab.transform.localScale;
			
			NGUITools.SetActive(powerGo, true);
			var shopItem = powerGo.GetComponent<ShopPowerItem>();
			shopItem.UpdateValues(item);
			shopItem.Grid = this;
			shopItem.grid = this;
			
			var dragScrollView = powerGo.GetComponent<UIDragScrollView>();
			// Entries pass drags to the enclosing scroll view, so dragging an entry scrolls the
			// list.
			dragScrollView.scrollView = GetComponentInParent<UIScrollView>();
		}
		
		Grid.Reposition();
	}
	
	private void OnTweenOut() {
		StopAllMovement();
		ScrollTo(0, true, null);
	}
	
	internal override void ScrollTo(int index, bool tween = false, System.Action<UIGridItem> onCompleteScroll = null) {
		base.ScrollTo(index, tween, onCompleteScroll);
	}
	
	internal void Buy(PowerUpItem powerUp) {
		MonoBehaviourSingleton<PowerUpManager>.Instance.EnablePowerUp(powerUp.Id, true);
		var si = GetItem(powerUp.Id);
		si.ShowConfetti();
		BroadcastMessage("OnBought", powerUp, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Does a linear search over the active ShopPowerItem children and returns the first whose
	/// PowerUp id matches, or null; entries with no PowerUp are skipped.
	/// </summary>
	public ShopPowerItem GetItem(PowerUpType id) {
		foreach (var item in GetComponentsInChildren<ShopPowerItem>()) {
			if (item.PowerUp != null && item.PowerUp.Id == id) return item;
		}
		return null;
	}
	#endregion
}
