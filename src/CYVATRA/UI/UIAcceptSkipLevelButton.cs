/*
 * A skip-level button that buys the unlock of the level after the current one, paid with a set
 * amount of a chosen currency, and then loads a level through the inherited UILoadLevel click.
 * When enabled, it shows the price. It switches its caption from OK to Buy if a next level exists
 * but the player cannot afford it.
 */
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.Level;
using SelriNex.Unity.Helpers;
using UnityEngine;

namespace CYVATRA.UI
{
    public sealed class UIAcceptSkipLevelButton : UILoadLevel
    {
        [SerializeField]
        private UILabel label = null;

        [SerializeField]
        private UILabel costsLabel = null;

        [SerializeField]
        private MoneyType currency = default(MoneyType);

        [SerializeField]
        private int costs = 2500;

        [SerializeField]
        private string moreCreditsMenu = "MoreCoins";

        protected override void OnEnable()
        {
            base.OnEnable();

            if(costsLabel)
            {
                costsLabel.text = costs.ToString();
            }

            label.text = elbeRo.Localization.Localizer.Get("OK");

            PlayableLevelData currentLevel = LevelManager.CurrentLevelController.Level;

            if (currentLevel)
            {
                AbstractLevelData nextLevel = LevelManager.GetNextLevel(currentLevel);

                if (nextLevel && !LocalPlayer.HasEnoughCredits(costs, currency))
                    label.text = elbeRo.Localization.Localizer.Get("Buy");
            }
        }

        protected override void OnClick()
        {
            PlayableLevelData currentLevel = LevelManager.CurrentLevelController.Level;

            if (currentLevel)
            {
                AbstractLevelData nextLevel = LevelManager.GetNextLevel(currentLevel);

                // Nothing happens when there is no next level or when it is already unlocked.
                if (nextLevel && !nextLevel.IsUnlocked)
                {
                    if (LocalPlayer.HasEnoughCredits(costs, currency))
                    {
                        LocalPlayer.RemoveCredits(costs, currency, SelriNex.Unity.Helpers.PlayerData.PlayerDataUpdateReasons.BonusFeatures, "Slip Level");
                        CYVATRA.Level.LevelManager.PendUnlockLevel(nextLevel, true);

                        // The base click runs only after paying and pending the unlock. When
                        // credits are short, the more-credits menu opens instead and no level
                        // loads.
                        base.OnClick();
                    }
                    else
                        MenuManager.Instance.ActivateMenu(moreCreditsMenu);
                }
            }
        }
    }
}
