namespace CYVATRA.Show.Transitions
{
	using elbeRo.StateMachine;
	using elbeRo.StateMachine.Conditions;

	using CYVATRA.Show.Conditions;
	using CYVATRA.Shared.Conditions;

	/// <summary>
	/// Default <see cref="SerializedTransition"/> for usage inside a <see cref="ShowStateMachine"/>.
	/// </summary>
	public class ShowTransition : SerializedTransition
	{
		public override System.Type[] ConditionTypes
		{
			// Lists the condition types that can be added to a show transition.
			get { return new System.Type[] { typeof(IStateMachineCondition), typeof(IShowStateMachineCondition), typeof(ISharedCondition) }; }
		}
	}
}
