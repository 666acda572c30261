/*
 * Level-select grid that builds one pooled item per visible level of the current world, numbers
 * the items, and picks which one counts as current. SelectCurrent prefers a level awaiting its
 * unlock sequence and plays that unlock; otherwise it takes the last unlocked level. It then
 * scrolls to that item or reports it directly. Lock and unlock events reselect only while the grid
 * is enabled, and a set-level event scrolls to the matching item. Disabling resets state so the
 * next PostInit scrolls again.
 */
using UnityEngine;

[AddComponentMenu("CYVATRA/UI/LevelSelectionGrid")]
public class UILevelSelectionGrid : UIGridExtended 
{
	public GameObject gridItemPrefab;

	protected override void Awake()
	{
		base.Awake();
		
		// This listener is not removed in OnDisable, unlike the lock and unlock listeners.
		Singleton<EventSystem>.Instance.AddListener<SetLevelEvent>(HandleSetLevelEvent);

		if (gridItemPrefab)
		{
			NGUITools.SetActive(gridItemPrefab, false);
		}
	}

	protected override void OnEnable()
	{	
		base.OnEnable();

		Singleton<EventSystem>.Instance.AddListener<UnlockLevelEvent<LevelCYVATRA>>(HandleUnlockLevelEvent);
		Singleton<EventSystem>.Instance.AddListener<LockLevelEvent<LevelCYVATRA>>(HandleLockLevelEvent);
	}

	protected override void OnDisable()
	{
		// Resetting useScrollTo and CurrentItem makes the next PostInit scroll to and reselect the
		// current level.
		useScrollTo = true;

		CurrentItem = null;

		Singleton<EventSystem>.Instance.RemoveListener<UnlockLevelEvent<LevelCYVATRA>>(HandleUnlockLevelEvent);
		Singleton<EventSystem>.Instance.RemoveListener<LockLevelEvent<LevelCYVATRA>>(HandleLockLevelEvent);

		base.OnDisable();
	}

	private void HandleUnlockLevelEvent(UnlockLevelEvent<LevelCYVATRA> e)
	{
		SelectCurrent(true);
	}

	private void HandleLockLevelEvent(LockLevelEvent<LevelCYVATRA> e)
	{
		SelectCurrent(true);
	}

	private void HandleSetLevelEvent(SetLevelEvent e)
	{
		int itemsCount = Items.Count;
		for (int i = 0; i < itemsCount; i++)
		{
			UILevelItem item = (UILevelItem)Items[i];
			// Items without a level are skipped; the first item whose level Id matches is scrolled
			// to.
			if ((item.Level) && item.Level.Id == e.Level.Id)
			{
				ScrollTo(item.Index, false, null);
				break;
			}
		}
	}

	public override void FillGrid()
	{
		UILevelItem[] levels = GetComponentsInChildren<UILevelItem>();

		int levelsLength = levels.Length;
		for (int i = 0; i < levelsLength; ++i)
		{
			UILevelItem item = levels[i];
			// Items the pool does not take back are deactivated instead, so none of the old items
			// stays visible.
			if (!GameObjectPool.ReturnToPool(item.gameObject))
			{
				NGUITools.SetActive(item.gameObject, false);
			}
		}

		if (!MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance)
		{
			Debug.LogError("UILevelSelectionGrid.FillGrid: LevelManager not set!");
            return;
		}

		if (MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.CurrentWorld == null)
		{
			Debug.LogError("UILevelSelectionGrid.FillGrid: LevelManager current world not set!");
			return;
		}
		
		int levelNumber = 1;

		foreach (LevelCYVATRA level in MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.CurrentWorld.Level)
		{
			if (level.IsVisible)
			{
				// Items are parented under the grid at its position, with the prefab's scale.
				GameObject itemGO = GameObjectPool.Instantiate(gridItemPrefab, cachedTransform, cachedTransform.position, null, gridItemPrefab.transform.localScale);

				NGUITools.SetActive(itemGO, true);

				Collider itemCollider = itemGO.GetComponent<Collider>();
				if (itemCollider != null)
				{
					// Re-enabled on every item, including pooled ones reused from an earlier fill.
					itemCollider.enabled = true;
				}

				UILevelItem newItem = itemGO.GetComponent<UILevelItem>();
				newItem.SetLevel(level, levelNumber);
				newItem.Grid = this;
				
				//update levelNumber to reflect visible items
				if(level is LevelCYVATRAComingSoon == false) levelNumber++;

				UIDragScrollView dragScrollView = itemGO.GetComponent<UIDragScrollView>();
				// Links each item's dragging to the enclosing scroll view, so dragging an item
				// scrolls the list.
				dragScrollView.scrollView = GetComponentInParent<UIScrollView>();
			}
		}

		//force next call to SelectCurrent to call the OnSelected events
		//at least one last time
		CurrentItem = null;

		//update with just the current items
		Grid.Reposition();
	}
	

	private void OnTweenOut()
	{
		StopAllMovement();
		// scroll to the first level when we close the menu
		ScrollTo(0, true, null);
	}

	protected override void PostInit()
	{
		base.PostInit();

		// useScrollTo decides whether reselection animates a scroll or calls the completion
		// handler directly.
		if(useScrollTo)
		{
			SelectCurrent(true);
		}
		else
		{
			SelectCurrent(false);
		}
	}

	private void SelectCurrent(bool scroll)
	{
		UILevelItem item = null;
		if (MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance)
		{
			// filter out disabled items
			int itemsCount = Items.Count;
			// The first active item that is pending unlock with the unlock sequence wins and ends
			// the loop; otherwise the last unlocked, non-pending item is kept. With levels 1–3
			// unlocked and 4 pending with the sequence, item 4 is chosen; without the sequence,
			// item 3.
			for (int i = 0; i < itemsCount; i++)
			{
				UILevelItem levelItem = ((UILevelItem)Items[i]);
				if (levelItem.gameObject.IsActive())
				{
					if(levelItem.Level is LevelCYVATRAComingSoon) continue; //never mark a coming soon level as current
					if (levelItem.Level.IsPendingUnlock && levelItem.Level.ShouldPerformUnlockSequence)
					{
						item = levelItem;
						break;
					}
					else if (levelItem.Level.IsUnlocked && !levelItem.Level.IsPendingUnlock)
					{
						item = levelItem;
					}
				}
			}

			if (item && item.Level.IsPendingUnlock && item.Level.ShouldPerformUnlockSequence)
			{
				// The sparkle, if present, starts and emits before PerformUnlock runs.
				if (item.sparkle)
				{
					item.sparkle.Play();
					item.sparkle.enableEmission = true;
				}

				(item as UILevelItem).PerformUnlock();
			}
			if (item)
			{
				if (scroll)
				{
					ScrollTo(item.Index, true, OnCompleteScrollTo);
				}
				else
				{
					OnCompleteScrollTo(item);
				}
			}
		}
	}

	/// <summary>
	/// Completion callback for SelectCurrent; its body is empty, so finishing the scroll does
	/// nothing more here.
	/// </summary>
	private void OnCompleteScrollTo(UIGridItem gridItem)
	{

	}
}
