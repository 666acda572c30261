/*
 * Empties the shared Audience singleton when its state is entered, without blocking the state
 * machine.
 */
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Clear Audience")]
	public class ClearAudience : AbstractShowAction
	{
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			MonoBehaviourSingleton<Audience>.Instance.Clear();
		}
		#endregion
	}
}
