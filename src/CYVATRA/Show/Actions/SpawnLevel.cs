/*
 * Asks the show's level controller to spawn the arena when the state is entered.
 */
namespace CYVATRA.Show.Actions
{
	using UnityEngine;

	[AddComponentMenu("CYVATRA/Show/Spawn Level")]
	public class SpawnLevel : AbstractShowAction
	{
		public override void OnStateEnter()
		{
			base.OnStateEnter();

			Runtime.LevelController.SpawnArena();
		}
	}
}
