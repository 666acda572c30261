namespace CYVATRA.Show.Conditions
{
	/// <summary>
	/// A condition made for show transitions (see ShowTransition.ConditionTypes).
	/// </summary>
	public interface IShowStateMachineCondition : elbeRo.StateMachine.Conditions.ICondition
	{
	}
}
