namespace CYVATRA.Tutorial.Conditions
{
    /// <summary>
    /// A condition made for tutorial transitions (see TutorialTransition.ConditionTypes).
    /// </summary>
    public interface ITutorialStateMachineCondition : elbeRo.StateMachine.Conditions.ICondition
    {
    }
}
