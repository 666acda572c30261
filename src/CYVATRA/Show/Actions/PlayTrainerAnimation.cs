/*
 * Plays the configured animation on the background trainer; if no ShowBackgroundTrainer singleton
 * is present, the action does nothing.
 */
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Play Trainer Animation")]
	public class PlayTrainerAnimation : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private TrainerAnimation animation;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			if(MonoBehaviourSingleton<ShowBackgroundTrainer>.Instance)
				MonoBehaviourSingleton<ShowBackgroundTrainer>.Instance.TrainerInstance.PlayAnimation(animation);
		}
		#endregion
	}
}
