/*
 * Drives one level button on the level-selection screen for a regular level. UpdateData copies the
 * level's stars, title, icon, background, lock saturation, sparkle, recommended stats and
 * early-unlock badge into NGUI widgets. A click on a playable level starts it through a chain of
 * optional dialogs: daily quests, recommended costume, then cross-promotion. On a locked level
 * that offers early unlock, a click runs a parental gate and a rewarded video before pending the
 * unlock. While enabled, the item redraws only when a PlayerPrefs key for its own level changes.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using CYVATRA.Ads;
using CYVATRA.GameLogic;
using CYVATRA.ThirdParty;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Level.UI {
    [AddComponentMenu("CYVATRA/UI/RegularLevel Item")]
    public sealed class RegularLevelItem : AbstractLevelItem {
        #region Inspector

        #region Rating

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UISprite[] stars = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UISprite backgroundSprite = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UILabel title = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UISprite uniqueProp = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private VeediCYVATRA veediButton = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject earlyUnlockContainer = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        [Header("Recommended Values")]
        private UILabel recommendedSpeedLabel = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UILabel recommendedAirtimeLabel = null;

        [SerializeField, elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject recommendedStatsContainer = null;
        #endregion
        #endregion

        /// <summary>
        /// Null when the base Level is unset or is another level type, so UpdateData, StartLevel
        /// and OnClick return early in that case.
        /// </summary>
        private RegularLevelData RegularLevel {
            get { return this.Level as RegularLevelData; }
        }

        #region Events
        protected override void OnEnable() {
            base.OnEnable();
            EventSystem.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);
        }

        protected override void OnDisable() {
            EventSystem.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);
            base.OnDisable();
        }
        #endregion

        public override void UpdateData() {
            base.UpdateData();

            if (!RegularLevel) { return; }

            int wonstars = RegularLevel.WonStars;
            bool isUnlocked = RegularLevel.IsUnlocked;

            // One sprite per entry in stars, with colored sprites filling from index 0. Example:
            // an unlocked level with WonStars 2 and three sprites shows colored, colored, grey; a
            // locked level hides all of them.
            for (int i = 0; i < stars.Length; i++) {
                stars[i].gameObject.SetActive(isUnlocked);
                stars[i].spriteName = isUnlocked && wonstars > i ? "Star_Small_Color" : "star_small_grey";
            }

            if (title) { title.text = RegularLevel.Title; }

            uniqueProp.gameObject.SetActive(RegularLevel.ShowType == ShowType.RegularShow);

            uniqueProp.ApplySerializedSprite(RegularLevel.IconSprite);
            uniqueProp.pivot = UIWidget.Pivot.Center;
            backgroundSprite.ApplySerializedSprite(RegularLevel.BackgroundSprite);
            backgroundSprite.pivot = UIWidget.Pivot.Center;

            gameObject.SetSaturation(RegularLevel.IsUnlocked ? 1f : 0f);

            AbstractLevelData lastUnlockedLevel = LevelManager.LastUnlockedLevel;
            // The newest unlocked level sparkles only when no level anywhere is waiting on a
            // pending unlock. While one is pending, the unlock paths in the grid or in OnClick
            // turn the sparkle on instead.
            bool showSparkle = !RegularLevel.IsPendingUnlock
                   && LevelManager.FirstPendingUnlockLevel == null
                   && lastUnlockedLevel == RegularLevel;
            EnableSparkle(showSparkle);

            recommendedStatsContainer.SetActive(GameSettings.EnableRecommendedStats);

            // P0 formats a fraction as a whole percentage, so 0.85 shows as 85 percent; the
            // symbol's spacing follows the current culture.
            recommendedSpeedLabel.text = string.Format("{0:P0}", RegularLevel.RecommendedSpeed);
            recommendedAirtimeLabel.text = string.Format("{0:P0}", RegularLevel.RecommendedAirtime);

            earlyUnlockContainer.SetActive(RegularLevel.EarlyUnlockAvailable);
        }

        /// <summary>
        /// Tutorial levels 1 and 2 of world 1 skip the recommended-costume dialog. Both paths end
        /// in the cross-promotion attempt, whose callback finally calls LevelManager.StartLevel.
        /// </summary>
        private void StartLevel() {
            if (!RegularLevel) { return; }

            var world = RegularLevel.World;
            bool isFirstTutorialLevel = world != null && world.WorldId == 1 
                && (RegularLevel.LevelId == 1
                || RegularLevel.LevelId == 2);

            if (GameSettings.EnableRecommendedStats && !isFirstTutorialLevel) {
                RecommendedCostumeDialog.Instance.TryShow(() => {
                    AdsManager.TryShowCrossPromotion(() => {
                        LevelManager.StartLevel(RegularLevel);
                    });
                });
            } else {
                AdsManager.TryShowCrossPromotion(() => {
                    LevelManager.StartLevel(RegularLevel);
                });
            }
        }

        /// <summary>
        /// Not called in this file; NGUI delivers OnClick by message to the clicked object. The
        /// level is recorded as selected before any branch, so it stays selected even when nothing
        /// else happens, as for a locked level without early unlock.
        /// </summary>
        private void OnClick() {
            if (!RegularLevel) { return; }

            LevelManager.CurrentSelectedLevel = RegularLevel;

            // A level still pending its unlock animation is not playable yet and falls through to
            // the early-unlock check.
            if (RegularLevel.IsUnlocked && !RegularLevel.IsPendingUnlock) {

                UIDailyQuestsDialog.Instance.TryShowDailyQuestDialog(() => {
                    StartLevel();
                });

            } else if (RegularLevel.EarlyUnlockAvailable) {
                UIParentalGate.Instance.ShowIOS("EarlyUnlockLevel", onSuccess: () => {
                    // Only a successful rewarded video pends the unlock and then plays the sparkle
                    // and unlock animation on this item.
                    Action<bool> onFinished =  (bool success) => {
                        if (success) {
                            LevelManager.PendUnlockLevel(RegularLevel, true);
                            Debug.Log(string.Format("[LEVEL][{0}][UNLOCKED] - via advertisements", RegularLevel.LevelId));
                            EnableSparkle(true);
                            PerformUnlock(true);
                        }
                    };
                    AdsManager.ShowRewardedVideo(onFinished, AdLocation.Menu, true, new Dictionary<string, object> {
                        { "location", "Unlock Level " + RegularLevel.LevelId }
                    }, true);
                    // Recorded as soon as the video is requested, whether or not it later
                    // succeeds.
                    SpilCYVATRA.Instance.TrackRewardButtonClick("L" + RegularLevel.LevelId);
                });
            }
        }

        #region Event Handling
        /// <summary>
        /// Keys are compared for exact equality, so level 1 reacts to LevelStars1 but not to
        /// LevelStars12.
        /// </summary>
        private void HandlePlayerPrefsChanged(PlayerPrefsEvent @event) {
            if (this.Level != null
                && (@event.Key == "LevelScore" + this.Level.LevelId
                || @event.Key == "LevelStars" + this.Level.LevelId
                || @event.Key == "LevelUnlocked" + this.Level.LevelId)) {
                UpdateData();
            }
        }
        #endregion
    }
}
