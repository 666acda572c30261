/*
 * Drives a show-state step that starts the multiplayer level controller's countdown on entry and
 * marks itself finished when the controller raises its countdown-finished event. The handler
 * unsubscribes itself after firing, and leaving the state before then cancels the countdown
 * instead.
 */
using CYVATRA.Multiplayer.Level;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Show.Actions;
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Show countdown")]
    public class Countdown : AbstractShowAction   
    {
        [SerializeField]
        private IntParameter time = 3;

        private elbeRo.General.Coroutine timerRoutine;

        MultiplayerLevelController controller;

        public override void OnStateEnter()
        {

            base.OnStateEnter();

            // Reset on each entry so a repeated state waits for a fresh countdown.
            IsFinished = false;

            // The cast yields null when the level controller is not a MultiplayerLevelController,
            // so this action needs a multiplayer level.
            controller = Runtime.LevelController as MultiplayerLevelController;
            controller.OnCountDownFinished += HandleTimerFinished;
            controller.StartCountdown(time);
        }

        private void HandleTimerFinished()
        {
            IsFinished = true;
            controller.OnCountDownFinished -= HandleTimerFinished;
        }

        public override void OnStateExit()
        {
            base.OnStateExit();

            if (!IsFinished)
            {
                controller.CancelCountdownTimer();
            }
        }
    }
}
