using CYVATRA.Shop.Packages.Unlockables;

using System;

namespace CYVATRA.UI.Dialogues.PrizeWheel
{
	[Serializable]
	public struct PrizeWheelRewardSlot
	{
		/// <summary>
		/// The slot tells which kind of reward this is; coinAmount matters only for coin rewards.
		/// </summary>
		public PrizeRewardType rewardType;

		/// <summary> Number of coins. Ignored if PrizeRewardType isn't PrizeRewardType.Coins, else at least 1. </summary>
		public int coinAmount;
	}
}
