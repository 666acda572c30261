/*
 * Tutorial action that shows the shared finger swiping from a start position to a target position.
 * The angle, swipe time, delay and iteration count are passed straight through to the finger. As
 * with the pointing finger, waiting makes the action stay unfinished until the finger's
 * activation-completed event fires, and the handler is attached only between state enter and state
 * exit.
 */
using elbeRo.UI.Window;
using CYVATRA.Tutorial.UI;

namespace CYVATRA.Shared.Actions
{
    using elbeRo.StateMachine.Parameters;
    using UnityEngine;

    [AddComponentMenu("CYVATRA/Shared/Show Swipe Finger")]
    public sealed class ShowSwipeFinger : AbstractBlockingAction, ISharedAction
    {
        [SerializeField]
        private Vector3Parameter start;
        [SerializeField]
        private Vector3Parameter target;
        [SerializeField]
        private bool waitForFinish;
        [SerializeField]
        private float angle = 34;
        [SerializeField]
        private float time = 1;
        [SerializeField]
        private float delay = 0.1f;
        [SerializeField]
        private int iterations = -1;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // With waitForFinish off, the action is finished right away and the state machine can
            // move on while the swipe still plays.
            this.IsFinished = !this.waitForFinish;
            // Removing the handler first keeps repeated entries from subscribing it twice, which
            // would set IsFinished from a doubled callback.
            UITutorialFinger.Instance.OnActivationCompleted -= this.HandleActivationCompletedEvent;
            UITutorialFinger.Instance.OnActivationCompleted += this.HandleActivationCompletedEvent;
            // Both positions are read from their parameters at the moment of entry, so later
            // changes to those parameters do not move a swipe that is already running.
            UITutorialFinger.Instance.ShowSwipe(
                this.start.Value,
                this.target.Value,
                this.angle,
                this.time,
                this.delay,
                this.iterations
            );
        }

        public override void OnStateExit()
        {
            base.OnStateExit();

            UITutorialFinger.Instance.OnActivationCompleted -= this.HandleActivationCompletedEvent;
        }

        private void HandleActivationCompletedEvent(IWindow window)
        {
            this.IsFinished = true;
        }
    }
}
