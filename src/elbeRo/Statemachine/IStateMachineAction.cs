namespace elbeRo.StateMachine
{
	/// <summary>
	/// An action that fits any state machine; game machines add their own action interfaces
	/// beside it in their states' ActionTypes.
	/// </summary>
	public interface IStateMachineAction : IAction
	{
	}
}
