namespace CYVATRA.Shared.Conditions
{
	/// <summary>
	/// A condition that fits both show and tutorial transitions.
	/// </summary>
	public interface ISharedCondition : elbeRo.StateMachine.Conditions.ICondition
	{
	}
}
