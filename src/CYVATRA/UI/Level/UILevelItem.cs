/*
 * Renders a standard level tile: stars, localized numbered title, prop icon, background,
 * saturation, sparkle, recommended stats and early-unlock marker, all set in UpdateData. While
 * enabled, it listens for player-prefs changes and refreshes when this level's score, stars or
 * unlocked key is written. Clicking an unlocked, settled level starts it, possibly after quest and
 * costume dialogs. Clicking a locked level with early unlock available runs a parental gate and a
 * rewarded video, which pend-unlock the level and refresh the grid.
 */
using System.Collections.Generic;
using CYVATRA.GameLogic;
using CYVATRA.Ads;
using CYVATRA.Legacy;
using CYVATRA.Level;
using CYVATRA.ThirdParty;
using UnityEngine;

namespace CYVATRA.UI.Level
{
    [AddComponentMenu("CYVATRA/UI/LevelItem")]
    public sealed class UILevelItem : AbstractLevelItem<LevelCYVATRA>
    {
        [SerializeField] [elbeRo.VerifyNotNull] private UISprite star1;
        [SerializeField] [elbeRo.VerifyNotNull] private UISprite star2;
        [SerializeField] [elbeRo.VerifyNotNull] private UISprite star3;
        [SerializeField] [elbeRo.VerifyNotNull] private UISprite backgroundEvent;
        [SerializeField] [elbeRo.VerifyNotNull] private UISprite backgroundRegular;
        [SerializeField] [elbeRo.VerifyNotNull] private UILabel title;
        [SerializeField] [elbeRo.VerifyNotNull] private UISprite uniqueProp;

        [SerializeField] [elbeRo.VerifyNotNull] private VeediCYVATRA veediButton;
        [SerializeField] [elbeRo.VerifyNotNull] private GameObject earlyUnlockContainer;        

        [SerializeField]
        [elbeRo.VerifyNotNull]
        [Header("Recommended Values")]
        private UILabel recommendedSpeedLabel;

        [SerializeField] [elbeRo.VerifyNotNull] private UILabel recommendedAirtimeLabel;
        [SerializeField] [elbeRo.VerifyNotNull] private GameObject recommendedStatsContainer;

        protected override void OnEnable()
        {
            base.OnEnable();

            // The listener is paired with the removal in OnDisable, so hidden tiles do not refresh
            // on prefs writes.
            Singleton<EventSystem>.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);
        }

