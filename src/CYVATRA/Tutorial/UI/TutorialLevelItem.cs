/*
 * Shows one tutorial level in a level list. UpdateData fills the stars, title, icon and background
 * from the level data, desaturates levels that cannot be played, and sparkles the last unlocked
 * level. While enabled, the item listens for player prefs events and refreshes when a score, stars
 * or unlock key for its level changes. A click starts the level only if it can be played.
 */
using UnityEngine;
using elbeRo;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Singleton;
using CYVATRA.Level;
using CYVATRA.Level.UI;
using CYVATRA.Show;
using CYVATRA.Tutorial.Level;
using CYVATRA.UI;

namespace CYVATRA.Tutorial.UI
{
    [AddComponentMenu("CYVATRA/UI/TutorialLevel Item")]
    public sealed class TutorialLevelItem : AbstractLevelItem
    {
        #region Protected And Private Members

        [SerializeField, VerifyNotNull] private UISprite[] stars;
        [SerializeField, VerifyNotNull] private UISprite backgroundSprite;
        [SerializeField, VerifyNotNull] private UILabel title;
        [SerializeField, VerifyNotNull] private UISprite uniqueProp;

        #endregion


        #region Show Level Item Methods

        /// <summary>
        /// The as-cast gives null for other level types, and callers test the result with Unity's
        /// object bool conversion.
        /// </summary>
        private CYVATRA.Tutorial.Level.TutorialLevelData TutorialLevel { get { return Level as CYVATRA.Tutorial.Level.TutorialLevelData; } }

        #endregion


        #region Abstract Level Item Methods

        protected override void OnEnable()
        {
            base.OnEnable();
            // Added here and removed in OnDisable, so a disabled item ignores prefs changes and
            // the event system holds no handler for it.
            AbstractSingleton<EventSystem>.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);
        }

        protected override void OnDisable()
        {
            AbstractSingleton<EventSystem>.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);
            base.OnDisable();
        }

        public override void UpdateData()
        {
            base.UpdateData();

            if (TutorialLevel)
            {
                var stars = TutorialLevel.WonStars;
                // A level can be played only when it is unlocked and has no pending unlock. This
                // flag drives the stars and the saturation.
                var isUnlocked = TutorialLevel.IsUnlocked && !TutorialLevel.IsPendingUnlock;

                for (var i = 0; i < this.stars.Length; ++i)
                {
                    this.stars[i].gameObject.SetActive(isUnlocked);
                    // Star i is coloured when i is below the won count. With 2 stars won and 3
                    // sprites, indices 0 and 1 are coloured and index 2 is grey. Stars of a level
                    // that cannot be played are hidden and grey.
                    this.stars[i].spriteName = (!isUnlocked || stars <= i) ? "star_small_grey" : "Star_Small_Color";
                }

                if (title)
                {
                    title.text = TutorialLevel.Title;
                }

                // The icon is shown only for regular shows, but its sprite is applied either way.
                uniqueProp.gameObject.SetActive(TutorialLevel.ShowType == ShowType.RegularShow);
                uniqueProp.ApplySerializedSprite(TutorialLevel.IconSprite);
                uniqueProp.pivot = UIWidget.Pivot.Center;

                backgroundSprite.ApplySerializedSprite(TutorialLevel.BackgroundSprite);
                backgroundSprite.pivot = UIWidget.Pivot.Center;

                this.gameObject.SetSaturation(isUnlocked ? 1.0f : 0.0f);

                var lastUnlockedLevel = LevelManager.LastUnlockedLevel;
                // Sparkles only when no level anywhere has a pending unlock and this level is the
                // last unlocked one, so while any level waits to unlock, no item sparkles.
                var isCurrentLevel = !TutorialLevel.IsPendingUnlock && LevelManager.FirstPendingUnlockLevel == null && lastUnlockedLevel == TutorialLevel;

                EnableSparkle(isCurrentLevel);
            }
        }

        #endregion


        #region Event Handling Methods

        /// <summary>
        /// Called by the UI by name. Clicks on locked or pending levels are ignored, and the level
        /// is selected before it is started.
        /// </summary>
        private void OnClick()
        {
            if (TutorialLevel && TutorialLevel.IsUnlocked && !TutorialLevel.IsPendingUnlock)
            {
                LevelManager.CurrentSelectedLevel = TutorialLevel;
                LevelManager.StartLevel(TutorialLevel);
            }
        }

        private void HandlePlayerPrefsChanged(PlayerPrefsEvent @event)
        {
            // Keys are a prefix followed by the level id, for example LevelStars7 for level 7. Any
            // other key leaves the item untouched.
            if ( @event.Key == string.Concat("LevelScore", this.Level.LevelId) || 
                 @event.Key == string.Concat("LevelStars", this.Level.LevelId) || 
                 @event.Key == string.Concat("LevelUnlocked", this.Level.LevelId) )
            {
                UpdateData();
            }
        }

        #endregion
    }
}
