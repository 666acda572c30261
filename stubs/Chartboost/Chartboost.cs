// Stand-in for the Chartboost SDK's Chartboost class and CBLocation (its enums are in
// src/ChartboostSDK/CBEnums.cs): only the events the game listens to; nothing is shown, so none fires.
using System;

namespace ChartboostSDK
{
	public static class Chartboost
	{
		public static event Action<CBLocation> didDismissInterstitial, didDisplayInterstitial, didDisplayRewardedVideo, didCloseRewardedVideo;
	}

	public class CBLocation
	{
	}
}
