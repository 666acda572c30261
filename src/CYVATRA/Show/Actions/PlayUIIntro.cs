/*
 * Runs the pre-show intro: the movie bars appear at once, the camera is centered with no target,
 * the PreShow menu opens and the level music cross-fades in. After the menu's activation callback,
 * a coroutine waits popUpDelay seconds and then shows the game popup. The action finishes only
 * when the popup invokes OnStartShow.
 */
using elbeRo.Localization;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using System.Collections;
using UnityEngine;

namespace CYVATRA.Show.Actions
{

	[AddComponentMenu("CYVATRA/Show/Play UI Intro")]
	public class PlayUIIntro : AbstractShowAction
	{
		/// <summary>
		/// Seconds between the PreShow menu's activation callback and the popup appearing.
		/// </summary>
		[SerializeField]
		private float popUpDelay = 2f;

		public override void OnStateEnter() {
			base.OnStateEnter();
			IsFinished = false;
			StartIntro();
		}

		private void StartIntro() {
			// Show movie bars, put camera on center
			UI.MovieBars.Show(false);

			FollowPanCYVATRA cam = FollowPanCYVATRA.main;
			if(cam) {
				cam.SetTarget(null, false);
				cam.ShowCenterImmediately();
			}

			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("PreShow", () => {
				elbeRo.General.Coroutine.Create(WaitAndShowPopup());
			}, MenuDeactivationType.Deactivate);

			// Cross fade to the level music
			elbeRo.Audio.AudioManager.CrossFadeMusic(Runtime.LevelController.Level.BackgroundMusic);

		}

		private IEnumerator WaitAndShowPopup() {
			yield return new WaitForSeconds(popUpDelay);
			UI.UIGamePopup popup = MonoBehaviourSingleton<MenuManager>.Instance.GetComponentInChildren<UI.UIGamePopup>();
			// With no popup under the MenuManager, an error is logged and OnStartShow is never
			// called.
			if(popup == null) {
				Debug.LogError("No Popup found!");
				yield break;
			}
			var showType = Runtime.LevelController.Level.ShowType;
			var message = showType != Level.ShowType.EventShow ? Localizer.Get("TrainingPopup") : Localizer.Get("ShowtimePopup");
			popup.Show(message, OnStartShow);
		}

		private void OnStartShow() {
			IsFinished = true;
		}
	}
}
