namespace CYVATRA.Shared.Actions
{
	/// <summary>
	/// An action that fits both show and tutorial states.
	/// </summary>
	public interface ISharedAction : elbeRo.StateMachine.IAction
	{
	}
}
