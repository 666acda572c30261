/*
 * Drives the end-of-match screen for a two-player match, laid out as a left and a right result
 * container. Activate fills both containers from the current level result and reports daily quest
 * progress. Once the base activation completes, it chains coroutines: scores count up, the result
 * message slides toward the winner, then coin rewards fly into each player's container, followed
 * by an optional bonus and the rating change. The rating is shown at once if a change is already
 * known; otherwise it waits for the upload response event. The proceed button swaps the player
 * side and loads the main scene into the next menu, while retry restarts the level.
 */
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using System;
using System.Collections;
using UnityEngine;

namespace CYVATRA.Multiplayer.UI
{

using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Requests.Events;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.Score;
using CYVATRA.Shop;
using CYVATRA.Show;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Effects;
using CYVATRA.UI.Menu;
using elbeRo.EventSystems;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Attributes;
using elbeRo.Localization;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using elbeRo.Extensions;
    
    /// <summary>
    /// Level-complete menu for multiplayer matches; its inspector references must all be assigned,
    /// since Awake and Activate dereference them without null checks.
    /// </summary>
    public class MultiplayerCompleteMenu : AbstractLevelCompleteMenu
    {
        #region Inspector Variables

        [SerializeField]
        private PlayerResultContainer leftPlayer;

        [SerializeField]
        private PlayerResultContainer rightPlayer;

        /// <summary>
        /// Seconds used for the score count-up, the wait before the result message appears, and
        /// that message's wobble and slide tween.
        /// </summary>
        [SerializeField]
        private float countUpTime = 2.0f;

        [SerializeField]
        private GameObject successContainer;

        [SerializeField]
        private GameObject failContainer;

        [SerializeField]
        private UILabel resultMessageLabel;

        [SerializeField]
        private UILabel rewardLabel;

        [SerializeField]
        private GameObject rewardCoin;

        [SerializeField]
        private UISprite rewardBonus;

        /// <summary>
        /// Number of coin prefabs flown per player when the rewards differ; equal rewards and the
        /// bonus phase use half of it.
        /// </summary>
        [SerializeField]
        private int animationCoinAmount = 20;

        [SerializeField]
        private CollectMessage coinPrefab;

        [SerializeField]
        [Header("Rating")]
        private GameObject ratingChangeContainer;

        [SerializeField]
        private CollectMessage trophyPrefab;

        [SerializeField]
        private UILabel ratingChangeLabel;

        [SerializeField]
        private UISprite ratingTrophyIcon;

        [SerializeField]
        private GameObject ratingUpIcon;

        [SerializeField]
        private GameObject ratingDownIcon;


        [SerializeField]
        [LocalizedString]
        [Header("Localization")]
        private string winMessage;

        [SerializeField]
        [LocalizedString]
        private string drawMessage;

        /// <summary>
        /// Position of the result message captured in Awake; every result animation restarts from
        /// here so repeated activations do not drift.
        /// </summary>
        private Vector3 resultMessageStartPosition;

