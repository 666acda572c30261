/*
 * Spawns the level's next trickset on state entry, optionally tweened. The state stays unfinished
 * until the level controller's callback delivers the spawned trickset, whose dolphin-input flag is
 * copied into allowDolphinControls.
 */
namespace CYVATRA.Show.Actions
{
	using elbeRo.StateMachine.Parameters;

	using UnityEngine;

	using Tricks;

	[AddComponentMenu("CYVATRA/Show/Spawn Next Trickset")]
	public class SpawnNextTrickset : AbstractShowAction
	{
		[SerializeField]
		private BoolParameter tween;
		[SerializeField, Tooltip("Resulting bool, indicating whether the spawned trickset allows dolphin input or not.")]
		private BoolParameter allowDolphinControls;

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Reset on every entry so a repeated visit waits for the new spawn callback again.
			IsFinished = false;

			Runtime.LevelController.SpawnNextTrickset(tween.Value, (trickset) =>
			{
				allowDolphinControls.Value = trickset.IsDolphinInputAllowed;
				IsFinished = true;
			});
		}
	}
}
