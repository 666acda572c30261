namespace CYVATRA.Show.States
{
	using elbeRo.StateMachine;

	/// <summary>
	/// This state is being executed when the show gets stopped by cancelling it. 
	/// Actions inside this state should perform clean up after the show.
	/// </summary>
	public sealed class CancelState : AbstractShowState
	{
	}
}
