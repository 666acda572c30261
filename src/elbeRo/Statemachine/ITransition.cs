/*
 * Extends the graph transition with its owning statemachine, a condition count, and state enter,
 * update and exit hooks.
 */
using elbeRo.Graphs;
using UnityEngine;

namespace elbeRo.Statemachine
{
	public interface ITransition : elbeRo.Graphs.ITransition
	{
		IStatemachine ParentStatemachine { get; }

		int NumConditions { get; }

		void OnStateEntered();

		void OnStateExit();

		void OnStateUpdated();
	}
}
