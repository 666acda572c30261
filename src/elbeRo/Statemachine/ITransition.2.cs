/*
 * A state machine transition guarded by conditions and marked as an exit, entry or any-state
 * transition, which receives state enter, update and exit callbacks.
 */
using elbeRo.StateMachine.Conditions;

namespace elbeRo.StateMachine
{
	public interface ITransition : Graphs.ITransition, IConditionalObject
	{
		bool IsExit { get; }
		bool IsEntryTransition { get; }
		bool IsAnyStateTransition { get; }

		void OnStateEntered();
		void OnStateExit();

		void OnStateUpdated();
	}
}
