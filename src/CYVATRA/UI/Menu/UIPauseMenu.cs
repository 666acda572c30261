/*
 * Pause screen shown during a level. It pauses the game when it is shown. It resumes the game when
 * Continue navigates back, or when leaving for the main menu cancels the level. Retry restarts the
 * level when the current level controller allows it. Escape acts as Continue.
 */
using elbeRo.General;
using elbeRo.Localization;
using elbeRo.Pooling;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.Ads;
using CYVATRA.Events;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.PowerUp;
using CYVATRA.UI.Score;
using UnityEngine;

namespace CYVATRA.UI.Menu {
    public sealed class UIPauseMenu : UIMDSMenu {
        [HeaderAttribute("Buttons")]
        [SerializeField] private GameObject continueButton;
        [SerializeField] private GameObject optionsButton;
        [SerializeField] private GameObject mainMenuButton;
        [SerializeField] private GameObject retryButton;
        [SerializeField] private VeediCYVATRA veediButton;

        protected override void Awake() {
            base.Awake();

            // Setup the continue button.
			if (continueButton) {
				UIEventListener.Get(continueButton).onClick = HandleContinueButtonClickEvent;
			}

			if (optionsButton) {
				// Setup the options button.
				UIEventListener.Get(optionsButton).onClick = HandleOptionsButtonClickEvent;
			}

			if (mainMenuButton) {
				// Setup the main menu button.
				UIEventListener.Get(mainMenuButton).onClick = HandleMainMenuButtonClickEvent;
			}

            if (retryButton) {
                UIEventListener.Get(retryButton).onClick = HandlRetryButtonClickEvent;
            }
        }

        /// <summary>
        /// Receives the OnShowMenu broadcast for any menu being shown, which is why it checks
        /// against this. The retry button's saturation is refreshed on every such call and drops to
        /// 0 when the level cannot be retried.
        /// </summary>
        public void OnShowMenu(elbeRo.UI.Window.Menu m) {
            if (m == this) {
                CYVATRAGame.Paused = true;
            }

            if (retryButton) {
                bool canRetry = LevelManager.CurrentLevelController.CanRetryLevel;
                retryButton.SetSaturation(canRetry ? 1 : 0);
            }
        }

        private void HandleContinueButtonClickEvent(GameObject go) {
            // The game is unpaused only when back navigation completes, so it stays paused during
            // the transition.
            NavigateBack(() => CYVATRAGame.Paused = false);
        }

		private void HandleOptionsButtonClickEvent(GameObject go) {
            CameraFade.FadeIn(() => {
                              MenuManager.Instance.ActivateMenu("OptionsMenu", null, MenuDeactivationType.None);
                              CameraFade.FadeOut();
                              });
        }

        private void HandleMainMenuButtonClickEvent(GameObject go) {
            // Clear back scores
            ScoreMessageCYVATRA[] scoreMessages = FindObjectsOfType<ScoreMessageCYVATRA>();
            foreach (ScoreMessageCYVATRA scorePopup in scoreMessages) {
                GameObjectPool.ReturnToPool(scorePopup.gameObject);
            }
            // Pooled score popups are returned before the level is cancelled, and the pause flag
            // is cleared last.
            LevelManager.CancelLevel();

            CYVATRAGame.Paused = false;
        }

        private void HandlRetryButtonClickEvent(GameObject go) {
            // A greyed button still receives clicks, so CanRetryLevel is checked again here before
            // popups are returned, temporary power-ups are disabled and the level restarts.
            if (LevelManager.CurrentLevelController.CanRetryLevel) {
                // Clear back scores
                ScoreMessageCYVATRA[] scoreMessages = FindObjectsOfType<ScoreMessageCYVATRA>();
                foreach (ScoreMessageCYVATRA scorePopup in scoreMessages) {
                    GameObjectPool.ReturnToPool(scorePopup.gameObject);
                }
                PowerUpManager.Instance.DisableAllTemporarilyActivePowerUps();

                LevelManager.RestartLevel();
            }
        }

        //##################################################################################################################
        // NAVIGATION BUTTON
        //##################################################################################################################

        protected override void HandleNavigationButton() {
            // Escape goes through the continue button's OnClick, so it unpauses the same way;
            // continueButton is used here without a null check.
            continueButton.SendMessage("OnClick");
        }
    }
}
