/*
 * State machine runtime for a tutorial that raises OnStarted, OnFinished or OnCanceled after it
 * switches into a StartState, FinishState or CancelState. FinishTutorial and CancelTutorial jump
 * straight to the machine's finish or cancel state through the same SetState, so callers of either
 * method also trigger the matching event.
 */
using System;

namespace CYVATRA.Tutorial
{
    using elbeRo.StateMachine;
    using States;

    public class TutorialRuntime : StateMachineRuntime
    {
        public event Action<TutorialRuntime> OnCanceled;
        public event Action<TutorialRuntime> OnFinished;
        public event Action<TutorialRuntime> OnStarted;

        private TutorialSettings tutorialSettings;

        public TutorialRuntime(TutorialSettings tutorial)
            : base(tutorial)
        {
            this.tutorialSettings = tutorial;
        }
        public TutorialStateMachine TutorialStateMachine { get { return this.StateMachine as TutorialStateMachine; } }
        public TutorialSettings TutorialSettings { get { return this.Controller as TutorialSettings; } }

        public void FinishTutorial()
        {
            // Routing through SetState, not the base method, is what raises OnFinished.
            this.SetState(this.TutorialStateMachine.FinishState);
        }

        public void CancelTutorial()
        {
            this.SetState(this.TutorialStateMachine.CancelState);
        }

        public override void SetState(IState state)
        {
            // base.SetState returns before any event is raised.
            base.SetState(state);

            // The three state classes are separate sealed types, so at most one event is raised
            // per call, and any other state raises none.
            if (state is States.StartState)
            {
                if (this.OnStarted != null) this.OnStarted(this);
            }
            else if (state is States.FinishState)
            {
                if (this.OnFinished != null) this.OnFinished(this);
            }
            else if (state is States.CancelState)
            {
                if (this.OnCanceled != null) this.OnCanceled(this);
            }
        }
    }
}
