using System.Collections.Generic;

namespace elbeRo.StateMachine
{
	public interface IStateMachine : Graphs.IGraph
	{
		/// <summary>
		/// The state entered when no entry transition applies.
		/// </summary>
		IState DefaultState { get; }
		ITransition[] EntryTransitions { get; }

		/// <summary>
		/// Gets a list of all any state transitions (also inside sub statemachines) with filtered null items.
		/// </summary>
		List<ITransition> AnyStateTransitionsRecursive { get; }

		/// <summary>
		/// Gets all any state transitions within this level of hierarchy.
		/// </summary>
		ITransition[] AnyStateTransitions { get; }

		/// <param name="uniqueName">Unique state name.</param>
		IState FindStateByName(string uniqueName);
		/// <summary>
		/// The hash overload avoids comparing strings on lookups that repeat.
		/// </summary>
		IState FindState(int uniqueNameHash);

		/// <summary>
		/// Tells whether a transition is in the any-state list or the entry list of this machine.
		/// </summary>
		bool IsAnyStateTransition(ITransition transition);
		bool IsEntryTransition(ITransition transition);
	}
}
