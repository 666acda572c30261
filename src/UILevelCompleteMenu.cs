/*
 * Runs the menu shown after a level is won: it wires its buttons, sends one-time analytics events,
 * and sends the player on to a main-menu screen or back into the level. The next-level and back
 * buttons go through LoadMainScene, which stores the target menu and then may show an interstitial
 * ad. When the ad finishes (through the callback set in OnEnable) or is skipped,
 * HandleInterstitialRequestCompleted shows a loading screen, loads the MainMenu scene and opens
 * the stored menu. Retry instead restarts the current level in place.
 */
using UnityEngine;

[AddComponentMenu("CYVATRA/UI/UILevelCompleteMenu")]
public class UILevelCompleteMenu : UIMDSMenu
{
	[SerializeField] private GameObject[] backButtons;
	[SerializeField] private GameObject nextLevelButton;
	[SerializeField] private GameObject[] retryButtons;
	[SerializeField] private GameObject earnCoinsButton;

	/// <summary>
	/// Holds the target menu between LoadMainScene and the deferred completion callback, which may
	/// run only after an ad closes.
	/// </summary>
	private string nextMenuAfterCompletion = string.Empty;

	protected override void Awake ()
	{
		// This button is optional and is wired once here, while the other buttons are rewired on
		// every enable; assigning onClick with "=" replaces the handler, so repeats don't stack.
		if(earnCoinsButton){
			UIEventListener.Get(earnCoinsButton).onClick = HandleEarnCoinsButtonClicked;
		}
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		for(int i = 0; i < backButtons.Length; ++i){
			UIEventListener.Get(backButtons[i]).onClick = HandleBackButtonClickedEvent;
		}
		UIEventListener.Get(nextLevelButton).onClick = HandleNextLevelButtonClickEvent;
		for(int i = 0; i < retryButtons.Length; ++i){
			UIEventListener.Get(retryButtons[i]).onClick = HandleRetryButtonClickedEvent;
		}

		// set up the veedis
		var currentLevel = LevelManagerCYVATRA.Instance.CurrentLevel;
		var currentWorld = LevelManagerCYVATRA.Instance.CurrentWorld;
		// Passing true includes inactive children, so hidden ones are also updated.
		var veedis = GetComponentsInChildren<VeediCYVATRA>(true);
		for(int i = 0; i < veedis.Length; ++i)
		{
			veedis[i].CheckLevelAvailability(currentLevel.Id, true);
		}

		// The else-if chain sends at most one event per enable, and each stored flag is set before
		// sending, so each event fires once while the flag persists.
		if(currentLevel.Id == 1 && !PlayerPrefsManager.GetBool("AdjustLevel1CompleteTracked"))
		{
			PlayerPrefsManager.SetBool("AdjustLevel1CompleteTracked", true);
			Adjust.trackEvent("tz39ur");
		}
		else if (currentWorld.Id == 1 && currentLevel.IsLastLevel && !PlayerPrefsManager.GetBool("AdjustWorld1CompleteTracked"))
		{
			PlayerPrefsManager.SetBool("AdjustWorld1CompleteTracked", true);
			Adjust.trackEvent("3t9f3l");
		}
		else if (currentWorld.Id == 3 && currentLevel.IsLastLevel && !PlayerPrefsManager.GetBool("AdjustWorld3CompleteTracked"))
		{
			PlayerPrefsManager.SetBool("AdjustWorld3CompleteTracked", true);
			Adjust.trackEvent("gr7pvr");
		}

		// Lets a finished interstitial continue the same scene transition that the no-ad paths
		// trigger directly.
		ChartBoostCYVATRA.Instance.CompleteCallback = HandleInterstitialRequestCompleted;
	}

	private void HandleBackButtonClickedEvent (GameObject go)
	{
		LoadMainScene("Shop");
	}
	
	private void HandleNextLevelButtonClickEvent (GameObject go)
	{
		var currentLevel = LevelManagerCYVATRA.Instance.CurrentLevel;
		var currentWorld = currentLevel.World;
		var nextLevel = LevelManagerCYVATRA.Instance.GetNextLevel(currentLevel);
		var nextWorld = LevelManagerCYVATRA.Instance.GetNextWorld(currentWorld);
		var firstPendingUnlockLevel = LevelManagerCYVATRA.Instance.GetFirstPendingUnlockLevel();

		// Defaults to "Shop". Either offer manager may replace it through ref, and the later one
		// can override the earlier.
		var menu = "Shop";

		// check if we should show any offers
		PackItemManager.Instance.TryShowOffer(currentLevel.Id, ref menu);
		LimitedItemManager.Instance.TryShowOffer(currentLevel.Id, ref menu);

		// If the first level still waiting to unlock has Id 2, LevelSelect wins over any offer
		// menu.
		if(firstPendingUnlockLevel && firstPendingUnlockLevel.Id == 2)
		{
			menu = "LevelSelect";
		}

		LoadMainScene(menu);
	}

