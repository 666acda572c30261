/*
 * Condition that compares the current trickset runtime's ShouldSpawnBonusFish flag with the equals
 * parameter. Because it reads CurrentTricksetRuntime directly, a trickset must be active when it
 * is validated.
 */
namespace CYVATRA.Show.Conditions
{
	using UnityEngine;

	using elbeRo.StateMachine.Parameters;

	[AddComponentMenu("CYVATRA/Show/Should Spawn BonusFish")]
	public class ShouldSpawnBonusFish : AbstractShowCondition
	{
		[SerializeField]
		private BoolParameter equals;

		public override bool Validate()
		{
			return Runtime.LevelController.CurrentTricksetRuntime.ShouldSpawnBonusFish == equals.Value;
		}
	}
}
