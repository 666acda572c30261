/*
 * Builds a scrollable grid of drag-and-drop items, one per trick in LevelEditorSettings, and finds
 * or centers the item for a given trick. Awake hides the item template and gives the grid a sort
 * by trick Id. PopulateGrid clears the current items, spawns new ones from the template, links
 * each trick back to its item and then repositions the grid. GetTrickItem and CenterOnTrick search
 * only active child items, so they find nothing before PopulateGrid has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILevelEditorGrid : CachedMonoBehaviour
{
	[SerializeField] private GameObject trickItemPrefab;		
	[SerializeField] private GameObject allItemsButton;
	[SerializeField] private UIGrid grid;

	public GameObject TrickItemPrefab { get { return this.trickItemPrefab; } }

	protected override void Awake()
	{
		base.Awake();

		if (this.trickItemPrefab) 
		{
			NGUITools.SetActive(this.trickItemPrefab, false);
		}

		if (this.grid)
		{
			this.grid.onCustomSort = sortGridItems;
		}
	}

	/// <summary>
	/// Grid order is ascending trick Id, and equal Ids compare as 1; if either transform lacks the
	/// item component the result is -1, which places x first.
	/// </summary>
	private int sortGridItems(Transform x, Transform y)
	{
		UILevelEditorDragDropItem item1 = x.GetComponent<UILevelEditorDragDropItem>();
		UILevelEditorDragDropItem item2 = y.GetComponent<UILevelEditorDragDropItem>();

		if (item1 && item2)
		{
			return item1.TrickItem.Id < item2.TrickItem.Id ? -1 : 1;
		}

		return -1;
	}

	public void PopulateGrid()
	{
		if (LevelEditorSettings.Instance == null)
		{
			return;
		}

		// GetComponentsInChildren skips inactive objects by default, so only live items are
		// cleared, and any item the pool refuses is just hidden.
		UILevelEditorDragDropItem[] items = this.GetComponentsInChildren<UILevelEditorDragDropItem>();
		for (int i = 0; i < items.Length; i++)
		{
			if (GameObjectPool.ReturnToPool(items[i].gameObject) == false)
			{
				NGUITools.SetActive(items[i].gameObject, false);
			}
		}

		List<LevelEditorTrickMetaData> tricks = LevelEditorSettings.Instance.Tricks;
		for (int i = 0; i < tricks.Count; ++i)
		{
			LevelEditorTrickMetaData trick = tricks[i];
			GameObject itemGameObject = GameObjectPool.Instantiate(this.trickItemPrefab, this.transform);

			itemGameObject.transform.localScale = this.trickItemPrefab.transform.localScale;

			UILevelEditorDragDropItem item = itemGameObject.GetComponent<UILevelEditorDragDropItem>();
			item.UpdateValues(trick);
			item.TrickState = trick.IsUnlocked ? UILevelEditorDragDropItem.TrickObjectState.Enabled : UILevelEditorDragDropItem.TrickObjectState.Locked;

			NGUITools.SetActive(itemGameObject, true);

			UIDragScrollView dragScrollView = itemGameObject.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = this.GetComponentInParent<UIScrollView>();

			// Stores the item on the metadata so the trick can reach its grid entry.
			trick.Original = item;
		}

		if (allItemsButton)
		{
			// Keeps the all-items button after the newly spawned trick items in sibling order.
			this.allItemsButton.transform.SetAsLastSibling();
		}

		if (this.grid)
		{
			this.grid.Reposition();
		}
	}

	public void CenterOnTrick(LevelEditorTrickMetaData trick, SpringPanel.OnFinished onFinished)
	{
		Transform holderTransform = this.transform;
		UICenterOnChild centerOnChild = holderTransform.GetComponent<UICenterOnChild>();
		if (centerOnChild != null)
		{
			// The callback is assigned even when no item matches the trick.
			centerOnChild.onFinished = onFinished;
			GameObject trickItem = GetTrickItem(trick);
			if (trickItem)
			{
				centerOnChild.CenterOn(trickItem.transform);
			}
		}
	}

	public GameObject GetTrickItem(LevelEditorTrickMetaData trick)
	{
		UILevelEditorDragDropItem[] items = this.GetComponentsInChildren<UILevelEditorDragDropItem>();
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].TrickItem == trick)
			{
				return items[i].gameObject;
			}
		}

		return null;
	}
}
