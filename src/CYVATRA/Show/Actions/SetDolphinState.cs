/*
 * Puts the dolphin into the configured state; unlike the other dolphin actions, it does not check
 * that a dolphin instance exists.
 */
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Set Dolphin State")]
	public class SetDolphinState : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private DolphinState state;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();

			Dolphin.Instance.SetState(state);
		}
		#endregion		
	}
}
