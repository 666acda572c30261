/*
 * Stops the currently running show through ShowRuntimeManager when its state is entered.
 */
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Exit current Show")]
	public class ExitShow : AbstractShowAction
	{
		public override void OnStateEnter() {
			base.OnStateEnter();
			ShowRuntimeManager.StopCurrentShow();
		}
	}
}
