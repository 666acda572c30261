/*
 * Shows or hides the background trainer from a bool parameter; the ShowBackgroundTrainer singleton
 * must exist, since it is used without a check.
 */
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Set Trainer Visible")]
	public class SetTrainerVisible : AbstractShowAction
	{
		[SerializeField]
		private BoolParameter visible;
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();

			if(visible.Value) {
				MonoBehaviourSingleton<ShowBackgroundTrainer>.Instance.TrainerInstance.Show();
			}
			else {
				MonoBehaviourSingleton<ShowBackgroundTrainer>.Instance.TrainerInstance.Hide();
			}
		}
		#endregion
	}
}
