/*
 * Transition condition that passes when the level controller's HasNextTrickset equals the equals
 * parameter, so one class can test for either true or false.
 */
namespace CYVATRA.Show.Conditions
{
	using elbeRo.StateMachine.Parameters;

	public class HasNextTrickset : AbstractShowCondition
	{
		[UnityEngine.SerializeField]
		private BoolParameter equals;

		public override bool Validate()
		{
			return Runtime.LevelController.HasNextTrickset == equals.Value;
		}
	}
}
