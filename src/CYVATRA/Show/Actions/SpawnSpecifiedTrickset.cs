/*
 * Spawns the trickset asset held in the trickset parameter through the level controller. The state
 * is held unfinished until the spawn callback runs.
 */
namespace CYVATRA.Show.Actions
{
	using elbeRo.StateMachine.Parameters;

	using UnityEngine;

	using Tricks;

	[AddComponentMenu("CYVATRA/Show/Spawn Specified Trickset")]
	public class SpawnSpecifiedTrickset : AbstractShowAction
	{
		[SerializeField]
		private ObjectParameter trickset;
		[SerializeField]
		private BoolParameter tween;

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			IsFinished = false;
			
			// This is a hard cast, so a non-null value of another type throws InvalidCastException
			// instead of reaching the null branch.
			var trick = (AbstractTrickset)trickset.Value;

			if(trick != null)
			{
				Runtime.LevelController.SpawnTrickset(trick, tween.Value, (nTrickset) =>
				{
					IsFinished = true;
				});
			}
			else
			{
				// A missing trickset is logged and finishes the action at once, so the state does
				// not wait for a callback that never comes.
				Debug.LogError("No valid trickset found!");
				IsFinished = true;
			}
		}
	}
}
