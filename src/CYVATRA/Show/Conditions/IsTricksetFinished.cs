/*
 * Condition that passes when the level controller's CurrentTricksetFinished equals the equals
 * parameter. Setting equals to false makes it test for a trickset that is still running.
 */
namespace CYVATRA.Show.Conditions
{
	using UnityEngine;
	
	using elbeRo.StateMachine.Parameters;

	[AddComponentMenu("CYVATRA/Show/Is Trickset Finished")]
	public class IsTricksetFinished : AbstractShowCondition
	{
		[SerializeField]
		private BoolParameter equals;

		public override bool Validate()
		{
			return Runtime.LevelController.CurrentTricksetFinished == equals.Value;
		}
	}
}
