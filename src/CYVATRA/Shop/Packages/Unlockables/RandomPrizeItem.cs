using UnityEngine;

namespace CYVATRA.Shop.Packages.Unlockables
{
	/// <summary>
	/// A surprise prize: when collected it turns into one of the prizes the player does not own
	/// yet, or into coins when all are owned.
	/// </summary>
	public class RandomPrizeItem : AbstractPrizeItem
	{
		[SerializeField]
		private int coinAmount = 100;

		public override PrizeRewardType RewardType { get { return PrizeRewardType.Random; } }

		public override bool IsUnlocked { get { return false; } set { } }

		/// <summary>
		/// The prize it turns into and how many of it (coinAmount for coins, else one).
		/// </summary>
		public AbstractPrizeItem GetRandomReward(out int amount)
		{
			AbstractPrizeItem prize = PrizeItemDatabase.RandomReward;
			amount = prize is CoinPrizeItem ? coinAmount : 1;
			return prize;
		}

		public override void UnlockPrizeItem(int amount)
		{
			int randomAmount;
			AbstractPrizeItem prize = GetRandomReward(out randomAmount);
			if (prize)
			{
				prize.UnlockPrizeItem(randomAmount);
			}
		}
	}
}
