namespace elbeRo.StateMachine
{
	/// <summary>
	/// A condition that fits any transition, listed in the transitions' ConditionTypes.
	/// </summary>
	public interface IStateMachineCondition : Conditions.ICondition
	{
	}
}
