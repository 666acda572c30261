/*
 * Turns the dolphin's input on or off from a bool parameter; with no dolphin singleton it only
 * logs a warning and leaves input untouched.
 */
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Game.Dolphin;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Set Dolphin Input Enabled")]
	public class SetDolphinInputEnabled : AbstractShowAction
	{
		[SerializeField]
		private BoolParameter enable;

		public override void OnStateEnter() {
			base.OnStateEnter();

			if(MonoBehaviourSingleton<Dolphin>.Instance) {
				MonoBehaviourSingleton<Dolphin>.Instance.Controls.InputEnabled = enable.Value;
			} else {
				Debug.LogWarning("No active dolphin to enable/disable!");
			}
		}
	}
}