        protected override void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);

            base.OnDisable();
        }

        public override void UpdateData()
        {
            base.UpdateData();

            if (Level)
            {
                var score = this.Level.WonStars;

                // Stars appear only for a settled, unlocked level whose star requirement the
                // player meets; otherwise all three are hidden.
                bool starsEnabled = Level.IsUnlocked &&
                                    LocalPlayer.HasEnoughCredits(Level.neededStars, MoneyType.Stars) &&
                                    !this.Level.IsPendingUnlock;

                ELBEROTools.SetActive(star1.gameObject, starsEnabled);
                // Each star is coloured when the won count exceeds its index. With 2 won stars,
                // star1 and star2 are coloured and star3 stays grey.
                star1.spriteName = (score <= 0 || !starsEnabled) ? "star_small_grey" : "Star_Small_Color";

                ELBEROTools.SetActive(star2.gameObject, starsEnabled);
                star2.spriteName = (score <= 1 || !starsEnabled) ? "star_small_grey" : "Star_Small_Color";

                ELBEROTools.SetActive(star3.gameObject, starsEnabled);
                star3.spriteName = (score <= 2 || !starsEnabled) ? "star_small_grey" : "Star_Small_Color";

                // Title

                if (title && !string.IsNullOrEmpty(this.Level.Title))
                {
                    var levelTypeTitle = string.Empty;
                    if (this.Level.levelType == LevelType.EventShow)
                        levelTypeTitle = Localizer.Get("EventShow");
                    else
                        levelTypeTitle = Localizer.Get("NormalShow");
                    // The localized text holds a {LEVELNUMBER} placeholder, which is filled with
                    // the one-based index plus a dot, so index 4 shows as "5.".
                    title.text = levelTypeTitle.Substitute(new Dictionary<string, string>() { { "{LEVELNUMBER}", (this.Level.IndexInWorld + 1) + "." } });
                }

                // Prop Icon

                NGUITools.SetActive(uniqueProp.gameObject, this.Level.IsEventShow == false);
                if (this.Level.UniquePropSprite != null)
                {
                    uniqueProp.ApplySerializedSprite(this.Level.UniquePropSprite);
                    uniqueProp.pivot = UIWidget.Pivot.Center;
                }

                NGUITools.SetActive(backgroundEvent.gameObject, this.Level.IsEventShow);
                NGUITools.SetActive(backgroundRegular.gameObject, !this.Level.IsEventShow);
                // The event background sprite is applied only when the event background was just
                // activated, that is, for event shows.
                if (backgroundEvent.gameObject.IsActive() && this.Level.BackgroundSprite != null)
                {
                    backgroundEvent.ApplySerializedSprite(this.Level.BackgroundSprite);
                    backgroundEvent.pivot = UIWidget.Pivot.Center;
                }

                cachedGameObject.SetSaturation(this.Level.IsPendingUnlock || this.Level.IsUnlocked == false ? 0f : 1f);
                
                var lastUnlockedLevel = LevelManagerCYVATRA.Instance.GetLastUnlockedLevel();
                // Only the last unlocked level sparkles, and only when no level is waiting for its
                // unlock sequence.
                var sparkle = this.Level.IsPendingUnlock == false &&
                              !LevelManagerCYVATRA.Instance.HasPendingUnlockLevel &&
                              lastUnlockedLevel == this.Level;
                
                EnableSparkle(sparkle);

                NGUITools.SetActive(recommendedStatsContainer, GameSettings.EnableRecommendedStats);
                // The P0 format renders the fraction as a whole percent, so 0.75 becomes 75 with
                // the culture's percent sign.
                recommendedSpeedLabel.text   = string.Format("{0:P0}", Level.RecommendedSpeed);
                recommendedAirtimeLabel.text = string.Format("{0:P0}", Level.RecommendedAirtime);
                
                NGUITools.SetActive(earlyUnlockContainer, Level.EarlyUnlockAvailable);
            }
        }

        /// <summary>
        /// Called from the inspector
        /// </summary>
        private void StartLevel()
        {
            // The costume dialog path runs only for non-tutorial levels while recommended stats
            // are on. The level start is handed to TryShow as a callback instead of being called
            // directly.
            if (GameSettings.EnableRecommendedStats && !LevelManagerCYVATRA.IsTutorialLevel(Level))
            {
                MonoBehaviourSingleton<RecommendedCostumeDialog>.Instance.TryShow(
                    () => { LevelManagerCYVATRA.Instance.StartLevel(Level); });
            }
            else
            {
                LevelManagerCYVATRA.Instance.StartLevel(Level);
            }
        }
        
        /// <summary>
        /// Called from the inspector
        /// </summary>
        private void OnClick()
        {
            if (this.Level.IsUnlocked && !Level.IsPendingUnlock)
            {
                var world = Level.World;
                // Levels with Id 0 to 2 in world 1 skip the quest dialog; level Id 3 in that
                // world, for example, goes through it.
                if (world.Id==1 && Level.Id<3) //Dont show the dialog for the first levels
                {
                    StartLevel();
                }
                else
                {
                    MonoBehaviourSingleton<QuestDialog>.Instance.TryShowNewQuest(() =>
                    {
                        StartLevel();
                    });
                }
            }
            else if (Level.EarlyUnlockAvailable)
            {
                // The rewarded video request and the reward-click tracking both run inside the
                // callback handed to the parental gate, and the tracking uses an L-prefixed level
                // id.
                UIParentalGate.Instance.ShowIOS("EarlyUnlockLevel", false, null, null, () =>
                    {
                        Ads.AdsManager.ShowRewardedVideo( success =>
                        {
                            if (success)
                            {
                                // On a successful view the level is pended for unlock, then the
                                // tile plays its sparkle and unlock sequence, and the grid
                                // refreshes so the other tiles pick up the new state.
                                LevelManagerCYVATRA.Instance.PendUnlockLevel(Level);
                                Debug.Log("[LEVEL][" + Level.Id + "][UNLOCKED] - via advertisements");
                                this.EnableSparkle(true);
                                this.PerformUnlock();
                                Grid.UpdateData();
                                
                            }
                        }, Ads.AdLocation.UnlockLevel, true,
                        new Dictionary<string, object>() { { "location", "Unlock Level " + Level.Id } }, true, null);
                        MonoBehaviourSingleton<DaltavikCYVATRA>.Instance.TrackRewardButtonClick(string.Concat("L", Level.Id));
                    }
                );
            }
        }

        private void HandlePlayerPrefsChanged(PlayerPrefsEvent @event)
        {
            // Keys are a prefix followed by the level id, for example LevelStars12 for level 12.
            // Writes to other levels' keys are ignored.
            if (@event.Key == "LevelScore" + this.Level.Id ||
                @event.Key == "LevelStars" + this.Level.Id ||
                @event.Key == "LevelUnlocked" + this.Level.Id)
            {
                this.UpdateData();
            }
        }
    }
}
