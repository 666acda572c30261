namespace CYVATRA.Show.States
{
	using elbeRo.StateMachine;

	/// <summary>
	/// A default state inside a <see cref="ShowStateMachine"/>.
	/// </summary>
	public sealed class ShowState : AbstractShowState
	{
	}
}
