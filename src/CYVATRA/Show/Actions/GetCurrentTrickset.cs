/*
 * Stores the GameObject of the current trickset's root in the result parameter; a current trickset
 * runtime must exist when the state is entered.
 */
using elbeRo.StateMachine.Parameters;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	public class GetCurrentTrickset : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private GameObjectParameter result;
		#endregion
		#region Overrides
		public override void OnStateEnter() {
			base.OnStateEnter();
			result.Value = Runtime.LevelController.CurrentTricksetRuntime.TricksetRoot.gameObject;
		}
		#endregion
	}
}
