/*
 * Serializable pairing of an AdLocation with an integer dailyLimit.
 */
using System;
using CYVATRA.Ads;

namespace CYVATRA.GameLogic
{
	[Serializable]
	public struct RewardedVideoLimits
	{
		public AdLocation adLocation;
		public int dailyLimit;
	}
}
