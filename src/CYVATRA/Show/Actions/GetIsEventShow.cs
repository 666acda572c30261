/*
 * Writes into a bool parameter whether the running level's show type is EventShow, so later states
 * can branch on it; every other show type gives false.
 */
using elbeRo.StateMachine.Parameters;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	using Level;

	[AddComponentMenu("CYVATRA/Show/Is Level Event Show")]
	public class GetIsEventShow : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		[Tooltip("Result depending on current show type, True if event show, otherwise false")]
		private BoolParameter result;
		#endregion
		#region Overrides
		public override void OnStateEnter() {
			base.OnStateEnter();
			result.Value = (Runtime.LevelController.Level.ShowType == ShowType.EventShow);
		}
		#endregion
	}
}
