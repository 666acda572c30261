/*
 * Lets the user browse worlds and pick a day or night show, applying the choice to the arena.
 * OnAwake wires the button clicks and subscribes to the unlock-purchase event. UpdateData pulls
 * the arena's current world and level type into the dialog. Next and previous wrap through the
 * worlds, and each move goes through SelectWorld, which refreshes the icon, label and lock
 * display. Only unlocked worlds are committed to selectedWorld and sent to the arena, so browsing
 * onto a locked world leaves the arena unchanged.
 */
using UnityEngine;
using CYVATRA.Events;
using CYVATRA.LevelEditor;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.UI.Dialogues;
using CYVATRA.World;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Singleton;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;

public class UIWorldSelectionDialog : AbstractDialog<UIWorldSelectionDialog> {
	
	[SerializeField]
	private GameObject dayTimeButton;
	
	[SerializeField]
	private GameObject nightTimeButton;
	
	[SerializeField]
	private GameObject nextWorldButton;
	
	[SerializeField]
	private GameObject previousWorldButton;
	
	[SerializeField]
	private GameObject currentWorldContainer;
	
	[SerializeField]
	private UISprite currentWorldSprite;
	
	[SerializeField]
	private UILabel currentWorldLabel;
	
	[SerializeField]
	private GameObject lockSprite;
	
	[SerializeField]
	private Color highlightColor;
	
	[SerializeField]
	private Color defaultColor;
	
	public override bool HideCurrentMenu {
		get { return false; } // never hide UI currently....
		set { }
	}
	
	#region - Variables
	
	/// <summary>
	/// True when the EventShow level type is chosen, RegularShow otherwise; drives both button
	/// highlights.
	/// </summary>
	private bool nighttime = false;
	/// <summary>
	/// Last unlocked world applied to the arena; it keeps its value while a locked world is being
	/// displayed.
	/// </summary>
	private int selectedWorld = 1;
	/// <summary>
	/// 1-based index of the displayed world, which may be locked; lists are read at currentIndex-1.
	/// </summary>
	private int currentIndex = 1;
	
	#endregion
	
	#region - UIDialog
	#region - Functions
	
	protected override void OnAwake() {
		base.OnAwake();
		
		if(dayTimeButton) {
			UIEventListener.Get(dayTimeButton).onClick = HandleDayTimeButtonClickedEvent;
		}
		
		if(nightTimeButton) {
			UIEventListener.Get(nightTimeButton).onClick = HandleNightTimeButtonClickedEvent;
		}
		
		if(nextWorldButton) {
			UIEventListener.Get(nextWorldButton).onClick = HandleNextWorldButtonClickedEvent;
		}
		
		if(previousWorldButton) {
			UIEventListener.Get(previousWorldButton).onClick = HandlePreviousWorldButtonClickedEvent;
		}
		
		if (lockSprite) {
			UIEventListener.Get(lockSprite).onClick = HandleLockedWorldClickedEvent;
		}
		
		// A purchase re-runs SelectWorld so the displayed world's lock state is re-evaluated.
		Singleton<EventSystem>.Instance.AddListener<UnlockEditorItemsBoughtEvent> (HandleUnlockEditorItemsBoughtEvent);
	}
	
	public override void UpdateData() {
		if(Arena.Instance) {
			nighttime = Arena.Instance.SelectedLevelType == CYVATRA.Level.LevelType.EventShow;
			// Exactly one of the two backgrounds gets highlightColor.
			nightTimeButton.transform.FindChildByName("Sprite - Background").GetComponent<UISprite>().color = (nighttime == true ? highlightColor : defaultColor);
			dayTimeButton.transform.FindChildByName("Sprite - Background").GetComponent<UISprite>().color = (nighttime == true ? defaultColor : highlightColor);
			
			SelectWorld(Arena.Instance.SelectedWorld);
		}
	}
	
