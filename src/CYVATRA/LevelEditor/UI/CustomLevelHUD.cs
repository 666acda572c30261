using UnityEngine;
using CYVATRA.UI.Menu;

namespace CYVATRA.LevelEditor.UI
{
	/// <summary>
	/// The HUD while a custom (level-editor) level is played: the show HUD, with a tick per
	/// trickset that the finish hides.
	/// </summary>
	public class CustomLevelHUD : AbstractHUDMenu
	{
		[SerializeField]
		private GameObject[] ticks = new GameObject[0];

		public void HideAllTicks()
		{
			for (int i = 0; i < ticks.Length; i++)
			{
				if (ticks[i])
				{
					ticks[i].SetActive(false);
				}
			}
		}
	}
}
