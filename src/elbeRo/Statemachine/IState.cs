/*
 * State node with enter, exit, per-update and IK callbacks, holding actions indexed from 0 to
 * NumActions minus one.
 */
using elbeRo.Graphs;
using UnityEngine;

namespace elbeRo.Statemachine
{
	public interface IState : INode
	{
		IStatemachine ParentStatemachine { get; }

		int NumActions { get; }

		void OnEnter();

		void OnExit();

		void OnUpdate();

		void OnFixedUpdate();

		void OnLateUpdate();

		void OnAnimatorIK(int layer);

		IAction GetAction(int i);
	}
}