	private void SelectNight(bool night) {
		nighttime = night;
		nightTimeButton.transform.FindChildByName("Sprite - Background").GetComponent<UISprite>().color = (nighttime == true ? highlightColor : defaultColor);
		dayTimeButton.transform.FindChildByName("Sprite - Background").GetComponent<UISprite>().color = (nighttime == true ? defaultColor : highlightColor);
		
		if(Arena.Instance) {
			// Uses selectedWorld, not currentIndex, so switching time while a locked world is
			// shown re-applies the last unlocked world.
			Arena.Instance.SetActiveArena(selectedWorld, nighttime ? CYVATRA.Level.LevelType.EventShow : CYVATRA.Level.LevelType.RegularShow);
		}
	}
	
	private void SelectWorld(int world) {
		
		currentIndex = world;
		// World numbers run 1 to Worlds.Count; 0 or anything above Count falls outside the list.
		currentWorldSprite.ApplySerializedSprite(LevelEditorSettings.Instance.Worlds[currentIndex-1].worldIcon);
		
		// The key is built from the number, e.g. world 3 gives "WorldSelection.Title.World3".
		currentWorldLabel.text = Localizer.Get ("WorldSelection.Title.World" + currentIndex);
		
		// Unlocked either through WorldManager or a saved "BackgroundBought" flag for that number;
		// the merge treats the flag as set if local or cloud is true, defaulting to false.
		var showLock = !(WorldManager.OrderedWorlds[currentIndex-1].IsUnlocked || 
			CYVATRA.CloudSave.GetBool("BackgroundBought" + world, (bool local, bool cloud) => local || cloud, false));
		
		if (lockSprite) {
			NGUITools.SetActive(lockSprite, showLock);
		}
		
		// Passing true also includes inactive children, so hidden parts are greyed too.
		var sats = currentWorldContainer.GetComponentsInChildren<UISaturation>(true);
		foreach (var component in sats) {
			// Locked worlds are fully desaturated (0); unlocked ones get full colour (1).
			component.Saturation = (showLock ? 0 : 1);
		}
		
		if (!showLock) {
			selectedWorld = world;
			
			if(Arena.Instance) {
				Arena.Instance.SetActiveArena(selectedWorld, nighttime ? CYVATRA.Level.LevelType.EventShow : CYVATRA.Level.LevelType.RegularShow);
			}
		}
	}
	
	protected override void PerformDefaultAction() { /* do nothing */ }
	
	#endregion
	#region - Event Handling

	protected override void HandleCloseButtonClickedEvent(GameObject go) {
		Hide();
	}

	private void HandleLockedWorldClickedEvent(GameObject go) {
		// The lock icon is clickable only while shown, and opens the unlock purchase dialog.
		UnlockAllEditorItemsDialogue.Instance.Show();
	}
	
	private void HandleNextWorldButtonClickedEvent(GameObject go) {
		var increaseAmount =  currentIndex+1;
		// Wraps past the end: with 4 worlds, 4 becomes 5, which exceeds 4, so it goes to 1.
		increaseAmount = increaseAmount > LevelEditorSettings.Instance.Worlds.Count ? 1 : increaseAmount;
		SelectWorld(increaseAmount);
	}
	
	private void HandlePreviousWorldButtonClickedEvent(GameObject go) {
		var decreaseAmount =  currentIndex-1;
		// Wraps before the start: from 1 it becomes 0, so it jumps to Worlds.Count.
		decreaseAmount = decreaseAmount <= 0 ? LevelEditorSettings.Instance.Worlds.Count : decreaseAmount;
		SelectWorld(decreaseAmount);
	}
	
	private void HandleNightTimeButtonClickedEvent(GameObject go) {
		SelectNight(true);
	}
	
	private void HandleDayTimeButtonClickedEvent(GameObject go) {
		SelectNight(false);
	}
	
	private void HandleUnlockEditorItemsBoughtEvent(UnlockEditorItemsBoughtEvent e) {
		// If the purchase unlocked the displayed world, this commits it and applies it to the
		// arena.
		SelectWorld (currentIndex);
	}
	
	#endregion
	#endregion
}
