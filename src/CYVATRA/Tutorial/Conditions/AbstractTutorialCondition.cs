/*
 * Base for tutorial conditions that gives access to the owning TutorialRuntime through the
 * parent's controller. Validate simply defers to the base condition.
 */
using CYVATRA.Shared.Conditions;

namespace CYVATRA.Tutorial.Conditions
{
    using elbeRo.StateMachine;
    using elbeRo.StateMachine.Conditions;

    public class AbstractTutorialCondition :  SerializedCondition, ITutorialStateMachineCondition
    {
        public TutorialRuntime Runtime
        {
            // This throws if the parent's controller is not a StateMachineController, and yields
            // null if its runtime is not a TutorialRuntime.
            get { return (this.Parent.Controller as StateMachineController).Runtime as TutorialRuntime; }
        }

        public override bool Validate()
        {
            return base.Validate();
        }
    }
}
