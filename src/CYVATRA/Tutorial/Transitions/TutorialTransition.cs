/*
 * Transition for tutorial state machines, limited to plain, tutorial and shared conditions. Its
 * allowed-types array is rebuilt on each read.
 */
using CYVATRA.Shared.Conditions;
using CYVATRA.Tutorial.Conditions;
using System;

namespace CYVATRA.Tutorial.Transitions
{
    using elbeRo.StateMachine;
    using elbeRo.StateMachine.Conditions;

    public class TutorialTransition : SerializedTransition
    {
        public override Type[] ConditionTypes { get { return new[] { typeof(IStateMachineCondition), typeof(ITutorialStateMachineCondition), typeof(ISharedCondition) }; } }
    }
}
