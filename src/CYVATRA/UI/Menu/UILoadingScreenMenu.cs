/*
 * Loading screen that stops music-category audio before activating. It overrides NavigateBack with
 * nothing, so back navigation has no effect.
 */
using UnityEngine;
using elbeRo.Audio;
using elbeRo.UI.Window;
using System;

namespace CYVATRA.UI.Menu {

	public sealed class UILoadingScreenMenu : UIMDSMenu {

		protected override void NavigateBack(Action onComplete = null) {
		}

		public override void Activate(Action onComplete) {
			AudioManager.StopCategory(AudioManager.musicCategoryId);

			base.Activate(onComplete);
		}

	} 

} // namespace CYVATRA.UI.Menu
