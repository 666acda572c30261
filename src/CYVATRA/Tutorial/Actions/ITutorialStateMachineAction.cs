namespace CYVATRA.Tutorial.Actions
{
    /// <summary>
    /// An action made for tutorial states (see AbstractTutorialState.ActionTypes).
    /// </summary>
    public interface ITutorialStateMachineAction : elbeRo.StateMachine.IAction
    {
    }
}
