/*
 * Show action that starts a tutorial runtime for the configured tutorial asset and copies the
 * parameter list from the TutorialParameterMapping on the menu manager's object into that
 * tutorial's settings. When told to wait, it stays unfinished until the runtime manager reports
 * that a tutorial with the same Id has stopped. The stop handler is attached on state enter and
 * detached on state exit.
 */
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Show.States;
using CYVATRA.Tutorial;
using CYVATRA.Show.Conditions;

namespace CYVATRA.Show.Actions
{
    using elbeRo.UI.Window;
    using UnityEngine;

    [AddComponentMenu("CYVATRA/Show/Start Tutorial")]
    public sealed class StartTutorial : AbstractShowAction
    {
        [SerializeField]
        private ObjectParameter tutorial;
        [SerializeField]
        private bool waitForTutorialFinish;
        private bool stateStarted;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            this.IsFinished = !this.waitForTutorialFinish;

            // The as-cast yields null when the parameter holds an object that is not
            // TutorialSettings.
            var runtime = TutorialRuntimeManager.StartTutorial(this.tutorial.Value as TutorialSettings);

            // The mapping component must sit on the menu manager's game object; GetComponent
            // returns null if it is not there, and the next line then dereferences it.
            var mapping = MenuManager.Instance.cachedGameObject.GetComponent<TutorialParameterMapping>();
            runtime.TutorialSettings.SynchronizeParameters(mapping.ParameterList);

            // The handler listens to every tutorial stop, so HandleTutorialStopped filters by Id.
            TutorialRuntimeManager.OnTutorialStopped += this.HandleTutorialStopped;
            this.stateStarted = true;
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            TutorialRuntimeManager.OnTutorialStopped -= this.HandleTutorialStopped;
            this.stateStarted = false;
        }

        private void HandleTutorialStopped(TutorialRuntime runtime)
        {
            // Only a stop whose settings Id matches the configured tutorial finishes this action,
            // so other tutorials stopping in the meantime are ignored.
            if (runtime.TutorialSettings.Id == (this.tutorial.Value as TutorialSettings).Id)
            {
                this.IsFinished = true;
            }
        }
    }
}
