// Stand-in for the Chartboost SDK's Chartboost class, CBLocation and CBImpressionError (its enums are in
// src/ChartboostSDK/CBEnums.cs): interstitials are always there, so a cache request reports cached on
// a later frame. Nothing is shown.
using System;

namespace ChartboostSDK
{
	public static class Chartboost
	{
		public static event Action<CBLocation> didCacheInterstitial, didDismissInterstitial, didCloseInterstitial, didDisplayInterstitial, didClickInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps, didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didCacheMoreApps, didDismissMoreApps, didCloseMoreApps, didDisplayMoreApps;
		public static event Action<CBLocation> didCacheRewardedVideo, didClickRewardedVideo, didDismissRewardedVideo, didCloseRewardedVideo, didDisplayRewardedVideo, willDisplayVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action didPauseClickForConfirmation;

		public static void cacheInterstitial(CBLocation location)
		{
			StubLoop.Later(() => didCacheInterstitial?.Invoke(location));
		}

		public static void setShouldPauseClickForConfirmation(bool shouldPause)
		{
		}

		public static void didPassAgeGate(bool pass)
		{
			UnityEngine.Debug.Log("[Chartboost] age gate passed: " + pass);
		}
	}

	public class CBLocation
	{
		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public static readonly CBLocation Default = new CBLocation("Default");

		public static CBLocation locationFromName(string name)
		{
			return new CBLocation(name);
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		Internal,
		InternetUnavailable,
		NoAdFound
	}
}
