/*
 * Base state for tutorial state machines. It exposes the parent as a TutorialStateMachine and
 * limits the actions it can hold to plain, tutorial and shared action interfaces.
 */
using CYVATRA.Shared.Actions;
using CYVATRA.Tutorial.Actions;
using System;

namespace CYVATRA.Tutorial.States
{
    using elbeRo.StateMachine;
    using elbeRo.StateMachine.Actions;

    public class AbstractTutorialState : SerializedState
    {
        public TutorialStateMachine StateMachine { get { return this.Parent as TutorialStateMachine; } }
        /// <summary>
        /// A new array is built on every read.
        /// </summary>
        public override Type[] ActionTypes { get { return new[] { typeof(IStateMachineAction), typeof(ITutorialStateMachineAction), typeof(ISharedAction) }; } }
    }
}
