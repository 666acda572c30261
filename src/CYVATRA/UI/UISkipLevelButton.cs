/*
 * Offers to skip the current level. On enable it hides itself when there is no next level or the
 * next level is already unlocked. A click opens the SkipLevel menu and hides the current one.
 */
using CYVATRA.Level;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Singleton;
using elbeRo.UI.Window;

namespace CYVATRA.UI
{
    public sealed class UISkipLevelButton : UIBase
    {
        protected override void OnEnable()
        {
            base.OnEnable();

            var data = LevelManager.CurrentLevelController.Level;

            var nextLevel = LevelManager.GetNextLevel(data);

            if (!nextLevel || nextLevel.IsUnlocked)
            {
                NGUITools.SetActive(gameObject, false);
            }
        }

        private void OnClick()
        {
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("SkipLevel", null, MenuDeactivationType.Hide);
        }
    }
}
