/*
 * Component that stores a tutorial asset and its parameter list. StartTutorial reads the component
 * from the menu manager's object and hands the list to the tutorial settings. It also exposes a
 * runtime and a record. Its two private handlers write a debug log line with the runtime's
 * controller and the state's unique name when a tutorial state is exited or entered.
 */
using elbeRo.General;
using elbeRo.StateMachine;
using UnityEngine;

namespace CYVATRA.Tutorial
{
    [AddComponentMenu("CYVATRA/Tutorial/TutorialParameterMapping")]
    public class TutorialParameterMapping : CachedMonoBehaviour
    {
        [SerializeField, HideInInspector]
        private TutorialSettings tutorial;
        [SerializeField, HideInInspector]
        private TutorialParameter[] parameterList;

        private TutorialRuntime runtime;
        private TutorialRecord record;

        public TutorialSettings Tutorial { get { return this.tutorial; } }

        public TutorialRuntime Runtime { get { return this.runtime; } }

        public TutorialRecord Record { get { return this.record; } }
        public TutorialParameter[] ParameterList { get { return this.parameterList; } }

        private void HandleStateExitEvent(IStateMachineRuntime runtime, IState state, IState nextState)
        {
            Debug.Log("Tutorial State Exit: " + runtime.Controller + ": " + state.UniqueName);
        }

        private void HandleStateEnterEvent(IStateMachineRuntime runtime, IState state, IState lastState)
        {
            Debug.Log("Tutorial State Entered: " + runtime.Controller + ": " + state.UniqueName);
        }
	}
}
