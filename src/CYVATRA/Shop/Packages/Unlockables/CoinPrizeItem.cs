using SelriNex.Unity.Helpers.PlayerData;

namespace CYVATRA.Shop.Packages.Unlockables
{
	/// <summary>
	/// A prize of coins: the amount won is credited; there is nothing to own.
	/// </summary>
	public class CoinPrizeItem : AbstractPrizeItem
	{
		public override PrizeRewardType RewardType { get { return PrizeRewardType.Coins; } }

		public override bool IsUnlocked { get { return false; } set { } }

		public override void UnlockPrizeItem(int amount)
		{
			LocalPlayer.AddCredits(amount, MoneyType.Coin, PlayerDataUpdateReasons.BonusFeatures, "Prize");
		}
	}
}
