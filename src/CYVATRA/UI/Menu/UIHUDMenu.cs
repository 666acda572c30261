/*
 * In-game HUD. Its pause button fades the camera, opens PauseMenu with deactivation type None, and
 * stops dolphin tweens except on level 1. HandleGamePaused switches the tweens back on when the
 * game resumes. Returning from an app pause, and the navigation button, both simulate a
 * pause-button tap.
 */
using UnityEngine;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using elbeRo.Singleton;
using elbeRo.Utilities;
using elbeRo.UI.Window;
using CYVATRA.Show;
using CYVATRA.UI.Dialogues;
using CYVATRA.Game.DailyQuest;
using elbeRo.Localization;
using elbeRo.EventSystems.Events;
using elbeRo;
using CYVATRA.Game.Dolphin;
using elbeRo.General;
using elbeRo.Attributes;

namespace CYVATRA.UI.Menu {
	public sealed class UIHUDMenu : AbstractHUDMenu {
		[SerializeField][Header("Buttons")] private GameObject pauseButton;
		[SerializeField] private VeediCYVATRA veediButton;

		private bool blinkingStarted = false;


		protected override void Awake() {
			base.Awake();
			// The click handler is attached only when a pause button is assigned.
			if(pauseButton) {
				UIEventListener.Get(pauseButton).onClick = HandlePauseButtonClickEvent;
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
		}

		private void TryActivatePauseMenu() {
			elbeRo.UI.Window.Menu pauseMenu = MenuManager.Instance.GetMenu("PauseMenu");
			if(!pauseMenu.IsActiveOrPending) {
				// Sends NGUI's OnClick message, so a real tap and this simulated one follow the
				// same handler path.
				pauseButton.SendMessage("OnClick");
			}
		}

        private void OnApplicationPause(bool pauseStatus) {
			// Unity passes false when the app resumes. The pause menu is opened only if it is not
			// already active or pending.
			if(!pauseStatus) {
				TryActivatePauseMenu();
			}
        }

		public void ClearBlink() {

		}

		private void LateUpdate() {

		}

        private void HandlePauseButtonClickEvent(GameObject go) {
			// Pausing is ignored while the movie bars are visible.
			if(!MovieBars.AreVisible) {
				var currLvl = LevelManager.CurrentLevelController.Level.LevelId;

				// On level 1 the tweens are left running.
				if(currLvl != 1) {
					Dolphin.Instance.ToggleAllTweens(false);
				};

				// The menu switch happens while the screen is faded, and the fade is reversed
				// afterwards.
				CameraFade.FadeIn(delegate {
					MenuManager.Instance.ActivateMenu("PauseMenu", null, MenuDeactivationType.None);
					CameraFade.FadeOut();
				});
			}
        }

		protected override void HandleGamePaused(GamePauseEvent e) {
			// Tweens stopped by the pause button are switched back on when the game resumes.
			if(!e.Paused)
				Dolphin.Instance.ToggleAllTweens(true);
		}

        protected override void HandleNavigationButton() {
            pauseButton.SendMessage("OnClick");
        }
	}

} // namespace CYVATRA.UI.Menu
