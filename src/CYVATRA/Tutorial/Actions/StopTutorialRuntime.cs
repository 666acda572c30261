/*
 * Show action that stops the tutorial runtime the manager reports as current. It gives show state
 * machines the same effect that ExitTutorial gives tutorial ones.
 */
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    [AddComponentMenu("CYVATRA/Tutorial/Stop Tutorial")]
    public class StopTutorialRuntime : AbstractShowAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            TutorialRuntimeManager.StopTutorial(TutorialRuntimeManager.CurrentTutorialRuntime);
        }
    }
}
