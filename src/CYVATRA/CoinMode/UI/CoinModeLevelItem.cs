/*
 * Refreshes a coin-mode level button. Each refresh first tries the coin-mode unlock. It then greys
 * the item and hides its sparkle while coin mode is locked or cooling down.
 */
using elbeRo.AssetVerifier.Attributes;
using CYVATRA.Level.UI;
using CYVATRA.UI;
using UnityEngine;

namespace CYVATRA.CoinMode.UI
{
	public class CoinModeLevelItem : AbstractLevelItem
	{
        [SerializeField, VerifyNotNull]
        private UICoinModeTimer timer;


        public override void UpdateData()
        {
            base.UpdateData();

            if (Level)
            {
                CoinMode.TryUnlockCoinMode();
                // Saturation 0 greys the item; the sparkle also needs the level not to be pending
                // an unlock.
                cachedGameObject.SetSaturation(!CoinMode.IsCoinModeAvailable || !Level.IsUnlocked ? 0 : 1);
                bool enableSparkle = !Level.IsPendingUnlock && Level.IsUnlocked && CoinMode.IsCoinModeAvailable;
                EnableSparkle(enableSparkle);
                timer.UpdateData();
            }
        }

        private void OnClick()
        {
            // Starts coin mode without a result callback.
            CoinMode.TryStartCoinMode();
        }
	}
}
