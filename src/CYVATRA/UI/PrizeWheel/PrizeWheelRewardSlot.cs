/*
 * Serializable slot pairing a PrizeRewardType with an integer coinAmount.
 */
using System;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.UI.PrizeWheel
{
	[Serializable]
	public struct PrizeWheelRewardSlot
	{
		public PrizeRewardType rewardType;
		public int coinAmount;
	}
}
