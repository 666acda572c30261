/*
 * Tutorial condition that passes once the target object has been clicked after its state was
 * entered. A click handler is added on entry and removed on exit.
 */
using UnityEngine;

namespace CYVATRA.Tutorial.Conditions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Is Clicked")]
    public sealed class IsClicked : AbstractTutorialCondition
    {
        [SerializeField]
        private GameObjectParameter gameObject;
        private bool isValid;

        public override void OnStateEntered()
        {
            base.OnStateEntered();

            // Clearing the flag on every entry keeps a click from an earlier visit to this state
            // from satisfying the condition again.
            this.isValid = false;
            UIEventListener.Get(this.gameObject).onClick += this.HandleTargetClickEvent;
        }

        public override void OnStateExit()
        {
            // The handler is removed before the base exit so that clicks after leaving the state
            // no longer set the flag.
            UIEventListener.Get(this.gameObject).onClick -= this.HandleTargetClickEvent;
            base.OnStateExit();
        }

        public override bool Validate()
        {
            return this.isValid;
        }

        private void HandleTargetClickEvent(GameObject button)
        {
            this.isValid = true;
        }
    }
}
