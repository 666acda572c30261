/*
 * A state node in a state machine that receives enter, exit and per-frame update callbacks. It
 * holds a list of actions, looked up by index within NumActions or by type, and GetActions fills a
 * list the caller supplies.
 */
using System.Collections.Generic;

namespace elbeRo.StateMachine
{
	public interface IState : Graphs.INode
	{
		IStateMachine ParentStateMachine { get; }
		int NumActions { get; }

		void OnEnter();
		void OnExit();
		void OnUpdate();
		void OnFixedUpdate();
		void OnLateUpdate();
		void OnAnimatorIK(int layer);

		IAction						GetActionAt(int i);
		T							GetAction<T>() where T : class, IAction;
		void						GetActions<T>(IList<T> list) where T : class, IAction;
	}
}
