namespace CYVATRA.Show.States
{
	using elbeRo.StateMachine;

	/// <summary>
	/// This state is being initially executed when the show started. 
	/// </summary>
	public sealed class StartState : AbstractShowState
	{
	}
}
