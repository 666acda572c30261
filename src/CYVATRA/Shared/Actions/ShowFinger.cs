/*
 * Tutorial action that shows the shared tutorial finger pointing at a target object, at a set
 * angle, for a set time and offset. When told to wait, it stays unfinished until the finger raises
 * its activation-completed event. The handler is attached on state enter and removed on state
 * exit, so the event only finishes this action while its state is active.
 */
using elbeRo.Extensions;
using elbeRo.UI.Window;
using CYVATRA.Tutorial.UI;
using UnityEngine;

namespace CYVATRA.Shared.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Shared/Show Finger")]
    public sealed class ShowFinger : AbstractBlockingAction, ISharedAction
    {
        [SerializeField]
        private GameObjectParameter target;
        [SerializeField]
        private Vector3 offset;
        [SerializeField]
        private bool waitForFinish;
        [SerializeField]
        private float angle = 34;
        [SerializeField]
        private float time = -1;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // Without waiting, the action counts as finished at once; otherwise only the finger's
            // completion event sets it.
            this.IsFinished = !this.waitForFinish;
            // Removing before adding means that entering the state again never leaves two copies
            // of the handler attached.
            UITutorialFinger.Instance.OnActivationCompleted -= this.HandleActivationCompletedEvent;
            UITutorialFinger.Instance.OnActivationCompleted += this.HandleActivationCompletedEvent;

            UITutorialFinger.Instance.Show(this.target, this.angle, this.time, this.offset);
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            
            // Detaching here stops a later finger completion from marking this action finished
            // after its state has been left.
            UITutorialFinger.Instance.OnActivationCompleted -= this.HandleActivationCompletedEvent;
        }

        private void HandleActivationCompletedEvent(IWindow window)
        {
            this.IsFinished = true;
        }
    }
}
