/*
 * Loads the running level's scene and blocks until loading completes. With a loading screen name
 * set, that menu is activated first; its callback removes any active camera fade, and only then
 * does the scene load start. With no name, the fade is removed and the load starts directly.
 */
using elbeRo.Attributes;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using System;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Load Level Scene")]
	public class LoadLevel : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		[WindowField(typeof(Menu))]
		private string loadingScreenName;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			IsFinished = false;
			// The scene name passed to the callback is ignored; only completion matters.
			LoadLevelScene(Runtime.LevelController.Level.Scene, scene => IsFinished = true);
		}
		#endregion
		#region Private Methods
		private void LoadLevelScene(string sceneName, Action<string> onComplete = null) {
			if(!string.IsNullOrEmpty(loadingScreenName))
				MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(loadingScreenName, () => {
					HideCameraFade(()=> {
						SceneUtility.LoadScene(sceneName, onComplete, 1, false);
					});
				}
				, MenuDeactivationType.Deactivate);
			else
				HideCameraFade(() => {
					SceneUtility.LoadScene(sceneName, onComplete, 1, false);
				});
		}

		private void HideCameraFade(Action onComplete) {
			// With no active fade the continuation runs at once instead of waiting for a fade-out.
			if(MonoBehaviourSingleton<UI.CameraFade>.Instance.IsActive)
				UI.CameraFade.FadeOut(onComplete);
			else if(onComplete != null)
				onComplete();
		}
		#endregion
	}
}
