/*
 * Loads the scene named by a parameter, optionally behind a loading-screen menu, then optionally
 * opens another menu. The action finishes only after the scene has loaded and, when a menu is
 * named, after that menu's activation callback has run.
 */
using elbeRo.Attributes;
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using CYVATRA.UI;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Load Scene")]
	public class LoadScene : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		[WindowField(typeof(Menu))]
		private string loadingScreenName;
		[SerializeField]
		private StringParameter sceneName;
		/// <summary>
		/// Optional; an empty value makes the action finish as soon as the scene is loaded.
		/// </summary>
		[SerializeField]
		[Parameter(AllowedType = ParameterAttribute.Type.All, Optional = ParameterAttribute.OptionalType.Optional)]
		private StringParameter openMenuName;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			IsFinished = false;

			// Without a loading screen name the scene load starts at once; no camera fade is
			// touched here.
			if(!string.IsNullOrEmpty(loadingScreenName)) {
				MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(loadingScreenName, () => {
					SceneUtility.LoadScene(sceneName, s=>OnSceneLoaded(), 1, false);
				}, MenuDeactivationType.Deactivate);
			}
			else
				SceneUtility.LoadScene(sceneName, s => OnSceneLoaded(), 1, false);
		}
		#endregion
		#region Private Methods
		void OnSceneLoaded() {
			if(!string.IsNullOrEmpty(openMenuName.Value)) {
				MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(openMenuName.Value, () => { IsFinished = true; }, MenuDeactivationType.Deactivate);
			}
			else
				IsFinished = true;
		}
		#endregion
	}
}
