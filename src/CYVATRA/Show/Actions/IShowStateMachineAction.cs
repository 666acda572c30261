namespace CYVATRA.Show.Actions
{
	/// <summary>
	/// An action made for show states (see AbstractShowState.ActionTypes).
	/// </summary>
	public interface IShowStateMachineAction : elbeRo.StateMachine.IAction
	{
	}
}
