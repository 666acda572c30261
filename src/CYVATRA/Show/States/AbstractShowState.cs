namespace CYVATRA.Show.States
{
	using elbeRo.StateMachine;

	using CYVATRA.Show.Actions;
	using CYVATRA.Shared.Actions;

	/// <summary>
	/// Custom state for usage with the CYVATRA ShowStateMachine. 
	/// </summary>
	public class AbstractShowState : SerializedState
	{
		public ShowStateMachine StateMachine
		{
			get { return Parent as ShowStateMachine; }
		}

		public override System.Type[] ActionTypes
		{
			// Lists the action types that can be added to a show state.
			get { return new System.Type[] { typeof(IStateMachineAction), typeof(IShowStateMachineAction), typeof(ISharedAction) }; }
		}
	}	
}
