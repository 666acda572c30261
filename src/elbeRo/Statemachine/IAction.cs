/*
 * Per-state action callbacks for enter, exit, update, late update, fixed update and IK.
 */
using UnityEngine;

namespace elbeRo.Statemachine
{
	public interface IAction
	{
		void OnStateEnter();

		void OnStateExit();

		void OnStateUpdated();

		void OnStateLateUpdated();

		void OnStateFixedUpdated();

		void OnAnimatorIK(int layer);
	}
}