	private void LoadMainScene(string nextMenu)
	{
		nextMenuAfterCompletion = nextMenu;

		// Level 1 never shows an ad and goes straight to the transition.
		if(LevelManagerCYVATRA.Instance.CurrentLevel.Id != 1)
		{
			var numWins = PlayerPrefsManager.GetInt("numWonLevels");

			AudioManager.Mute(AudioManager.sfxCategoryId, true);
			AudioManager.Mute(AudioManager.musicCategoryId, true);

			// Odd counts use the "default" placement; for example, 3 shows "default". An even
			// count such as 4 resets the stored count to 0 and uses "levelcomplete2".
			if(numWins % 2 == 1)
			{
				if(AdsManager.HasInterstitial("default"))
				{
					AdsManager.ShowInterstitial("default");
				}
				else
				{
					HandleInterstitialRequestCompleted();
				}
			}
			else
			{
				PlayerPrefsManager.SetInt("numWonLevels", 0);

				if(AdsManager.HasInterstitial("levelcomplete2"))
				{
					AdsManager.ShowInterstitial("levelcomplete2");
				}
				else
				{
					HandleInterstitialRequestCompleted();
				}
			}
			AudioManager.Mute(AudioManager.sfxCategoryId, false);
			AudioManager.Mute(AudioManager.musicCategoryId, false);
		}
		else
		{
			HandleInterstitialRequestCompleted();
		}
	}

	private void HandleInterstitialRequestCompleted(){	
		// The current level is cleared before the transition, and the previous menu is captured so
		// it can be closed once the loading screen is up.
		LevelManagerCYVATRA.Instance.ClearCurrentLevel();
		var lastMenu = MenuManager.Instance.currentMenu;
		MenuManager.Instance.ActivateMenu("LoadingScreen", (m) => {
			MenuManager.Instance.DeactivateMenuImmediately(lastMenu);
			lastMenu = MenuManager.Instance.currentMenu;
			SceneManager.LoadScene("MainMenu", (sceneName) => {
				// Reads the field at callback time, so it uses whatever LoadMainScene stored last.
				MenuManager.Instance.ActivateMenu(nextMenuAfterCompletion);
			});
		});
	}
	
	private void HandleRetryButtonClickedEvent (GameObject go)
	{
		UITrainerOverlay.Hide();
		foreach(MovieBar movieBar in FindObjectsOfType(typeof(MovieBar)))
		{
			movieBar.Hide();
		}

		if(MusicSource.Instance)
		{
			MusicSource.Instance.FadeOut(1.0f);
		}

		// If a power-up offer screen is shown, the restart is skipped, although the overlays and
		// music have already been hidden and faded.
		if(CYVATRA.PowerUp.PowerUpManager.Instance.TryShowOfferScreen(LevelManagerCYVATRA.Instance.CurrentLevel)){
			return;
		}

		if(LevelManagerCYVATRA.Instance && LevelManagerCYVATRA.Instance.CurrentLevel)
		{
			LevelManagerCYVATRA.Instance.StartLevel(LevelManagerCYVATRA.Instance.GetLevelPrefabFromId(LevelManagerCYVATRA.Instance.CurrentLevel.Id));
		}
	}
	
	private void HandleEarnCoinsButtonClicked(GameObject go)
	{
		var parameters = new System.Collections.Generic.Dictionary<string, string>();
		parameters.Add ("location", "Level Complete");

		AdsManager.ShowChartboostMenu(parameters);

		CYVATRA.ThirdParty.SpilCYVATRA.Instance.TrackEvent("rewardButtonClicked", new System.Collections.Generic.Dictionary<string, string>{
			{"type", "earn_20000"}
		});
	}
	
	/// <summary>
	/// Android back follows the same transition as a completed level but always ends on
	/// LevelSelect, and it returns "none" as the navigation result.
	/// </summary>
	protected override string HandleAndroidSystemNavigation(Menu previousMenu)
	{
		LevelManagerCYVATRA.Instance.ClearCurrentLevel();
		var lastMenu = MenuManager.Instance.currentMenu;
		MenuManager.Instance.ActivateMenu("LoadingScreen", (m) => {
			MenuManager.Instance.DeactivateMenuImmediately(lastMenu);
			lastMenu = MenuManager.Instance.currentMenu;
			SceneManager.LoadScene("MainMenu", (sceneName) => {
				MenuManager.Instance.ActivateMenu("LevelSelect");
			});
		});

		return "none";
	}
}
