/*
 * Shows a dialog that offers one in-app purchase to unlock the level editor's tricks and
 * backgrounds. OnAwake wires the buy button, hides the two sprite templates and subscribes to the
 * bought event. Show records a cancel callback before the base class shows the dialog. UpdateData
 * rebuilds the headline and refills both sprite grids from pooled copies of the templates. It
 * shows the buy button with its price only while the IAP manager is connected. A click must pass
 * the parental gate before the purchase starts, and the bought event closes the dialog.
 */
using elbeRo.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIUnlockAllEditorItemsDialog : AbstractDialog<UIUnlockAllEditorItemsDialog>
{
	[SerializeField] private LocalizationSelector hedlineLoca = new LocalizationSelector("LevelEditor");

	[SerializeField][Header("Dynamic Data")] private UILabel headlineLabel = null;

	[SerializeField][Header("Buttons")] private GameObject buyButton = null;
	[SerializeField] private UILabel buyButtonLabel = null;

	[SerializeField] private GameObject itemSpritePrefab = null;
	[SerializeField] private GameObject worldSpritePrefab = null;
	[SerializeField] private UIGrid itemSpriteGrid = null;
	[SerializeField] private UIGrid worldSpriteGrid = null;

	private Action currentCancel;

	/// <summary>
	/// The setter ignores its value, so this dialog always leaves the current menu visible.
	/// </summary>
	public override bool HideCurrentMenu { get { return false; } set { } }

	protected override void OnAwake()
	{
		base.OnAwake();

		if (buyButton) UIEventListener.Get(buyButton).onClick = HandleBuyButtonClickEvent;

		if (itemSpritePrefab) NGUITools.SetActive(itemSpritePrefab, false);
		if (worldSpritePrefab) NGUITools.SetActive(worldSpritePrefab, false);

		Singleton<EventSystem>.Instance.AddListener<UnlockEditorItemsBoughtEvent>(HandleUnlockEditorItemsBoughtEvent);
	}

	/// <summary>
	/// onCancel is kept for PerformDefaultAction, which runs it after the hide.
	/// </summary>
	public void Show(Action onHide = null, Action onCompleted = null, Action onCancel = null)
	{
		currentCancel = onCancel;
		base.Show(onHide, onCompleted);
	}

	public override void UpdateData()
	{
		// With an empty LocaID the English template is used; for example, 12 tricks and 4 arenas
		// give "Unlock 12 tricks + 4 backgrounds".
		var unlockAllLoca = string.IsNullOrEmpty(hedlineLoca.LocaID) ? "Unlock {TRICKS} tricks + {BACKGROUNDS} backgrounds" : Localizer.Get(hedlineLoca.LocaID);

		if (headlineLabel) headlineLabel.text = unlockAllLoca.Substitute(new Dictionary<string, string>()
		{
			{ "{TRICKS}", LevelEditorSettings.Instance.Tricks.Count.ToString() },
			{ "{BACKGROUNDS}", MonoBehaviourSingleton<LevelEditorBackground>.Instance.ArenaCount.ToString() }
		});

		if (itemSpriteGrid && itemSpritePrefab)
		{
			// Counting down keeps the remaining indexes valid if returning a child detaches it.
			// Only active children go back to the pool.
			for (int i = itemSpriteGrid.transform.childCount - 1; i >= 0; i--)
			{
				var child = itemSpriteGrid.transform.GetChild(i).gameObject;
				if (child.activeSelf) GameObjectPool.ReturnToPool(child);
			}

			for (int i = 0; i < LevelEditorSettings.Instance.Tricks.Count; i++)
			{
				var itemObject = GameObjectPool.Instantiate(itemSpritePrefab, itemSpriteGrid.transform);
				NGUITools.SetActive(itemObject, true);

				UISpriteExtension.ApplySerializedSprite(itemObject.GetComponent<UISprite>(), LevelEditorSettings.Instance.Tricks[i].Image, false, true);

			}

			itemSpriteGrid.Reposition();

		}

		if (worldSpriteGrid && worldSpritePrefab)
		{
			for (int i = worldSpriteGrid.transform.childCount - 1; i >= 0; i--)
			{
				var child = worldSpriteGrid.transform.GetChild(i).gameObject;
				if (child.activeSelf) GameObjectPool.ReturnToPool(child);
			}

			for (int i = 0; i < LevelEditorSettings.Instance.Worlds.Count; i++)
			{
				var itemObject = GameObjectPool.Instantiate(worldSpritePrefab, worldSpriteGrid.transform);
				NGUITools.SetActive(itemObject, true);

				var itemSprite = itemObject.GetComponent<UISprite>();

				UISpriteExtension.ApplySerializedSprite(itemSprite, LevelEditorSettings.Instance.Worlds[i].thumbnail, false, true);

				// Each later thumbnail gets a higher depth, so it draws above the earlier ones.
				itemSprite.depth = i + 2;
			}

			worldSpriteGrid.Reposition();
		}

		if (Singleton<IAPManager>.Instance.IsConnected)
		{
			string itemPrice = "no connection";
			Singleton<IAPManager>.Instance.GetPrice(IAPManager.UnlockAllEditorItemSKU, out itemPrice);

			if (buyButtonLabel) buyButtonLabel.text = itemPrice;

			buyButton.SetActive(true);
		}
		else
		{
			buyButton.SetActive(false);
		}
	}

	protected override void PerformDefaultAction()
	{
		Hide(() =>
		{
			if (currentCancel != null) currentCancel();
		});
	}

	private void HandleBuyButtonClickEvent(GameObject go)
	{
		Action currentCallback = () =>
		{
			Singleton<IAPManager>.Instance.PurchaseItem(IAPManager.UnlockAllEditorItemSKU);
		};

		// The purchase starts only if the gate allows it.
		MonoBehaviourSingleton<UIParentalGate>.Instance.Show(onAllowed: currentCallback);
	}

	private void HandleUnlockEditorItemsBoughtEvent(UnlockEditorItemsBoughtEvent e)
	{
		// A completed purchase closes the dialog, and ObjectCameraQueue is set only after the
		// hide.
		Hide(() => MonoBehaviourSingleton<LevelEditorWorldCamera>.Instance.ObjectCameraQueue = 2f);
	}
}
