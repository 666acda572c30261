/*
 * Runs the in-game multiplayer HUD: both players' scores and combo bonus messages, the
 * pre-trickset countdown and the per-trickset timer. While enabled, it listens to the level
 * controller's countdown, timer and trickset events, and it removes those handlers on disable.
 * Score bonus and combo events are hooked per player in RegisterScoreHandler and released in
 * CleanUpScoreHandler. The pause button fades the camera, stops the dolphin and ghost tweens and
 * opens the pause menu. Resuming the app and navigating back both reach that path by sending
 * OnClick to the button.
 */
using elbeRo.Audio;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Pooling;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Score;
using CYVATRA.Show;
using CYVATRA.UI;
using CYVATRA.UI.Menu;
using CYVATRA.UI.Score;
using System;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
    public class MultiplayerHUD : AbstractHUDMenu
    {
        [SerializeField]
        [Header("Score Data")]
        private ScoreDisplay rightScoreDisplay;

        [SerializeField]
        private ScoreMessageCYVATRA rightMessegePrefab;

        [SerializeField]
        private Transform leftBonusMessagePosition;

        [SerializeField]
        private Transform rightBonusMessagePosition;

        [SerializeField]
        [Header("Timer Data")]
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

        [LocalizedString]
        [SerializeField]
        private string showtimeLoca;

        [SerializeField]
        [LocalizedString]
        private string timeUpLoca;

        /// <summary>
        /// The right player's pooled bonus message, reused for every bonus until its combo finishes
        /// and it is dismissed.
        /// </summary>
        private ScoreMessageCYVATRA currentRightPlayerMessage;

        private MultiplayerLevelController controller;

        private Vector3 countdownInitialScale;

        /// <summary>
        /// Widgets of the two bonus messages, cached so their alpha can hide a non-user player's
        /// combo.
        /// </summary>
        private UIWidget leftcomboWidget;
        private UIWidget rightComboWidget;

        protected override void Awake()
        {
            base.Awake();
            if (this.pauseButton)
            {
                // Routes clicks to HandlePauseButtonClickEvent; other handlers trigger the same
                // path by sending OnClick to this object.
                UIEventListener.Get(this.pauseButton).onClick = new UIEventListener.VoidDelegate(this.HandlePauseButtonClickEvent);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Requires the current runtime's controller to be a MultiplayerLevelController:
            // otherwise the cast gives null and the subscriptions below throw.
            this.controller = (ShowRuntimeManager.CurrentShowRuntime.LevelController as MultiplayerLevelController);
            this.controller.OnCountDownStart += this.HandleCountdownStart;
            this.controller.OnCountDownIntervall += this.HandleCountdownInterval;
            this.controller.OnCountDownFinished += this.HandleCountdownFinished;
            this.controller.OnTricksetTimerStart += this.HandleTricksetTimerStarted;
            this.controller.OnTricksetTimerIntervall += this.HandleTricksetTimerInterval;
            this.controller.OnTricksetTimerFinished += this.HandleTricksetTimerFinished;
            this.controller.OnFinishedTrickset += this.HandleTricksetFinished;
            // Re-read on each enable and restored before each countdown pop, because that tween
            // changes the label's scale.
            this.countdownInitialScale = this.countdownLabel.transform.localScale;
            // Both stay hidden until the first countdown or timer event shows them.
            NGUITools.SetActive(this.countdownLabel.cachedGameObject, false);
            NGUITools.SetActive(this.tricksetTimerContainer, false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Dismisses any open right-player message before the controller handlers are removed.
            this.ClearRightPlayerMessage();
            this.controller.OnCountDownStart -= this.HandleCountdownStart;
            this.controller.OnCountDownIntervall -= this.HandleCountdownInterval;
            this.controller.OnCountDownFinished -= this.HandleCountdownFinished;
            this.controller.OnTricksetTimerStart -= this.HandleTricksetTimerStarted;
            this.controller.OnTricksetTimerIntervall -= this.HandleTricksetTimerInterval;
            this.controller.OnTricksetTimerFinished -= this.HandleTricksetTimerFinished;
            this.controller.OnFinishedTrickset -= this.HandleTricksetFinished;
        }

        /// <summary>
        /// Unity calls this with false when the app resumes; the pause menu then opens unless it is
        /// already active or pending.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                this.TryActivatePauseMenu();
            }
        }

        private void TryActivatePauseMenu()
        {
            Menu menu = MenuManager.Instance.GetMenu("PauseMenu");
            if (!menu.IsActiveOrPending)
            {
                this.pauseButton.SendMessage("OnClick");
            }
        }

        protected override void RegisterScoreHandler()
        {
            Utilities.LeftPlayer.ScoreData.OnShowBonus += this.HandleShowLeftBonus;
            Utilities.LeftPlayer.ScoreData.OnComboFinished += this.HandleLeftPlayerComboFinished;
            Utilities.RightPlayer.ScoreData.OnShowBonus += this.HandleShowRightBonus;
            Utilities.RightPlayer.ScoreData.OnComboFinished += this.HandleRightPlayerComboFinished;
            // Binds each score display to its player so it follows that player's score.
            this.leftScoreDisplay.InitializePlayer(Utilities.LeftPlayer);
            this.rightScoreDisplay.InitializePlayer(Utilities.RightPlayer);
        }

        protected override void CleanUpScoreHandler()
        {
            ScoreManager.GetScore(Utilities.LeftPlayer).OnShowBonus -= this.HandleShowLeftBonus;
            ScoreManager.GetScore(Utilities.LeftPlayer).OnComboFinished -= this.HandleLeftPlayerComboFinished;
            ScoreManager.GetScore(Utilities.RightPlayer).OnShowBonus -= this.HandleShowRightBonus;
            ScoreManager.GetScore(Utilities.RightPlayer).OnComboFinished -= this.HandleRightPlayerComboFinished;
        }

        private void HandleShowLeftBonus(ScoreBonus bonus)
        {
            ShowBonus(ref this.currentLeftPlayerMessage, ref this.leftcomboWidget, this.messagePrefab.gameObject, bonus, Utilities.LeftPlayer, this.leftBonusMessagePosition);
        }

        private void HandleShowRightBonus(ScoreBonus bonus)
        {
            ShowBonus(ref this.currentRightPlayerMessage, ref this.rightComboWidget, this.rightMessegePrefab.gameObject, bonus, Utilities.RightPlayer, this.rightBonusMessagePosition);
        }

        /// <summary>
        /// Reuses the existing message if there is one; otherwise it takes one from the pool at the
        /// target position. The ref parameters let the caller's fields keep that instance and its
        /// widget. Nothing happens when the prefab is missing or the bonus has ShowMessage false.
        /// </summary>
        private void ShowBonus(ref ScoreMessageCYVATRA messageInstance, ref UIWidget widget, GameObject prefab, ScoreBonus bonus, PlayerData player, Transform targetPosition)
        {
            if (prefab && bonus.ShowMessage)
            {
                if (messageInstance == null)
                {
                    messageInstance = GameObjectPool.Instantiate(prefab, targetPosition, targetPosition.position, null, null).GetComponent<ScoreMessageCYVATRA>();
                    widget = messageInstance.GetComponent<UIWidget>();
                }
                if (widget != null)
                {
                    // A non-user player's message gets alpha 0 unless ghost combos are enabled;
                    // the user's message is always at alpha 1.
                    widget.alpha = (!Settings.ShowGhostCombo && !player.IsUser ? 0f : 1f);
                }
                // Every bonus in a combo bounces and refreshes the points, combo count and score
                // target on the same instance.
                messageInstance.Bounce();
                messageInstance.SetPoints(bonus.Points);
                messageInstance.SetComboCounter(player.ScoreData.CurrentCombo);
                messageInstance.SetScoreTarget(player);
            }
        }

        private void HandleRightPlayerComboFinished()
        {
            // Clearing the field means the next bonus takes a fresh message from the pool.
            this.ClearRightPlayerMessage();
        }

        private void ClearRightPlayerMessage()
        {
            if (this.currentRightPlayerMessage)
            {
                this.currentRightPlayerMessage.Dismiss();
                this.currentRightPlayerMessage = null;
            }
        }

        private void HandleTricksetTimerStarted(int time)
        {
            NGUITools.SetActive(this.tricksetTimerContainer, true);
            this.currentTimerLabel.text = TimeSpan.FromSeconds(time).ToDynamicTimeString("D");
            this.currentTimerLabel.color = Color.white;
            // Shows a one-based position, e.g. index 0 of 5 tricksets reads "1 / 5".
            this.currentTricksetLabel.text = (this.controller.CurrentTricksetIndex + 1) + " / " + this.controller.Level.OrderedTricksets.Count;
        }

        private void HandleTricksetTimerInterval(int time)
        {
            this.currentTimerLabel.text = TimeSpan.FromSeconds(time).ToDynamicTimeString("D");
            // Color by seconds left: above 10 is white, 6 to 10 is yellow, and 5 or less is red.
            this.currentTimerLabel.color = ((time > 10) ? Color.white : ((time > 5) ? Color.yellow : Color.red));
        }

        private void HandleTricksetTimerFinished()
        {
            this.showtimePopup.Show(Localizer.Get(this.timeUpLoca, null), null);
        }

        private void HandleCountdownStart(int time)
        {
            this.currentTricksetLabel.text = (this.controller.CurrentTricksetIndex + 1) + " / " + this.controller.Level.OrderedTricksets.Count;
            this.UpdateCountdown(time.ToString());
        }

        private void HandleCountdownInterval(int time)
        {
            // A tick of 0 or less shows no number; the finished handler shows the showtime popup
            // instead.
            if (time > 0)
            {
                this.UpdateCountdown(time.ToString());
            }
        }

        private void HandleCountdownFinished()
        {
            this.showtimePopup.Show(Localizer.Get(this.showtimeLoca, null), null);
        }

        /// <summary>
        /// Resets scale, rotation and alpha, then pops the label in from near-zero scale with
        /// BackOut over 0.5s while fading it in. When the pop ends, it shakes briefly and fades
        /// back out over 0.5s. The tick sound plays on each call.
        /// </summary>
        protected virtual void UpdateCountdown(string text)
        {
            NGUITools.SetActive(this.countdownLabel.cachedGameObject, true);
            this.countdownLabel.cachedTransform.localScale = this.countdownInitialScale;
            this.countdownLabel.cachedTransform.localRotation = Quaternion.identity;
            this.countdownLabel.alpha = 0f;
            this.countdownLabel.text = text;
            // Go.from animates from the given scale back to the current one, which is why the
            // scale was reset to its initial value just above.
            Go.from(this.countdownLabel.cachedTransform, 0.5f, new GoTweenConfig().scale(this.countdownInitialScale * 0.0001f, false).setEaseType(GoEaseType.BackOut).onComplete(delegate (AbstractGoTween tween)
                {
                    Go.to(this.countdownLabel.cachedTransform, 0.1f, new GoTweenConfig().shake(Vector3.forward * 15f, GoShakeType.Eulers, 1, false));
                    Go.to(this.countdownLabel, 0.5f, new GoTweenConfig().floatProp("alpha", 0f, false));
                }));
            Go.to(this.countdownLabel, 0.5f, new GoTweenConfig().floatProp("alpha", 1f, false));
            AudioManager.Play(this.timerSFX, null);
        }

        private void HandleTricksetFinished()
        {
            // Hides the trickset timer until the next trickset's timer start shows it again.
            NGUITools.SetActive(this.tricksetTimerContainer, false);
        }

        private void HandlePauseButtonClickEvent(GameObject go)
        {
            // Does nothing while movie bars are visible; otherwise the dolphin and ghost tweens
            // are stopped before the fade and the pause menu opens.
            if (!MovieBars.AreVisible)
            {
                MonoBehaviourSingleton<Dolphin>.Instance.ToggleAllTweens(false);
                MonoBehaviourSingleton<Ghost>.Instance.ToggleAllTweens(false);
                CameraFade.FadeIn(delegate
                {
                    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("PauseMenu", null, MenuDeactivationType.None);
                    CameraFade.FadeOut(null);
                });
            }
        }

        protected override void HandleGamePaused(GamePauseEvent e)
        {
            // Tweens resume when the event reports unpaused and stop when it reports paused.
            MonoBehaviourSingleton<Dolphin>.Instance.ToggleAllTweens(!e.Paused);
            MonoBehaviourSingleton<Ghost>.Instance.ToggleAllTweens(!e.Paused);
        }

        protected override void HandleNavigateBack(Menu previousMenu)
        {
            // Back navigation behaves exactly like pressing the pause button.
            this.pauseButton.SendMessage("OnClick");
        }
    }
}
