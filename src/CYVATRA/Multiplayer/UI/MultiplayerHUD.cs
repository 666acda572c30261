namespace CYVATRA.Multiplayer.UI 
{
	using CYVATRA.Game;
	using CYVATRA.Multiplayer.Level;
	using CYVATRA.Multiplayer.Utilities;
	using CYVATRA.Score;
	using CYVATRA.Show;
	using CYVATRA.UI;
	using CYVATRA.UI.Menu;
	using CYVATRA.UI.Score;
	using elbeRo.Audio;
	using elbeRo.Attributes;
	using elbeRo.EventSystems.Events;
	using elbeRo.Pooling;
	using elbeRo.Singleton;
	using elbeRo.UI.Window;
	using elbeRo.Extensions;
	using elbeRo.Localization;
	using System;
	using UnityEngine;

	/// <summary>
	/// HUD for a two-player show: a score display and bonus message per side, the trickset timer,
	/// the pre-round countdown and the pause entry point. Left-side score fields and the left
	/// message come from the base class.
	/// </summary>
	public class MultiplayerHUD : AbstractHUDMenu
	{
		/// <summary>
		/// The right player's current score message
		/// </summary>
		private ScoreMessageCYVATRA currentRightPlayerMessage;

		//*************************************
		// Score
		//*************************************
		#region Score
		[SerializeField, Header("Score Data")]
		private ScoreDisplay rightScoreDisplay;
		[SerializeField]
		private ScoreMessageCYVATRA rightMessegePrefab;

		[SerializeField]
		private Transform leftBonusMessagePosition;
		[SerializeField]
		private Transform rightBonusMessagePosition;
		#endregion

		//*************************************
		// Timers
		//*************************************
		#region Timers
		[SerializeField, Header("Timer Data")]
		private GameObject pauseButton;

		[SerializeField]
		private UILabel currentTricksetLabel;
		[SerializeField]
		private UILabel currentTimerLabel;
		[SerializeField]
		private GameObject tricksetTimerContainer;

		[SerializeField]
		private UILabel countdownLabel;
		[SerializeField]
		private AudioObject timerSFX;

		[SerializeField]
		private UIGamePopup showtimePopup;

		[SerializeField, LocalizedString]
		private string showtimeLoca;
		[SerializeField, LocalizedString]
		private string timeUpLoca; 
		#endregion

		/// <summary>
		/// The controller used to obtain information about the tricksets and countdown timer.
		/// </summary>
		private MultiplayerLevelController controller;

		/// <summary>
		/// The visual properties of the countdown label.
		/// </summary>
		private Vector3 countdownInitialScale;

		private UIWidget leftcomboWidget;
		private UIWidget rightComboWidget;


		#region MonoBehaviour

		/// <summary>
		/// The pause button is optional here, but TryActivatePauseMenu and HandleNavigationButton
		/// use it without a null check, so a missing button only avoids failure at this point.
		/// </summary>
		protected override void Awake() 
		{
			base.Awake();

			if (pauseButton) 
			{
				UIEventListener.Get(pauseButton).onClick = HandlePauseButtonClickEvent;
			}
		}

		/// <summary>
		/// The level controller is looked up on every enable, not cached across enables, so the HUD
		/// always follows the show runtime that is current. The cast must succeed, since the next
		/// lines use the result without a null check.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			controller = ShowRuntimeManager.CurrentShowRuntime.LevelController as MultiplayerLevelController;
			controller.OnCountDownStart += HandleCountdownStart;
			controller.OnCountDownIntervall += HandleCountdownInterval;
			controller.OnCountDownFinished += HandleCountdownFinished;
			controller.OnTricksetTimerStart += HandleTricksetTimerStarted;
			controller.OnTricksetTimerIntervall += HandleTricksetTimerInterval;
			controller.OnTricksetTimerFinished += HandleTricksetTimerFinished;
			controller.OnFinishedTrickset += HandleTricksetFinished;

			// The scale is stored before any tween runs, so every countdown step can reset to it.
			// Both the countdown label and the timer container start hidden until the controller
			// raises its events.
			countdownInitialScale = countdownLabel.transform.localScale;
			NGUITools.SetActive(countdownLabel.cachedGameObject, false);
			NGUITools.SetActive(tricksetTimerContainer, false);
		}

		/// <summary>
		/// The message is cleared before unsubscribing, so no bonus message from the right player
		/// stays on screen after the HUD is disabled. The field is also left null, so the next
		/// bonus creates a new instance.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();

			ClearRightPlayerMessage();

			controller.OnCountDownStart -= HandleCountdownStart;
			controller.OnCountDownIntervall -= HandleCountdownInterval;
			controller.OnCountDownFinished -= HandleCountdownFinished;
			controller.OnTricksetTimerStart -= HandleTricksetTimerStarted;
			controller.OnTricksetTimerIntervall -= HandleTricksetTimerInterval;
			controller.OnTricksetTimerFinished -= HandleTricksetTimerFinished;
			controller.OnFinishedTrickset -= HandleTricksetFinished;
		}

		/// <summary>
		/// This runs only when the app resumes (pauseStatus is false), so the game comes back in
		/// the pause menu rather than live.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus) 
		{
			if (!pauseStatus) 
			{
				TryActivatePauseMenu();
			}
		}

		/// <summary>
		/// Pausing goes through the button's OnClick, so it takes the same path as a tap. The
		/// IsActiveOrPending check stops a second pause request while the menu is already open or
		/// opening.
		/// </summary>
		private void TryActivatePauseMenu() 
		{
			Menu pauseMenu = MenuManager.Instance.GetMenu("PauseMenu");

			if (!pauseMenu.IsActiveOrPending) 
			{
				pauseButton.SendMessage("OnClick");
			}
		}

		#endregion

		#region Abstract Implementations
		
		#region Score

		/// <summary>
		/// Handlers are attached through the players' ScoreData, but CleanUpScoreHandler detaches
		/// them through ScoreManager.GetScore. Both paths must give the same object, or the
		/// handlers stay attached.
		/// </summary>
		protected override void RegisterScoreHandler() 
		{
			MultiplayerUtilities.LeftPlayer.ScoreData.OnShowBonus += HandleShowLeftBonus;
			MultiplayerUtilities.LeftPlayer.ScoreData.OnComboFinished += HandleLeftPlayerComboFinished;
			MultiplayerUtilities.RightPlayer.ScoreData.OnShowBonus += HandleShowRightBonus;
			MultiplayerUtilities.RightPlayer.ScoreData.OnComboFinished += HandleRightPlayerComboFinished;

			leftScoreDisplay.InitializePlayer(MultiplayerUtilities.LeftPlayer);
			rightScoreDisplay.InitializePlayer(MultiplayerUtilities.RightPlayer);
		}

		protected override void CleanUpScoreHandler() 
		{
			ScoreManager.GetScore(MultiplayerUtilities.LeftPlayer).OnShowBonus -= HandleShowLeftBonus;
			ScoreManager.GetScore(MultiplayerUtilities.LeftPlayer).OnComboFinished -= HandleLeftPlayerComboFinished;
			ScoreManager.GetScore(MultiplayerUtilities.RightPlayer).OnShowBonus -= HandleShowRightBonus;
			ScoreManager.GetScore(MultiplayerUtilities.RightPlayer).OnComboFinished -= HandleRightPlayerComboFinished;
		}

		#endregion
		
		#endregion

		#region Handler Methods

		//*************************************
		// Score
		//*************************************
		#region Score

		/// <summary>
		/// Handles the left player's bonus by showing a combo score text and a score bonus panel on appropriate positions.
		/// </summary>
		/// <param name="bonus">The bonus to show</param>
		
		private void HandleShowLeftBonus(ScoreBonus bonus) 
		{
			ShowBonus(ref currentLeftPlayerMessage, ref leftcomboWidget, messagePrefab.gameObject, bonus, MultiplayerUtilities.LeftPlayer, leftBonusMessagePosition);
		}

		/// <summary>
		/// Handles the right player's bonus by showing a combo score text and a score bonus panel on appropriate positions.
		/// </summary>
		/// <param name="bonus">The bonus to show</param>
		private void HandleShowRightBonus(ScoreBonus bonus) 
		{
			ShowBonus(ref currentRightPlayerMessage, ref rightComboWidget, rightMessegePrefab.gameObject, bonus, MultiplayerUtilities.RightPlayer, rightBonusMessagePosition);
		}

		/// <summary>
		/// The message instance and its widget are passed by ref, so one pooled instance per side
		/// is created once and reused for every bonus until the combo ends. Nothing is shown when
		/// the prefab is missing or the bonus asks for no message.
		/// </summary>
		private void ShowBonus(ref ScoreMessageCYVATRA messageInstance, ref UIWidget widget, GameObject prefab, ScoreBonus bonus, PlayerData player, Transform targetPosition) 
		{
			if (prefab && bonus.ShowMessage) 
			{
				// Initialize the messages gameobjects if they dont exist.
				if (!messageInstance) 
				{
					messageInstance = GameObjectPool.Instantiate(prefab, targetPosition, targetPosition.position).GetComponent<ScoreMessageCYVATRA>();
					widget = messageInstance.GetComponent<UIWidget>();
				}

				if (widget) 
				{
					// The message is drawn invisible for a player who is not the user while
					// Settings.ShowGhostCombo is off. It is still updated, so it shows correctly
					// if the setting changes.
					widget.alpha = !Settings.ShowGhostCombo && (!player.IsUser) ? 0.0f : 1.0f;
				}

				// The message is updated on every bonus, for example a 3-hit combo refreshes the
				// same instance three times.
				messageInstance.Bounce();
				messageInstance.SetPoints(bonus.Points);
				messageInstance.SetComboCounter(player.ScoreData.CurrentCombo);
				messageInstance.SetScoreTarget(player);
			}
		}

		/// <summary>
		/// Handles the right player's combo state by clearing the content panel.
		/// </summary>
		
		private void HandleRightPlayerComboFinished() 
		{
			ClearRightPlayerMessage();
		}

		/// <summary>
		/// The message is dismissed and then set to null, so the next bonus creates a fresh
		/// instance instead of reusing a dismissed one.
		/// </summary>
		private void ClearRightPlayerMessage() 
		{
			if (currentRightPlayerMessage) 
			{
				currentRightPlayerMessage.Dismiss();
				currentRightPlayerMessage = null;
			}
		}

		#endregion

		//*************************************
		// Timers
		//*************************************

		#region Timers
		/// <summary>
		/// Handles the trickset timer's start.
		/// </summary>
		/// <param name="time">The time in seconds</param>
		private void HandleTricksetTimerStarted(int time) 
		{
			NGUITools.SetActive(tricksetTimerContainer, true);
			currentTimerLabel.text = TimeSpan.FromSeconds(time).ToDynamicTimeString("D");
			currentTimerLabel.color = Color.white;

			// With no level, the count falls back to 1, so the label reads "1 / 1" for the first
			// trickset. Otherwise, index 2 of 5 tricksets shows "3 / 5".
			int amountOfTricksets = !controller.Level ? 1 : controller.Level.Tricksets.Count;

			currentTricksetLabel.text = (controller.CurrentTricksetIndex + 1) + " / " + amountOfTricksets;
		}

		/// <summary>
		/// Handles the trickset timer's internval by updating the time and the text color.
		/// </summary>
		/// <param name="time">The time in seconds</param>
		private void HandleTricksetTimerInterval(int time) 
		{
			currentTimerLabel.text = TimeSpan.FromSeconds(time).ToDynamicTimeString("D");
			// Colour thresholds: more than 10 seconds is white, 6 to 10 is yellow, and 5 or less
			// is red.
			currentTimerLabel.color = time <= 10 ? (time <= 5.0f ? Color.red : Color.yellow) : Color.white;
		}

		/// <summary>
		/// Handles the trickset timer's finish event.
		/// </summary>
		private void HandleTricksetTimerFinished() 
		{
			showtimePopup.Show(Localizer.Get(timeUpLoca), null);
		}

		/// <summary>
		/// Handles the count downs start event.
		/// </summary>
		private void HandleCountdownStart(int time) 
		{
			int amountOfTricksets = !controller.Level ? 1 : controller.Level.Tricksets.Count;

			currentTricksetLabel.text = (controller.CurrentTricksetIndex + 1) + " / " + amountOfTricksets;

			UpdateCountdown(time.ToString());
		}

		/// <summary>
		/// Handles the count downs interval.
		/// </summary>
		/// <param name="time">The time in seconds</param>
		private void HandleCountdownInterval(int time) 
		{
			// A tick of 0 is skipped, so the countdown shows 3, 2, 1 and the finish event shows
			// the showtime popup instead of a "0".
			if (time > 0) 
			{
				UpdateCountdown(time.ToString());
			}
		}

		/// <summary>
		/// Handles the count downs finish event.
		/// </summary>
		private void HandleCountdownFinished() 
		{
			showtimePopup.Show(Localizer.Get(showtimeLoca), null);
		}

		/// <summary>
		/// Updates the countdown text and show the countdown label with an animation.
		/// </summary>
		/// <param name="text"></param>
		protected virtual void UpdateCountdown(string text) 
		{
			// The scale, rotation and alpha are reset on every call, so a new number always starts
			// from the same state, even if the previous tweens were cut short.
			NGUITools.SetActive(countdownLabel.cachedGameObject, true);

			countdownLabel.cachedTransform.localScale = countdownInitialScale;
			countdownLabel.cachedTransform.localRotation = Quaternion.identity;
			countdownLabel.alpha = 0;
			countdownLabel.text = text;

			// The label grows from almost zero scale with a back-out ease over 0.5 s. When that
			// finishes, it shakes around Z and fades out, while a separate 0.5 s fade-in runs at
			// the same time.
			Go.from(countdownLabel.cachedTransform, 0.5f, new GoTweenConfig()
				.scale(countdownInitialScale * 0.0001f)
				.setEaseType(GoEaseType.BackOut)
				.onComplete((tween) => {
					Go.to(countdownLabel.cachedTransform, 0.1f, new GoTweenConfig()
						.shake(Vector3.forward * 15.0f));

					Go.to(countdownLabel, 0.5f, new GoTweenConfig().floatProp("alpha", 0.0f));
			}));

			Go.to(countdownLabel, 0.5f, new GoTweenConfig().floatProp("alpha", 1.0f));

			AudioManager.Play(timerSFX, null);
		}

		/// <summary>
		/// Handles the trickset timer's whole trickset finish event.
		/// </summary>
		private void HandleTricksetFinished() 
		{
			NGUITools.SetActive(tricksetTimerContainer, false);
		}

		/// <summary>
		/// Pausing is ignored while the movie bars are visible. The dolphin and ghost tweens are
		/// frozen at once, and the pause menu opens under the camera fade.
		/// </summary>
		private void HandlePauseButtonClickEvent(GameObject go) 
		{
			if (!MovieBars.AreVisible) 
			{
				CYVATRAGame.Paused = true;
				CYVATRA.Game.Dolphin.Dolphin.Instance.ToggleAllTweens(false);
				Ghost.Instance.ToggleAllTweens(false);

				CameraFade.FadeIn(() => {
					MenuManager.Instance.ActivateMenu("PauseMenu", null, MenuDeactivationType.None);
					CameraFade.FadeOut();
				});
			}
		} 
		#endregion

		/// <summary>
		/// Tweens frozen when pause was requested are resumed here. The tweens are toggled back on
		/// only when the game is no longer paused.
		/// </summary>
		protected override void HandleGamePaused(GamePauseEvent e) 
		{
			CYVATRA.Game.Dolphin.Dolphin.Instance.ToggleAllTweens(!CYVATRAGame.Paused);
			Ghost.Instance.ToggleAllTweens(!CYVATRAGame.Paused);
		}

		protected override void HandleNavigationButton() 
		{
			pauseButton.SendMessage("OnClick");
		}

		#endregion
	}
}
