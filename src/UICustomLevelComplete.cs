/*
 * Runs the completion menu of a custom level: the player first rates the level, then chooses to
 * proceed or retry. OnEnable wires the four buttons, shows the like row and hides the control row.
 * A like or dislike sends +1 or -1 to cloud storage for the level that Utilities.LoadLevel cached,
 * then swaps the rows. Proceed handles the won-level counter and leaves for the main menu scene,
 * while retry hides the overlays and restarts the level.
 */
using System.Collections.Generic;
using CYVATRA;
using CYVATRA.Ads;
using CYVATRA.Level;
using CYVATRA.LevelEditor.CloudStorage;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Menu;
using elbeRo.Audio;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using elbeRo.UI.Transition;
using LevelEditorSaveData = CYVATRA.LevelEditor.SaveData;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;
using UIMenuTweenTransitionMoveIn = elbeRo.Legacy.NGUIExtensions.UI.Transition.PositionTransition;

[UnityEngine.AddComponentMenu("CYVATRA/UI/UICustomLevelCompleteMenu")]
public class UICustomLevelComplete : UIMDSMenu
{
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject proceedButton;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject retryButton;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject likeButton;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject dislikeButton;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject controlButtons;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject likeButtons;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (proceedButton)
        {
            UIEventListener.Get(proceedButton).onClick = HandleProceedButtonClickedEvent;
        }

        if (retryButton)
        {
            UIEventListener.Get(retryButton).onClick = HandleRetryButtonClickedEvent;
        }

        if (likeButton)
        {
            UIEventListener.Get(likeButton).onClick = HandleLikeButtonClickedEvent;
        }

        if (dislikeButton)
        {
            UIEventListener.Get(dislikeButton).onClick = HandleDislikeButtonClickedEvent;
        }

        // Each time the menu opens it starts at the rating step, with the control buttons hidden
        // until a vote is cast.
        ShowLikeButtons(true);
        ShowControlButtons(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        ShowLikeButtons(false);
        ShowControlButtons(false);
    }
    
    private void HandleProceedButtonClickedEvent(UnityEngine.GameObject go)
    {
		// Counter of won levels kept in player prefs, read with 0 as the default.
		int numWonLevels = PlayerPrefsManager.GetInt ("numWonLevels", 0);
        
        AudioManager.Mute(AudioManager.sfxCategoryId, true);
        AudioManager.Mute(AudioManager.musicCategoryId, true);

        // Both counts ask Spil for its interstitial (the current call, as the level-complete menu makes
        // it); even counts reset the counter, which is read but not increased here.
        if (numWonLevels % 2 == 1)
        {
			if (!AdsManager.AllAdsDisabled) SelriNex.Unity.Spil.Instance.TrackPlayerDiesEvent("ignorethisevent");
		}
		else
		{
			if (!AdsManager.AllAdsDisabled) SelriNex.Unity.Spil.Instance.TrackPlayerDiesEvent("ignorethisevent");
			PlayerPrefsManager.SetInt ("numWonLevels", 0);
		}

        AudioManager.Mute(AudioManager.sfxCategoryId, false);
        AudioManager.Mute(AudioManager.musicCategoryId, false);
        
        LeaveLevel();
    }

    private void HandleRetryButtonClickedEvent(UnityEngine.GameObject go)
    {
        UITrainerOverlay.Instance.HideAll();

        // FindObjectsOfType returns only active objects, so only movie bars currently active are
        // hidden.
        UnityEngine.Object[] objs = UnityEngine.Object.FindObjectsOfType(typeof(MovieBar));
        foreach (UnityEngine.Object mb in objs)
        {
            ((MovieBar)mb).Hide();
        }

        if (MonoBehaviourSingleton<MusicSource>.Instance)
        {
            MonoBehaviourSingleton<MusicSource>.Instance.FadeOut(1.0f);
        }

        // The restart happens only while a level controller or result still exists; otherwise the
        // click only hides overlays and fades the music.
        if (LevelManager.CurrentLevelController || LevelManager.CurrentLevelResult != null)
        {
			// Restarts the custom level just played.
			LevelManager.RestartLevel();
        }
    }

    private void HandleLikeButtonClickedEvent(UnityEngine.GameObject go)
    {
		UpdateLikes (1);

        ShowLikeButtons(false);
        ShowControlButtons(true);
    }

    private void HandleDislikeButtonClickedEvent(UnityEngine.GameObject go)
    {
		UpdateLikes (-1);

        ShowLikeButtons(false);
        ShowControlButtons(true);
    }

	private void LeaveLevel()
	{
        string nextMenu = "LevelEditorNew";

		// Captured before the loading screen is activated with MenuDeactivationType.None, then
		// closed inside the callback once the loading screen is shown.
		Menu lastMenu = MonoBehaviourSingleton<MenuManager>.Instance.CurrentMenu;

		MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LoadingScreen", () =>
		{
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenuImmediately(lastMenu);
			lastMenu = MonoBehaviourSingleton<MenuManager>.Instance.CurrentMenu;

		    // The target menu is activated only after the MainMenu scene finishes loading.
		    SceneUtility.LoadScene("MainMenu", sceneName =>
		    {
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(nextMenu);
		    });
		}, MenuDeactivationType.None);
	}

    private void ShowLikeButtons(bool show)
    {
        if (likeButtons)
        {
            NGUITools.SetActive(likeButtons, show);
        }
    }

    private void ShowControlButtons(bool show)
    {
        if (controlButtons)
        {
            NGUITools.SetActive(controlButtons, show);

            if (show)
            {
                // Tweens the row in only when it isn't already in the TweenIn state, so a repeated
                // call does not restart the tween.
                UIMenuTweenTransitionMoveIn transition = controlButtons.GetComponentInChildren<UIMenuTweenTransitionMoveIn>();

				if (transition && transition.CurrentState != AbstractTransition.State.TweenIn)
				{
                    transition.TweenIn();
				}
            }
        }
    }

	private void UpdateLikes(int amount)
	{
		// Set by Utilities.LoadLevel when the level was loaded; null when nothing is cached.
		LevelEditorSaveData leveldata = PlayerPrefsManager.GetObject<LevelEditorSaveData>("LevelEditor.Cache.LastLevelLoaded");

		if (leveldata != null)
		{
			var dictionary = new Dictionary<string, int>();
			dictionary ["likes"] = amount;

			ILevelEditorCloudStorage cloudStorage = LevelEditorSettings.Instance.GetCloudServiceImplementation();
			// Votes go to the level's AlternativeId, not its Id, and increment its "likes" value
			// by amount, so a dislike sends -1.
			cloudStorage.IncrementValuesById (leveldata.AlternativeId, dictionary);
		}

		// The cache is cleared whether or not a vote was sent, so a later UpdateLikes before
		// another load finds nothing and sends no increment.
		PlayerPrefsManager.DeleteKey("LevelEditor.Cache.LastLevelLoaded");
	}
}
