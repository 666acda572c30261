/*
 * Runs the level controller's trickset timer for the configured trickset time and keeps the step
 * unfinished until the controller's timer-finished event fires. The handler removes itself once
 * called, and leaving the state early cancels the running timer.
 */
using elbeRo.Pooling;
using elbeRo.Serialization;
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Score;
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Start Trickset Timer")]
    public class StartTricksetTimer : AbstractShowAction
    {
        private elbeRo.General.Coroutine timerRoutine;

        MultiplayerLevelController controller;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // Cleared on every entry so the step waits again even after an earlier run finished.
            IsFinished = false;

            controller = Runtime.LevelController as MultiplayerLevelController;
            controller.OnTricksetTimerFinished += HandleTimerFinished;
            controller.StartTricksetTimer(Settings.TricksetTime);
        }

        private void HandleTimerFinished()
        {
            IsFinished = true;
            controller.OnTricksetTimerFinished -= HandleTimerFinished;
        }

        public override void OnStateExit()
        {
            base.OnStateExit();

            if (!IsFinished)
            {
                controller.CancelTricksetTimer();
            }
        }
    }
}
