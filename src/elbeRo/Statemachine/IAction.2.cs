/*
 * A graph action owned by a parent state, which receives the state's enter, exit, update, late
 * update, fixed update, animator IK and animator move callbacks.
 */
namespace elbeRo.StateMachine
{
	public interface IAction : Graphs.IGraphObject
	{
		IState Parent { get; }

		void OnStateEnter();
		void OnStateExit();

		void OnStateUpdated();
		void OnStateLateUpdated();
		void OnStateFixedUpdated();
		void OnAnimatorIK(int layer);
		void OnAnimatorMove();
	}
}
