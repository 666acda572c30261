/*
 * Scores the finished trickset with the audience and blocks until that is shown. Entering centers
 * the camera, and its callback starts a coroutine that waits out any game pause, fetches the
 * trickset's audience bonus and changes the audience. When that change finishes, another
 * pause-aware coroutine plays the trainer's success or fail animation and starts the last step. On
 * the final trickset that step also centers the camera, plays event sparkles and makes the dolphin
 * nod; it then waits two seconds and finishes the action.
 */
using elbeRo.General;
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using elbeRo.UI.Window;
using CYVATRA.Game.Dolphin;
using CYVATRA.Level;
using CYVATRA.Show.Tricks;
using CYVATRA.UI.Menu;
using UnityEngine;

using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Show Audience Update")]
	public class ShowAudienceUpdate : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private BoolParameter isEventShow;
		/// <summary>
		/// Each handle is killed before a new run of its step starts and set to null once its run
		/// gets past the pause wait, so a stale handle is never killed.
		/// </summary>
		private Coroutine updateAudienceCoroutine;
		private Coroutine handlePostAudienceChangeCoroutine;
		private Coroutine handleAudienceChangedFinishedCoroutine;
		/// <summary>
		/// Carried from the audience change to the trainer animation: a bonus of 0 or less plays
		/// Fail, and anything above 0 plays Success.
		/// </summary>
		private AudienceBonusData audienceBonus;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();

			IsFinished = false;
			FollowPanCYVATRA cam = FollowPanCYVATRA.main;
			// Without a main camera the chain never starts and IsFinished stays false.
			if(cam)
				cam.ShowCenter(OnTricksetCompletedShowCenter);
		}
		#endregion
		#region Private Methods
		void OnTricksetCompletedShowCenter() {
			if(updateAudienceCoroutine != null)
				updateAudienceCoroutine.KillCoroutine();
			updateAudienceCoroutine = Coroutine.Create(WaitAndUpdateAudience());
		}

		System.Collections.IEnumerator WaitAndUpdateAudience() {
			while(CYVATRAGame.Paused) {
				yield return 0;
			}
			updateAudienceCoroutine = null;

			audienceBonus = Runtime.LevelController.CurrentTricksetRuntime.GetAudienceBonus();
			MonoBehaviourSingleton<Audience>.Instance.ChangeAudience(audienceBonus, HandleAudienceChangedFinished);
		}

		private void HandleAudienceChangedFinished() {
			if(handleAudienceChangedFinishedCoroutine != null)
				handleAudienceChangedFinishedCoroutine.KillCoroutine();
			handleAudienceChangedFinishedCoroutine = Coroutine.Create(this.WaitAndHandleAudienceChangeFinished());
		}

		private System.Collections.IEnumerator WaitAndHandleAudienceChangeFinished() {
			while(CYVATRAGame.Paused) {
				yield return null;
			}
			handleAudienceChangedFinishedCoroutine = null;
			if(MonoBehaviourSingleton<ShowBackgroundTrainer>.Instance)
				MonoBehaviourSingleton<ShowBackgroundTrainer>.Instance.TrainerInstance.PlayAnimation(audienceBonus.bonus <= 0
					? TrainerAnimation.Fail
					: TrainerAnimation.Success);

			if(handlePostAudienceChangeCoroutine != null)
				handlePostAudienceChangeCoroutine.KillCoroutine();
			handlePostAudienceChangeCoroutine = Coroutine.Create(HandlePostAudienceChange());
		}

		private System.Collections.IEnumerator HandlePostAudienceChange() {
			// With no level controller the action finishes right away, without the two-second
			// wait.
			if(Runtime.LevelController) {
				if(!Runtime.LevelController.HasNextTrickset) {
					
					FollowPanCYVATRA cam = FollowPanCYVATRA.main;
					if(cam) {
						cam.SetTarget(null, false);
						cam.ShowCenter();
					}

					// handle sparkles if show type is event show
					if((bool)isEventShow && MonoBehaviourSingleton<EventShowSparkles>.Instance != null) {
						MonoBehaviourSingleton<EventShowSparkles>.Instance.PlaySparkles();
					}

					MonoBehaviourSingleton<Dolphin>.Instance.Bend.Nod();
				}

				yield return new WaitForSeconds(2f);
			}

			handlePostAudienceChangeCoroutine = null;
			IsFinished = true;
		}
		#endregion
	}
}
