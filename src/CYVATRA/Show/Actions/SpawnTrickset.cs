/*
 * Spawns the trickset at tricksetIndex through the level controller, optionally tweened. The state
 * finishes only when the spawn callback runs, and that callback writes whether the new trickset
 * allows dolphin input into allowDolphinControls.
 */
namespace CYVATRA.Show.Actions
{
	using elbeRo.StateMachine.Parameters;

	using UnityEngine;

	using Tricks;

	[AddComponentMenu("CYVATRA/Show/Spawn Trickset")]
	public class SpawnTrickset : AbstractShowAction
	{
		[SerializeField]
		private IntParameter tricksetIndex;
		[SerializeField]
		private BoolParameter tween;
		[SerializeField, Tooltip("Resulting bool, indicating whether the spawned trickset allows dolphin input or not.")]
		private BoolParameter allowDolphinControls;

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Cleared on each entry so the state waits for this spawn's callback rather than a
			// previous one.
			IsFinished = false;

			Runtime.LevelController.SpawnTrickset(tricksetIndex.Value, tween.Value, (nTrickset) =>
			{
				allowDolphinControls.Value = nTrickset.IsDolphinInputAllowed;
				IsFinished = true;
			});
		}
	}
}
