/*
 * Greys out a coin-world entry and turns off its sparkle unless coin mode is both unlocked and off
 * cooldown.
 */
using CYVATRA.UI;
using CYVATRA.UI.World;
namespace CYVATRA.CoinMode.UI
{
	public class CoinWorldItem : WorldItem
	{
		public override void UpdateData ()
		{
			base.UpdateData ();
            var coinWorld = World as CoinModeWorld;

            if (coinWorld)
            {
                var isVisible = CoinMode.IsCoinModeAvailable && coinWorld.IsUnlocked;
                EnableSparkle(isVisible);
                gameObject.SetSaturation(!isVisible ? 0 : 1);
            }
        }
    }
}
