/*
 * Shows one coin-mode entry in the level grid. Each UpdateData refresh greys the item out unless
 * coin mode is available and its level is unlocked and not pending unlock, turns the sparkle on
 * under that same condition, and forwards the refresh to the embedded timer. A click asks
 * CoinModeLevel to start coin mode.
 */
using CYVATRA.Level;
using UnityEngine;

namespace CYVATRA.UI.Level
{
    public class UICoinModeLevelItem : AbstractLevelItem<CoinModeLevel>
    {
        [SerializeField] [elbeRo.VerifyNotNull] private UICoinModeTimer timer;

        public override void UpdateData()
        {
            base.UpdateData();

            if (Level)
            {
                var isCoinModeAvailable = CoinModeLevel.IsCoinModeAvailable;
                cachedGameObject.SetSaturation((isCoinModeAvailable == false || this.Level.IsPendingUnlock || this.Level.IsUnlocked == false) ? 0f : 1f);

                var lastUnlockedLevel = LevelManagerCYVATRA.Instance.GetLastUnlockedLevel();
                var sparkle = this.Level.IsPendingUnlock == false && this.Level.IsUnlocked && isCoinModeAvailable;
                
                EnableSparkle(sparkle);

                timer.UpdateData();
            }
        }

        /// <summary>
        /// Called from the inspector
        /// </summary>
        private void OnClick()
        {
            CoinModeLevel.TryStartCoinMode();
        }
    }
}
