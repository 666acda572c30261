/*
 * A menu button that unpauses the game when clicked.
 */
using elbeRo.Legacy.NGUIExtensions.UI;
public class UIMainMenuButton : UIBase
{
	private void OnClick()
	{
		Game<CYVATRAGame>.Instance.paused = false;
	}
}
