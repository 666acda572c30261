/*
 * Wraps rewarded-video and interstitial ad calls behind static methods and stores whether the
 * player has turned ads off. A rewarded-video request first marks the ad location and refreshes
 * the daily-limit date. It then checks availability and, optionally, the daily limit; if either
 * blocks it, the location is reset to None and a "no video" dialogue is shown. Otherwise the ad
 * service plays the video, and its completion reports success before counting the view and
 * clearing the location.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYVATRA.Ads;
using CYVATRA.ThirdParty;
using CYVATRA.GameLogic;
using CYVATRA.LevelEditor.UI.Dialogues;

public class AdsManager : Singleton<AdsManager>
{
	private delegate void WrapperFunction();

	private static string adsDisabledKey = "Ads.Disabled";

	public static event Action OnDisableAdsChanged;

	private static AdLocation activeAdLocation;

	public static AdLocation ActiveAdLocation
	{
		set
		{ 
			activeAdLocation = value;
		}
		get
		{
			return activeAdLocation;
		}
	}

	public static bool AllAdsDisabled
	{
		set
		{
			if (GameSettings.EnableRemoveAds)
			{
				// The merge lambda ORs the local and cloud values, so a true on either side wins
				// over a false being written.
				CYVATRA.CloudSave.SetBool(adsDisabledKey, value, (target, cloud) => target || cloud);

				if (OnDisableAdsChanged != null)
					OnDisableAdsChanged();
			}
		}
		get 
		{
			// When the remove-ads setting is off, this is always false whatever value is stored.
			return GameSettings.EnableRemoveAds ? CYVATRA.CloudSave.GetBool(adsDisabledKey, (local, cloud) => local || cloud, false) : false;
		}
	}

	public static DateTime DisableAdsPatchDate { get { return new DateTime(2017, 4, 28); }  }

	static public void ShowRewardedVideo(Action<bool> onComplete, AdLocation adLoc = AdLocation.General, bool showMessage = false, Dictionary<string,object> eventParams = null, bool withDailyLimit = true, Action onShowMessage = null)
	{
		ActivateLocation(adLoc);

		CYVATRA.Ads.RewardVideoData.CheckDailyLimitDate();

		if (HasRewardedVideo())
		{
			if (withDailyLimit)
			{
				if (CYVATRA.Ads.RewardVideoData.IsDailyLimitReached())
				{
					ActivateLocation(AdLocation.None);
					MonoBehaviourSingleton<ErrorMessageDialogue>.Instance.Show("no_video_available_txt", "OK",null,false);
					if (onShowMessage != null)
						onShowMessage();
				}
				else
				{
					ShowSpilAds(onComplete, showMessage, eventParams, withDailyLimit, onShowMessage);
				}
			}
			else
			{
				ShowSpilAds(onComplete, showMessage, eventParams, withDailyLimit, onShowMessage);
			}
		}
		else
		{
			ActivateLocation(AdLocation.None);
			MonoBehaviourSingleton<ErrorMessageDialogue>.Instance.Show("no_video_available_txt", "OK", null, false);
			if (onShowMessage != null)
				onShowMessage();
		}
	}

	static public bool HasRewardedVideo()
	{
		return MonoBehaviourSingleton<SpilCYVATRA>.Instance.IsRewardedVideoAvailable;
	}

	public static bool IsDailyLimitReached(AdLocation location)
	{
		return CYVATRA.Ads.RewardVideoData.IsDailyLimitReached(location);
	}

	/// <summary>
	/// Keeps RewardVideoData and the static field pointing at the same location; None is used to
	/// mean no ad in progress.
	/// </summary>
	public static void ActivateLocation(AdLocation location)
	{
		RewardVideoData.ActivateFor(location);
		activeAdLocation = location;
	}

	public static string GetRewardedVideoStartDate()
	{
		return RewardVideoData.GetDateForLocation(AdLocation.General);
	}

	private static void ShowSpilAds(Action<bool> onComplete, bool showMessage, Dictionary<string,object> eventParams = null, bool withDailyLimit = true, Action onShowMessage = null)
	{
		// Stays null unless showMessage is set, so a failed video then shows no dialogue here.
		Action onError = null;
		if (showMessage)
		{
			onError = () =>
			{
				if (onShowMessage != null)
					onShowMessage();

				MonoBehaviourSingleton<ErrorMessageDialogue>.Instance.Show("no_video_available_txt", "OK",null,false);
			};
		}

		MonoBehaviourSingleton<SpilCYVATRA>.Instance.ShowRewardedVideo(success =>
		{
			// The view is counted and the location cleared only when a caller gave onComplete and
			// withDailyLimit is true.
			if (onComplete != null)
			{
				onComplete(success);
				
				if (withDailyLimit)
					PostVideoOperations();
			}
		}, onError);

		Debug.Log("Spil event params: " + eventParams);
	}

	private static void ShowSpilInterstitial(string location, Action<bool> onComplete)
	{
		MonoBehaviourSingleton<SpilCYVATRA>.Instance.ShowInterstitial(location,onComplete);
	}

	/// <summary>
	/// The returned action runs the callback if present, then always runs the wrapper function.
	/// </summary>
	private static Action WrapCallbackFunction(Action callback, WrapperFunction function)
	{
		return new Action(() =>
		{
			if (callback != null)
				callback();
			
			function();
		});
	}

	/// <summary>
	/// Runs after a completed video: bumps the daily count, then resets the active location to
	/// None.
	/// </summary>
	private static void PostVideoOperations()
	{
		RewardVideoData.IncreaseDailyCount();
		ActivateLocation(AdLocation.None);
	}
}
