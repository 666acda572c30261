/*
 * A graph condition told about state enter, update, exit and transition events, whose Validate
 * reports whether it holds.
 */
using UnityEngine;

namespace elbeRo.StateMachine.Conditions
{
	public interface ICondition : Graphs.IGraphObject
	{
		void OnStateEntered();
		void OnStateUpdated();
		void OnStateExit();

		bool Validate();

		void OnTransitioned();
	}
}
