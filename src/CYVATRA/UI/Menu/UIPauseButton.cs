/*
 * Sets the game's paused flag to this button's configured value on click, so one button can pause
 * and another resume.
 */
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI.Menu
{
	[AddComponentMenu("CYVATRA/UI/UIPauseButton")]
	public sealed class UIPauseButton : UIBase
	{
		public bool pause;
		
		private void OnClick()
		{
			CYVATRAGame.Paused = pause;
		}
	}
}
