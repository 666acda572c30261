/*
 * Clears the level's current trickset and, when one exists, keeps the action unfinished until that
 * trickset runtime reports it is destroyed.
 */
using elbeRo.Localization;
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Game.Dolphin;
using CYVATRA.PowerUp;
using UnityEngine;

using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Clear current Trickset")]
	public class ClearTrickset : AbstractShowAction
	{
		[SerializeField]
		private BoolParameter tween = false;
		[SerializeField]
		private FloatParameter time = 0f;

		public override void OnStateEnter() {
			base.OnStateEnter();
			// With no current trickset nothing is cleared and IsFinished keeps whatever the base
			// enter left.
			if(Runtime.LevelController.CurrentTricksetRuntime) {
				IsFinished = false;
				Runtime.LevelController.ClearTrickset(tween, time);
				// The predicate reads CurrentTricksetRuntime afresh on each check and holds while
				// it is not destroyed; once that changes, the action finishes.
				Coroutine.WaitWhile(() => { return !Runtime.LevelController.CurrentTricksetRuntime.IsDestroyed; }, () => { 
					IsFinished = true; 
				});
			}
		}
	}
}
