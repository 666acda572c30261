namespace CYVATRA.Show.Conditions
{
	using elbeRo.StateMachine.Conditions;

	using Show;
	
	/// <summary>
	/// Custom condition for usage with the CYVATRA ShowStateMachine.
	/// </summary>
	public class AbstractShowCondition : SerializedCondition, IShowStateMachineCondition
	{
		public ShowRuntime Runtime
		{
			get
			{
				// Reaches the running ShowRuntime through the controller of the parent state
				// machine; this is null outside a show run.
				return (Parent.Controller as elbeRo.StateMachine.StateMachineController).Runtime as ShowRuntime;
			}
		}

		public override bool Validate()
		{
			return base.Validate();
		}
	}
}
