/*
 * Tutorial action that, on entering its state, asks the runtime manager to stop whichever tutorial
 * runtime it reports as current.
 */
using CYVATRA.Shared.Actions;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    [AddComponentMenu("CYVATRA/Tutorial/Exit Tutorial")]
    public class ExitTutorial : AbstractBlockingAction, ITutorialStateMachineAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            TutorialRuntimeManager.StopTutorial(TutorialRuntimeManager.CurrentTutorialRuntime);
        }
    }
}
