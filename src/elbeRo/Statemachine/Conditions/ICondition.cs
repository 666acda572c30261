/*
 * Condition hooks for state enter, update and exit, plus a Validate method that returns a bool.
 */
using elbeRo.Graphs;
using UnityEngine;

namespace elbeRo.Statemachine.Conditions
{
	public interface ICondition
	{
		void OnStateEntered();

		void OnStateUpdated();

		void OnStateExit();

		bool Validate();
	}
}
