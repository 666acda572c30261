/*
 * Shows the logged-in player's league leaderboard, prizes, previous winners and a countdown to the
 * league end, and starts matchmaking from the play button. When enabled, Initialize may first show
 * a league assignment dialog and then selects the player's league. SelectLeague asks
 * MultiplayerManager for fresh data, and UpdateData at once redraws from whatever is already in
 * the Cache. Responses arrive later as RequestResponseEvents; each handler drops responses for a
 * league other than selectedLeague and redraws from the Cache, whose keys are built from the
 * league or the player id. Update polls the remaining time every frame. Once it reaches zero, a
 * single 60-second routine refreshes the daily data and tries to collect rewards.
 */
using System.Collections.Generic;
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Requests.Events;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.UI;
using CYVATRA.UI.Menu;
using UnityEngine;
using elbeRo.Attributes;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Localization;
using elbeRo.Serialization;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Multiplayer.UI
{
	/// <summary>
	/// Handles the Leaderboard menu, which contains a list of entries from the current logged in player's daily league.
	/// </summary>
	public class LeaderboardMenu : UIMDSMenu
	{
		/// <summary>
		/// Shows the prize background, prizes and previous winners for the selected league; its
		/// GameObject is hidden while no league is selected.
		/// </summary>
		[SerializeField]
		private LeaderboardPrizeDisplay prizeDisplay;

		[SerializeField]
		private LeaderboardListing grid;

		/// <summary>
		/// SelectLeague marks the button whose league matches selectedLeague as selected, and a
		/// click finds its button by comparing GameObjects.
		/// </summary>
		[SerializeField]
		private List<LeagueButton> leagueButtons;

		[SerializeField]
		private UILabel titleLabel;

        [SerializeField]
		private UILabel timerLabel;

        /// <summary>
        /// Shown in a status dialog during the 60-second wait after the remaining time runs out.
        /// </summary>
        [SerializeField, LocalizedString]
        private string leagueEndedLoca = "League ended, waiting for evaluation...";

        [SerializeField]
        private GameObject playButton;

		[SerializeField]
		private GameObject infoButton;

        [SerializeField]
		private GameObject addCoinsButton;

        /// <summary>
        /// One overlay shared by three states (loading, loading failed, league locked);
        /// ShowLoadingIndicator, ShowLoadingFailed and ShowLeagueLocked toggle its child
        /// containers.
        /// </summary>
        [SerializeField, Header("Locked Panel")]
        private GameObject lockedPanel;

        [SerializeField]
        private GameObject lockedContainer;

        [SerializeField]
        private UILabel lockedRatingLabel;

        [SerializeField]
        private UISprite lockedLeagueIcon;

        [SerializeField]
        private GameObject loadingContainer;

        [SerializeField]
        private GameObject loadingFailedContainer;

		[SerializeField, Header("Container")]
		private GameObject dataContainer;

        [SerializeField]
        private GameObject leagueButtonContainer;

        [SerializeField, LocalizedString, Header("Localization")]
        private string matchmakingLoca;

        [SerializeField, LocalizedString]
        private string uploadPlacementDataLoca;

        [SerializeField, LocalizedString]
        private string uploadPlacementFailedLoca;

        [SerializeField, LocalizedString]
        private string tryCollectRewardLoca;

		/// <summary>
		/// The league whose data is on screen; LeagueType.None means the player has no league yet
		/// and triggers the placement upload path in UpdateData. Event handlers compare each
		/// response's League against this field.
		/// </summary>
		private LeagueType selectedLeague;

        /// <summary>
        /// Non-null while the post-league-end wait is pending; because HandleTimerUpdate runs every
        /// frame, this guards against starting a second wait.
        /// </summary>
        private Coroutine leagueEndRoutine;

		protected override void Awake()
		{
			// Click handlers are hooked once per object lifetime, while event-system listeners are
			// added and removed in OnEnable and OnDisable so they only live while the menu is
			// active.
			base.Awake();

            if (playButton)
            {
                UIEventListener.Get(playButton).onClick += HandlePlayButtonClickEvent;
            }

            if (infoButton)
            {
                UIEventListener.Get(infoButton).onClick += HandleInfoButtonClickEvent;
            }

            if (addCoinsButton)
            {
                // Uses assignment, so it replaces any handler already on this button, whereas the
                // other buttons add to theirs.
                UIEventListener.Get(addCoinsButton).onClick = HandleAddCoinsClickEvent;
            }

            for (int i = 0; i < leagueButtons.Count; ++i)
            {
                UIEventListener.Get(leagueButtons[i].button).onClick += HandleLeagueButtonClickedEvent;
            }
		}

        protected override void OnEnable()
        {
            base.OnEnable();

            Initialize();

            // Each listener added here has a matching removal in OnDisable; the two lists must
            // stay in step, or a handler stays registered on the singleton event system after the
            // menu is disabled.
            EventSystem.Instance.AddListener<RequestResponseEvent<GetLeaderboardResponse>>(HandleLeaderboardUpdatedEvent);
            EventSystem.Instance.AddListener<RequestResponseEvent<GetLeagueRewardsResponse>>(HandleLeagueRewardsUpdatedEvent);
            EventSystem.Instance.AddListener<RequestResponseEvent<GetPreviousWinnersResponse>>(HandlePreviousWinnersUpdatedEvent);
            EventSystem.Instance.AddListener<RequestResponseEvent<GetDayIdentifierResponse>>(HandleLeageEndTimeUpdatedEvent);
            EventSystem.Instance.AddListener<RequestResponseEvent<UploadPlacementMatchResultsResponse>>(HandlePlacementMatchResultsUploadedEvent);
            EventSystem.Instance.AddListener<RequestResponseEvent<CollectRewardResponse>>(HandleRewardCollectedEvent);
            EventSystem.Instance.AddListener<RequestResponseEvent<GetLeaderboardEntryResponse>>(HandlePlayerEntryUpdatedEvent);
        }

        private void OnDisable()
        {
            EventSystem.Instance.RemoveListener<RequestResponseEvent<GetLeaderboardResponse>>(HandleLeaderboardUpdatedEvent);
            EventSystem.Instance.RemoveListener<RequestResponseEvent<GetLeagueRewardsResponse>>(HandleLeagueRewardsUpdatedEvent);
            EventSystem.Instance.RemoveListener<RequestResponseEvent<GetPreviousWinnersResponse>>(HandlePreviousWinnersUpdatedEvent);
            EventSystem.Instance.RemoveListener<RequestResponseEvent<GetDayIdentifierResponse>>(HandleLeageEndTimeUpdatedEvent);
            EventSystem.Instance.RemoveListener<RequestResponseEvent<UploadPlacementMatchResultsResponse>>(HandlePlacementMatchResultsUploadedEvent);
            EventSystem.Instance.RemoveListener<RequestResponseEvent<CollectRewardResponse>>(HandleRewardCollectedEvent);
            EventSystem.Instance.RemoveListener<RequestResponseEvent<GetLeaderboardEntryResponse>>(HandlePlayerEntryUpdatedEvent);
        }

        protected override void Update()
        {
            base.Update();

            // The per-frame timer check also drives the league-end refresh in HandleTimerUpdate.
            HandleTimerUpdate();
        }

        private void Initialize()
        {
            // Clears any opponent stored from an earlier match each time the menu is opened.
            MultiplayerManager.OpponentEntry = null;
            PlayerModel localUser = MultiplayerManager.LocalPlayer;

            if (localUser != null)
            {
                // Our league has changed?
                // Show assignment dialog && call CheckPlayerLeagueChanged
                // When closed initialize leaderboard...
                if (MultiplayerManager.LeagueChanged)
                {
                    // The leaderboard is loaded only from the dialog's hide callback, after
                    // CheckPlayerLeagueChanged has been called, so the player sees the new league
                    // before its data.
                    LeagueAssignmentDialog.Instance.Show(MultiplayerManager.PlayerLeague, delegate { MultiplayerManager.CheckPlayerLeagueChanged(); InitLeague(localUser.League); });
                }
                else
                {
                    InitLeague(localUser.League);
                }
            }
            else
            {
                // Without a local player nothing is selected and no request is made.
                Debug.LogError("No user logged in for leaderboard!");
            }
        }

        private void InitLeague(LeagueType league)
        {
            // Selection happens first, even for None, so the buttons and containers reflect the
            // league before any requests.
            SelectLeague(league);

            if (league != LeagueType.None)
            {
                // A league of None skips the entry fetch and the reward check; the placement flow
                // in UpdateData handles that case.
                MultiplayerManager.GetUserEntry(MultiplayerManager.PlayerId);

                // Reward collection is attempted at most once per UTC day: opening the menu twice
                // on the same UTC date shows the collect dialog only the first time, because
                // LastRewardCheck is set right after the request whatever its outcome.
                System.DateTime today = System.DateTime.UtcNow.Date;

                if (MultiplayerManager.LastRewardCheck != today)
                {
                    RequestStatusDialog.Instance.Show(tryCollectRewardLoca, true);
                    MultiplayerManager.TryCollectReward();
                    MultiplayerManager.LastRewardCheck = today;
                }
            }
        }

		private void UpdateData()
		{
			titleLabel.text = MultiplayerUtilities.GetLocalizedLeague(selectedLeague);
            
			// With no league selected, the data, prize display, info button and league buttons are
			// all hidden.
			bool selectedNone = selectedLeague == LeagueType.None;
			dataContainer.SetActive(!selectedNone);
			prizeDisplay.cachedGameObject.SetActive(!selectedNone);
			infoButton.SetActive(!selectedNone);
			leagueButtonContainer.SetActive(!selectedNone);

            // Play is offered only on the player's own league and only while time remains; viewing
            // another league or an ended league hides it.
            playButton.SetActive(selectedLeague == MultiplayerManager.LocalPlayer.League && MultiplayerManager.RemainingTime.TotalSeconds > 0);

			if (selectedNone)
			{
                // A PlacementMatchResult of 0 or more means there is a placement result to upload.
                // The submission runs from the delegate given to the status dialog, and
                // HandlePlacementMatchResultsUploadedEvent then selects the assigned league.
                bool resultsAvailable = MultiplayerManager.PlacementMatchResult >= 0;

                if (resultsAvailable)
                {
                    playButton.SetActive(false);

                    RequestStatusDialog.Instance.Show(uploadPlacementDataLoca, true, delegate 
                    {
                    	MultiplayerManager.SubmitPlacementMatches(MultiplayerManager.PlacementMatchResult);
                	});
                }
			}
			else
			{
				// Each Update* call below reads only from the Cache, so cached data shows at once,
				// and the event handlers call the same methods again when fresh responses arrive.
				prizeDisplay.UpdatePrizeBackground(selectedLeague);

                UpdateLeaderboard();
                UpdatePlayerEntry();
                UpdateLeagueRewards();
                UpdatePreviousWinners();
			}
		}

        private void UpdateLeaderboard()
        {
            // The key appends the enum's string form of the league, so each league has its own
            // cached leaderboard; a missing entry clears the grid, so rows from another league are
            // not left on screen.
            GetLeaderboardResponse response = Cache.GetObject<GetLeaderboardResponse>("GetLeaderboard" + selectedLeague);
            
            if (response != null)
            {
                grid.UpdateData(response);
            }
            else
            {
                grid.ClearGrid();
            }

            // A league other than the player's always shows the locked panel, even if its data is
            // cached; the player's own league shows the loading overlay only while nothing is
            // cached.
            if (selectedLeague != MultiplayerManager.PlayerLeague)
            {
                ShowLeagueLocked();
            }
            else
            {
                ShowLoadingIndicator(response == null);
            }
        }

        private void UpdatePlayerEntry()
        {
            // Keyed by player id, not by league, so the same cached entry is reused for every
            // selected league, and the league is passed along to the grid.
            var response = Cache.GetObject<GetLeaderboardEntryResponse>("GetLeaderboardEntry" + MultiplayerManager.PlayerId);
            
            if (response != null)
            {
                grid.UpdatePlayerEntry(response, selectedLeague);
            }
        }

        /// <summary>
        /// true shows the panel with its loading spinner; false hides the whole panel.
        /// </summary>
        private void ShowLoadingIndicator(bool show)
        {
            lockedPanel.SetActive(show);
            loadingContainer.SetActive(show);
            loadingFailedContainer.SetActive(!show);
            lockedContainer.SetActive(!show);
        }

        private void ShowLoadingFailed()
        {
            lockedPanel.SetActive(true);
            loadingContainer.SetActive(false);
            loadingFailedContainer.SetActive(true);
            lockedContainer.SetActive(false);
        }

        private void ShowLeagueLocked()
        {
            lockedPanel.SetActive(true);
            loadingContainer.SetActive(false);
            loadingFailedContainer.SetActive(false);
            lockedContainer.SetActive(true);

            var response = Cache.GetObject<GetLeagueRatingsResponse>("GetLeaderboardRatings");

            // The locked panel shows the adjacent league in the player's direction and the rating
            // boundary to cross. If the selected league's value is above the player's, it shows
            // league selectedLeague - 1 with its max rating and " +"; otherwise league
            // selectedLeague + 1 with its min rating and " -". This relies on consecutive
            // LeagueType values.
            if (selectedLeague > MultiplayerManager.PlayerLeague)
            {
                lockedLeagueIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(selectedLeague - 1));
                lockedRatingLabel.text = response.GetLeagueRatings(selectedLeague - 1).max + " +";
            }
            else
            {
                lockedLeagueIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(selectedLeague + 1));
                lockedRatingLabel.text = response.GetLeagueRatings(selectedLeague + 1).min + " -";
            }
        }

		private void UpdateLeagueRewards()
		{
            GetLeagueRewardsResponse response = Cache.GetObject<GetLeagueRewardsResponse>("GetLeagueRewards" + selectedLeague);
			// The response is passed on as it is, including null when nothing is cached yet.
			prizeDisplay.UpdatePrizeDisplays(response);
		}

        private void UpdatePreviousWinners()
        {
            GetPreviousWinnersResponse response = Cache.GetObject<GetPreviousWinnersResponse>("GetPreviousWinners" + selectedLeague);
            prizeDisplay.UpdatePreviousWinners(response);
        }

		private void SelectLeague(LeagueType league)
		{
			// Set before the request and the redraw, so handlers filtering on selectedLeague
			// accept responses for the new league and drop responses for the old one.
			selectedLeague = league;

			for (int i = 0; i < leagueButtons.Count; ++i)
			{
				LeagueButton button = leagueButtons[i];
				button.SetSelected(leagueButtons[i].league == selectedLeague);
			}

            // When logged out or with no league, nothing is requested and UpdateData shows only
            // cached or placement state.
            if (MultiplayerManager.IsLoggedIn && league != LeagueType.None)
            {
                MultiplayerManager.RequestLeaderboardData(selectedLeague);
            }

            UpdateData();
		}

        private void HandlePreviousWinnersUpdatedEvent(RequestResponseEvent<GetPreviousWinnersResponse> @event)
        {
        	// Responses for a league the user has since switched away from are ignored.
        	if (@event.Success && @event.Response.League == selectedLeague)
        	{
                UpdatePreviousWinners();
            }
        }

		private void HandleLeagueRewardsUpdatedEvent(RequestResponseEvent<GetLeagueRewardsResponse> @event)
		{
            if (@event.Success && @event.Response.League == selectedLeague)
            {
				UpdateLeagueRewards();
			}
		}

        private void HandleLeaderboardUpdatedEvent(RequestResponseEvent<GetLeaderboardResponse> @event)
        {
        	// A failure is shown only when the response carries a league matching the selection; a
        	// failed event without a response body is ignored.
        	if (@event.Response != null && @event.Response.League == selectedLeague)
        	{
                if (@event.Success)
                {
                    UpdateLeaderboard();
                }
        		else
        		{
        			ShowLoadingFailed();
        		}
    		}
		}

        private void HandleLeageEndTimeUpdatedEvent(RequestResponseEvent<GetDayIdentifierResponse> @event)
        {
            // Refreshes the timer label as soon as the day identifier arrives, instead of on the
            // next frame.
            HandleTimerUpdate();
        }

        private void HandlePlacementMatchResultsUploadedEvent(RequestResponseEvent<UploadPlacementMatchResultsResponse> @event)
        {
            // On success, the upload status dialog is replaced by the assignment dialog, and
            // selecting the assigned league loads its data. On failure, the status dialog stays
            // open with an error and an OK button.
            if (@event.Success)
            {
                RequestStatusDialog.Instance.Hide();
                LeagueAssignmentDialog.Instance.Show(@event.Response.League);
                SelectLeague(@event.Response.League);
            }
            else
            {
                RequestStatusDialog.Instance.Show(uploadPlacementFailedLoca, false);
                RequestStatusDialog.Instance.ShowOkButton(true);
            }
        }

        private void HandleRewardCollectedEvent(RequestResponseEvent<CollectRewardResponse> @event)
        {
            // Hidden on every outcome, so the collect status dialog closes even when collection
            // fails or returns nothing.
            RequestStatusDialog.Instance.Hide();

            if (@event.Success && @event.Response != null)
            {
                LeaderboardRewardDialog.Instance.Show(@event.Response);
            }
        }

        private void HandlePlayerEntryUpdatedEvent(RequestResponseEvent<GetLeaderboardEntryResponse> @event)
        {
            if (@event.Success)
            {
                UpdatePlayerEntry();
            }
        }

        private void HandleTimerUpdate()
        {
            var serverTime = MultiplayerManager.RemainingTime;

            // End timer routine - Only refresh every X seconds
            if (serverTime.TotalSeconds <= 0)
            {
                timerLabel.text = System.TimeSpan.FromSeconds(0).ToDynamicTimeString("D");

                UpdateData();

                // After 60 seconds the callback refreshes daily data, tries a reward collection if
                // the player has a league, and re-requests the selected league. Clearing the field
                // lets a new 60-second wait start on the next frame if the remaining time is still
                // zero or less.
                if (leagueEndRoutine == null)
                {
                    RequestStatusDialog.Instance.Show(leagueEndedLoca, true);

                    leagueEndRoutine = Coroutine.WaitForSeconds(60, delegate
                    {
                        RequestStatusDialog.Instance.Hide();
                        MultiplayerManager.RefreshLeaderboardDailyData();

                        if (MultiplayerManager.LocalPlayer.League != LeagueType.None)
                        {
                            RequestStatusDialog.Instance.Show(tryCollectRewardLoca, true);
                            MultiplayerManager.TryCollectReward();
                        }

                        MultiplayerManager.RequestLeaderboardData(selectedLeague);

                        leagueEndRoutine = null;
                    });
                }
            }
            else
            {
                timerLabel.text = serverTime.ToDynamicTimeString("D");
            }
        }

		private void HandleLeagueButtonClickedEvent(GameObject go)
		{
			// Matches the clicked GameObject against each LeagueButton's button.
			LeagueButton button = leagueButtons.Find(m => m.button == go);
			SelectLeague(button.league);
		}

		private void HandleInfoButtonClickEvent(GameObject go)
		{
			LeaderboardInfoDialog.Instance.Show(selectedLeague);
		}

		private void HandlePlayButtonClickEvent(GameObject go)
		{
            // Marks this as matchmaking rather than a challenge. The response listener is added
            // per click and removed by HandleGetMatchingOpponentEvent when the first response
            // arrives.
            MultiplayerManager.ChallengedOpponent = false;
            MultiplayerManager.GetMatchingOpponent();
            RequestStatusDialog.Instance.Show(matchmakingLoca, true);
            EventSystem.Instance.AddListener<RequestResponseEvent<GetMatchingOpponentResponse>>(HandleGetMatchingOpponentEvent);
        }

        private void HandleAddCoinsClickEvent(GameObject go)
        {
            // The menu is switched while the screen is faded, then faded back.
            CameraFade.FadeIn(delegate
            {
                MenuManager.Instance.ActivateMenu(UIPurchaseCreditsButtonOffer.GetMoreCoinsMenu());
                CameraFade.FadeOut();
            });
        }

        private void HandleGetMatchingOpponentEvent(RequestResponseEvent<GetMatchingOpponentResponse> @event)
        {
            // Removed first, so each click handles only one matchmaking response.
            EventSystem.Instance.RemoveListener<RequestResponseEvent<GetMatchingOpponentResponse>>(HandleGetMatchingOpponentEvent);

            GhostData ghostData = null;

            if (@event.Success)
            {
                Debug.Log("Found opponent: " + @event.Response.OpponentEntry.Username);
                MultiplayerManager.OpponentEntry = @event.Response.OpponentEntry;
                // On failure ghostData stays null, and the level is still started with it.
                ghostData = CustomSerializer.DeserializeFromString<GhostData>(@event.Response.GhostData);
            }
            else
            {
                Debug.Log("No opponent found, using local ghost data");
            }

            RequestStatusDialog.Instance.Hide();
            MultiplayerUtilities.StartMultiplayerLevel(ghostData);
        }
	}
}