        protected override void Awake()
        {
            base.Awake();
            resultMessageStartPosition = resultMessageLabel.transform.position;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the current level result as a multiplayer result and fills the screen
        /// synchronously; the animations are deferred into the base activation callback. A result
        /// of any other type makes the cast yield null, and the container filling then fails.
        /// </summary>
        public override void Activate(Action onComplete)
        {
            MultiplayerLevelResult result = LevelManager.CurrentLevelResult as MultiplayerLevelResult;

            // The caller's callback runs before the animations start, and reward animation is
            // chained to finish after the score animation.
            base.Activate(() =>
			{
				if (onComplete != null)
				{
					onComplete();
				}

				Coroutine.Create(AnimateScores(result, () =>
				{
					Coroutine.Create(AnimateRewards(result, 1.0f));
				}));
			});

			// Each container gets the leaderboard entry of whichever participant sits on that
			// side, so the user may appear on either the left or the right.
			LeaderboardEntryViewModel leftEntry = MultiplayerUtilities.LeftPlayer.IsUser ? MultiplayerManager.PlayerEntry : MultiplayerManager.OpponentEntry;
            LeaderboardEntryViewModel rightEntry = MultiplayerUtilities.RightPlayer.IsUser ? MultiplayerManager.PlayerEntry : MultiplayerManager.OpponentEntry;

            // Fill in the data in the containers
            leftPlayer.FillPlayerData(result.LeftPlayerResult.Score, result.LeftPlayerResult.PlayerData, result.LeftPlayerResult.Result, leftEntry);
            rightPlayer.FillPlayerData(result.RightPlayerResult.Score, result.RightPlayerResult.PlayerData, result.RightPlayerResult.Result, rightEntry);

            // Resets reward and rating widgets to their initial state, with the base match reward
            // for the player's league shown, because the same menu instance may be activated again
            // after an earlier match.
            rewardLabel.cachedGameObject.SetActive(true);
            rewardLabel.text = MultiplayerUtilities.GetMatchReward(MultiplayerManager.PlayerLeague).ToString();
            rewardCoin.SetActive(true);
            rewardBonus.cachedGameObject.SetActive(false);
            ratingChangeContainer.SetActive(false);

            successContainer.SetActive(false);
            failContainer.SetActive(false);
            resultMessageLabel.gameObject.SetActive(false);

            // The win quest is reported only when the user's own side won; the two play-count
            // quests below are reported for every completed match.
            if (MultiplayerUtilities.LeftPlayer.IsUser && result.LeftPlayerResult.Result == MatchResult.Win ||
                MultiplayerUtilities.RightPlayer.IsUser && result.RightPlayerResult.Result == MatchResult.Win)
            {
                DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<LevelGoal>(1)
                    .AddParameter("trigger", LevelGoal.TriggerType.WinMultiplayerLevel));
            }

            DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<LevelGoal>(1)
                .AddParameter("trigger", LevelGoal.TriggerType.PlayAnyLevel));

            DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<LevelGoal>(1)
                .AddParameter("trigger", LevelGoal.TriggerType.PlayMultiplayerLevel));
        }

        #endregion

        #region Button Event Handlers

        /// <summary>
        /// Stops container effects when the menu is hidden so leftover effects do not carry into
        /// the next activation.
        /// </summary>
        private void OnDisable()
        {
            leftPlayer.ClearEffects();
            rightPlayer.ClearEffects();
        }

        /// <summary>
        /// Starts both score count-ups together, waits the same duration, then reveals the result
        /// message and invokes onComplete once.
        /// </summary>
        private IEnumerator AnimateScores(MultiplayerLevelResult result, Action onComplete)
        {
            leftPlayer.AnimateScore(countUpTime);
            rightPlayer.AnimateScore(countUpTime);

            yield return new WaitForSeconds(countUpTime);

            resultMessageLabel.gameObject.SetActive(true);

            // The switch uses only the left player's outcome: Win moves the message toward the
            // left name, Fail toward the right name (the opponent won, so the win text is reused),
            // and Draw keeps it centred.
            switch (result.LeftPlayerResult.Result)
            {
                case MatchResult.Win:
                    resultMessageLabel.text = Localizer.Get(winMessage);
                    AnimateResultLabel(leftPlayer, countUpTime);
                    break;
                case MatchResult.Fail:
                    resultMessageLabel.text = Localizer.Get(winMessage);
                    AnimateResultLabel(rightPlayer, countUpTime);
                    break;
                case MatchResult.Draw:
                    resultMessageLabel.text = Localizer.Get(drawMessage);
                    AnimateResultLabel(null, countUpTime);
                    break;
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Resets the label to its start position and tweens it horizontally under the given
        /// container's name label, with the height kept at the start value. A null container leaves
        /// the target at the start position, so the label only wobbles in place.
        /// </summary>
        private void AnimateResultLabel(PlayerResultContainer container, float time, Action onComplete = null)
        {
            Vector3 targetPosition = resultMessageStartPosition;

            if (container != null)
            {
                targetPosition = container.NameLabel.transform.position;
                targetPosition.y = resultMessageStartPosition.y;
            }

            resultMessageLabel.transform.position = resultMessageStartPosition;
            resultMessageLabel.transform.WobbleOnce(new Vector3(1.1f, 1.1f, 1.1f), countUpTime);

            Go.to(resultMessageLabel.transform, countUpTime, new GoTweenConfig()
                .position(targetPosition)
                .setEaseType(GoEaseType.BackOut)
                .onComplete(t =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }));
        }

        /// <summary>
        /// Chooses between an immediate rating display and waiting for the upload response, then
        /// animates the base rewards. If the opponent qualifies for a bonus, a second coin pass
        /// animates the bonus on top of the base reward. The success or fail panel is shown only at
        /// the end.
        /// </summary>
        private IEnumerator AnimateRewards(MultiplayerLevelResult result, float time = 1.0f)
        {
            // Update the rating immediately if we do not wait for the upload response
            if (MultiplayerManager.LastRatingChange != 0)
            {
                Coroutine.Create(UpdateRating(true, result));
            }
            // The server will return a new rating in the upload response. Listen for the event.
            else
            {
                EventSystem.Instance.AddListener<RequestResponseEvent<UploadMatchResultResponse>>(
                    HandleRatingUpdatedEvent);
            }

            int leftReward = result.LeftPlayerResult.CoinReward;
            int rightReward = result.RightPlayerResult.CoinReward;

            int totalReward = leftReward + rightReward;
            // A draw animates half the coins for each player
            int coinAmount = leftReward != rightReward ? animationCoinAmount : animationCoinAmount / 2;

            // Both players' counters start at zero; the shared reward label counts using the sum
            // of both rewards.
            Coroutine.Create(AnimateCoinRewards(0, leftReward, 0, rightReward, totalReward, coinAmount, time));

            yield return new WaitForSeconds(time);


            // If the challenged opponent is in the top 50 then display the bonus as well
            if (MultiplayerManager.OpponentEntry != null &&
                MultiplayerManager.OpponentEntry.Rank < 50 && 
                MultiplayerManager.ChallengedOpponent)
            {
                yield return new WaitForSeconds(time * 2.0f);


                rewardCoin.SetActive(false);
                rewardBonus.cachedGameObject.SetActive(true);
                rewardBonus.ApplySerializedSprite(
                    MultiplayerUtilities.GetBonusRewardIcon(MultiplayerManager.OpponentEntry.Rank));

                int leftBonus = result.LeftPlayerResult.BonusReward;
                int rightBonus = result.RightPlayerResult.BonusReward;

                // The bonus pass always uses half the coin count, and the reward label shows the
                // larger of the two bonuses instead of their sum.
                coinAmount = animationCoinAmount / 2;
                totalReward = Mathf.Max(leftBonus, rightBonus);

                rewardLabel.cachedGameObject.SetActive(true);
                rewardLabel.text = totalReward.ToString();
                rewardLabel.transform.WobbleOnce(Vector3.one * 1.1f, 1.0f);

                yield return new WaitForSeconds(1.0f);


                // Each player's counter starts from their base reward so the bonus adds to the
                // already displayed coins; a player with a zero bonus is skipped.
                Coroutine.Create(AnimateCoinRewards(leftReward, leftBonus, rightReward, rightBonus,
                    totalReward, coinAmount, time));

                yield return new WaitForSeconds(time);
            }

            // Result panels appear only after all reward animations have been given time to run.
            successContainer.SetActive(result.Succeeded);
            failContainer.SetActive(!result.Succeeded);
        }

        /// <summary>
        /// Starts the fly-in for each side with a positive reward, so a zero reward shows no coins
        /// for that side. It also drives the shared reward label through a counter with totalReward
        /// and 0, hiding the label when the counter finishes, and then waits the given time.
        /// </summary>
        private IEnumerator AnimateCoinRewards(int leftStart, int leftReward, int rightStart, int rightReward, int totalReward, int animatedCoinsAmount, float time = 1.0f)
        {
            if (leftReward > 0)
            {
                AnimatePlayerRewardInternal(leftPlayer, leftStart, leftReward, animatedCoinsAmount, time);
            }

            if (rightReward > 0)
            {
                AnimatePlayerRewardInternal(rightPlayer, rightStart, rightReward, animatedCoinsAmount, time);
            }

            CounterUtility.StartCountUpTime(totalReward, 0, time, 0, i =>
            {
                rewardLabel.text = i.ToString();

            }, null, () =>
            {
                rewardLabel.gameObject.SetActive(false);
            });

            yield return new WaitForSeconds(time);
        }

        /// <summary>
        /// The listener removes itself first so the handler runs at most once per registration,
        /// even if more upload responses arrive. The result is read again from LevelManager because
        /// the event carries no reference to it.
        /// </summary>
        private void HandleRatingUpdatedEvent(RequestResponseEvent<UploadMatchResultResponse> e)
        {
            EventSystem.Instance.RemoveListener<RequestResponseEvent<UploadMatchResultResponse>>(
                   HandleRatingUpdatedEvent);

            MultiplayerLevelResult result = LevelManager.CurrentLevelResult as MultiplayerLevelResult;
            Coroutine.Create(UpdateRating(MultiplayerManager.LastRatingChange != 0, result));
        }

        /// <summary>
        /// When show is false the rating container is only hidden. Otherwise both containers reveal
        /// ratings, the change label and league trophy wobble for a second, and a trophy flies from
        /// the trophy icon to the user's league icon before the new rating is applied.
        /// </summary>
        private IEnumerator UpdateRating(bool show, MultiplayerLevelResult result, float time = 1.0f)
        {
            ratingChangeContainer.SetActive(show);

            if (show)
            {
                // Show all containers with rating
                leftPlayer.DisplayRating();
                rightPlayer.DisplayRating();

                // The user's side is decided from the left player's data alone; if that is not the
                // user, the right container is assumed to be the user.
                PlayerResultContainer user = result.LeftPlayerResult.PlayerData.IsUser ? leftPlayer : rightPlayer;

                Vector3 to = user.LeagueIcon.transform.position;

                ratingUpIcon.SetActive(result.Succeeded);
                ratingDownIcon.SetActive(!result.Succeeded);

                ratingChangeLabel.text = MultiplayerManager.LastRatingChange.ToString();
                ratingTrophyIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(MultiplayerManager.PlayerLeague), false, true);
                ratingChangeContainer.transform.WobbleOnce(Vector3.one * 1.1f, 1.0f);

                yield return new WaitForSeconds(1.0f);

                Coroutine ratingRoutine = Coroutine.Create(MultiplayerUtilities.ShowItemsCollectMessage(trophyPrefab,
                    cachedTransform, 1, null, null, ratingTrophyIcon.transform.position,
                    to, time, MultiplayerUtilities.GetLeagueIcon(MultiplayerManager.PlayerLeague), null, () =>
                    {
                        // Runs when the trophy arrives. Without a player entry a base of 1500 is
                        // assumed, so a change of +25 displays 1525.
                        int rating = MultiplayerManager.PlayerEntry != null ? MultiplayerManager.PlayerEntry.Rating : 1500;

                        // Update the displayed rating and clear the cached leaderboard entry
                        user.Rating = rating + MultiplayerManager.LastRatingChange;

                        // The cached leaderboard entry for this player is cleared so the next
                        // request fetches the updated rating instead of the stale one.
                        Cache.ClearCache("GetLeaderboardEntry" + MultiplayerManager.PlayerId);
                    }));

                ratingChangeContainer.SetActive(false);
            }
        }

        #endregion

        #region Animation

        /// <summary>
        /// Flies coinAmount coin prefabs from the shared reward coin to the player's score icon,
        /// and each arrival raises the coins label proportionally. Example: start 0, reward 100, 20
        /// coins; after 5 arrivals progress is 0.25, so the label shows 25, and the last arrival
        /// shows exactly 100.
        /// </summary>
        private void AnimatePlayerRewardInternal(PlayerResultContainer player, int startCoins, int reward, int coinAmount, float time)
        {
            Vector3 start = rewardCoin.transform.position;
            Vector3 target = player.ScoreIcon.transform.position;

            player.CoinsLabel.gameObject.SetActive(true);
            // The label is set to the starting value first so it does not show a stale amount
            // before the first coin arrives.
            player.CoinsLabel.text = startCoins.ToString();

            // How many coin reward prefabs have been animated
            int completed = 0;

            var coroutine = Coroutine.Create(MultiplayerUtilities.ShowItemsCollectMessage(coinPrefab,
                cachedTransform, coinAmount, null, null, start,
                target, time, null, () =>
                {
                    completed++;

                    float progress = (float)completed / coinAmount;
                    int current = Mathf.RoundToInt(Mathf.Lerp(startCoins, startCoins + reward, progress));

                    player.CoinsLabel.text = current.IntToStringCulture();
                    player.PlayUpdateEffect();
                }, () =>
                {
                }));
        }

        #endregion

        #region Continue To Shop

        /// <summary>
        /// Picks the menu to open after the main scene loads, checked in order: a player with no
        /// league goes to the leaderboard, then a promotion may replace the target through the ref
        /// argument, then the dress-up menu if enabled, and otherwise the shop. Only the promotion
        /// and dress-up paths fade the camera.
        /// </summary>
        private void ContinueToShop()
        {

            string nextMenu = "Shop";
            bool cameraFade = false;

            if (MultiplayerManager.LocalPlayer.League == LeagueType.None)
            {
                nextMenu = "Leaderboard";
            }
            // If a promotion is shown, fade into it
            else if (ShopManager.TryShowPromotion(ref nextMenu))                
            {
                cameraFade = true;
            }
            else if(GameSettings.DressUpEnabled)
            {
                nextMenu = "DressUpMenu";
                cameraFade = true;
            }

            // Try to show the daily quest dialog before loading the main scene
            UIDailyQuestsDialog.Instance.TryShowDailyQuestDialog(() =>
            {
                LoadMainScene(nextMenu, cameraFade);
            });
        }

        /// <summary>
        /// Loads the main scene.
        /// </summary>
        /// <param name="nextMenu">The menu to activate after loading.</param>
        /// <param name="cameraFade">If set to <c>true</c> the camera fades.</param>
        private void LoadMainScene(string nextMenu, bool cameraFade = false)
        {
            // The tracking call is made only when ads are not all disabled and the finished level
            // allows ads; scene loading follows either way.
            if(!CYVATRA.Ads.AdsManager.AllAdsDisabled && LevelManager.CurrentLevelResult.Level.AllowAds)
            {
                SelriNex.Unity.Spil.Instance.TrackPlayerDiesEvent("ignorethisevent");
            }                   
            
            HandleInterstitialRequestCompleted(nextMenu, cameraFade);
        }

        /// <summary>
        /// Shows the loading screen, then deactivates the menu that was current before it, loads
        /// the main menu scene and activates nextMenu. The current menu is captured before
        /// ActivateMenu, because after that call it would refer to the loading screen.
        /// </summary>
        private void HandleInterstitialRequestCompleted(string nextMenu, bool cameraFade = false)
        {
                        
            // Store local variable to use in callback functions
            elbeRo.UI.Window.Menu lastMenu = MenuManager.Instance.CurrentMenu;

            // Activate the loading screen which should not deactivate this menu
            MenuManager.Instance.ActivateMenu("LoadingScreen", () =>
            {
                MenuManager.Instance.DeactivateMenuImmediately(lastMenu);

                SceneUtility.LoadScene("MainMenu", (sceneName) =>
                {
                    // With a fade, the menu is activated behind the faded camera and the camera
                    // fades out once it is ready; the fallback to the shop for a missing menu
                    // applies only on this path.
                    if (cameraFade)
                    {
                        CameraFade.FadeIn(() =>
                        {
                            elbeRo.UI.Window.Menu menu = MenuManager.Instance.GetMenu(nextMenu);

                            // Activate a shop if we cannot find the menu
                            if (menu == null)
                            {
                                nextMenu = "Shop";
                            }

                            // Activate the next menu
                            MenuManager.Instance.ActivateMenu(nextMenu, () =>
                            {
                                CameraFade.FadeOut();
                            }, MenuDeactivationType.Deactivate);
                        });
                    }
                    else
                    {
                        MenuManager.Instance.ActivateMenu(nextMenu, null, MenuDeactivationType.Deactivate);
                    }
                }, 1, false);

            }, MenuDeactivationType.None);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Handles the proceed button click event.
        /// </summary>
        protected override void HandleProceedButtonClickEvent(GameObject go)
        {
            // Clears ghost data and flips the player side between left and right before leaving,
            // so the next match starts on the other side.
            GhostManager.UpdateGhostData(null);
            MultiplayerUtilities.CurrentPlayerSide = MultiplayerUtilities.CurrentPlayerSide == Side.Left ? Side.Right : Side.Left;
            ContinueToShop();
        }

        /// <summary>
        /// Hides the movie bars, fades any playing music over one second, and restarts the level
        /// only after the camera fade-in has finished.
        /// </summary>
        protected override void HandleRetryButtonClickedEvent(GameObject go)
        {
            MovieBars.Hide();

            if (MusicSource.Instance)
            {
                MusicSource.Instance.FadeOut(1);
            }

            CameraFade.FadeIn(LevelManager.RestartLevel);
        }
        #endregion
    }
}
