/*
 * Connects Chartboost ad callbacks to the game while this component is enabled: it subscribes to
 * interstitial, more-apps and rewarded-video events and asks the SDK to cache two interstitial
 * locations. Showing an ad mutes sound, and dismissing or closing it unmutes; interstitial events
 * are also reported to analytics through SpilCYVATRA. A completed rewarded video adds its reward
 * straight to the stored coin balance and broadcasts a WatchedVideoEvent. When the SDK pauses a
 * click for confirmation, a parental gate is shown and a coroutine polls the shared gate fields
 * before reporting the result and running CompleteCallback, which closing an interstitial also
 * runs.
 */
using ChartboostSDK;
using CYVATRA.ThirdParty;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("CYVATRA/Game/ChartBoostCYVATRA")]
public class ChartBoostCYVATRA : MonoBehaviourSingleton<ChartBoostCYVATRA>{

	/// <summary>
	/// Set false when a gate opens and true by either gate callback; WaitForParentalGate polls it
	/// each frame.
	/// </summary>
	private bool gateCompleted;
	/// <summary>
	/// Gate outcome passed to Chartboost.didPassAgeGate once gateCompleted turns true.
	/// </summary>
	private bool gateResult;
	/// <summary>
	/// Optional action run after an interstitial closes and after a gate resolves; it is never
	/// cleared here, so it fires on each such event until replaced.
	/// </summary>
	private Action completeCallback;
	public Action CompleteCallback {
		get {
			return completeCallback;
		}
		set {
			completeCallback = value;
		}
	}
	/// <summary>
	/// Every += here has a matching -= in OnDisable; keep both lists in step, or a re-enable would
	/// attach a handler twice, or a disabled object would keep receiving events.
	/// </summary>
	protected override void OnEnable(){
		base.OnEnable();
		
		// Listen to all impression-related events
		Chartboost.didFailToLoadMoreApps += HandleDidFailToLoadMoreApps;
		Chartboost.didCacheInterstitial += HandleDidCacheInterstitial;
		Chartboost.didCacheMoreApps += HandleDidCacheMoreApps;
		Chartboost.didDismissInterstitial += HandleDidDismissInterstitial;
		Chartboost.didDismissMoreApps += HandleDidDismissMoreApps;
		Chartboost.didCloseMoreApps += HandleDidCloseMoreApps;
		Chartboost.didFailToLoadInterstitial += HandleDidFailToLoadInterstitial;
		Chartboost.didDisplayInterstitial += HandleDidDisplayInterstitial;
		Chartboost.didDisplayMoreApps += HandleDidDisplayMoreApps;
		
		// Video Ad Events
		Chartboost.didClickRewardedVideo += HandleDidClickRewardedVideo;
		Chartboost.didDismissRewardedVideo += HandleDidDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += HandleDidCloseRewardedVideo;
		Chartboost.didDisplayRewardedVideo += HandleDidDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += HandleDidCompleteRewardVideo;
		Chartboost.willDisplayVideo += HandleWillDisplayVideo;
		Chartboost.shouldDisplayRewardedVideo += HandleShouldDisplayRewardedVideo;
		Chartboost.didFailToLoadRewardedVideo += HandleDidFailToLoadRewardedVideo;
		Chartboost.didCacheRewardedVideo += HandleDidCacheRewardedVideo;
		Chartboost.didCloseInterstitial += HandleDidCloseInterstitial;
		Chartboost.didPauseClickForConfirmation += HandleDidPauseClickForConfirmation;
		Chartboost.didClickInterstitial += HandleDidClickInterstitial;

		Chartboost.cacheInterstitial(CBLocation.Default);

		// Caches a named location in addition to the default one.
		Chartboost.cacheInterstitial (CBLocation.locationFromName ("levelcomplete2"));

		Chartboost.setShouldPauseClickForConfirmation(false);
	}

	protected void OnDisable()
	{
		// Remove event handlers
		/* Impression Events */
		Chartboost.didFailToLoadMoreApps -= HandleDidFailToLoadMoreApps;
		Chartboost.didCacheInterstitial -= HandleDidCacheInterstitial;
		Chartboost.didCacheMoreApps -= HandleDidCacheMoreApps;
		Chartboost.didDismissInterstitial -= HandleDidDismissInterstitial;
		Chartboost.didDismissMoreApps -= HandleDidDismissMoreApps;
		Chartboost.didCloseMoreApps -= HandleDidCloseMoreApps;
		Chartboost.didFailToLoadInterstitial -= HandleDidFailToLoadInterstitial;
		Chartboost.didDisplayInterstitial -= HandleDidDisplayInterstitial;
		Chartboost.didDisplayMoreApps -= HandleDidDisplayMoreApps;
		
		/* Video Ad Events */
		Chartboost.didClickRewardedVideo -= HandleDidClickRewardedVideo;
		Chartboost.didDismissRewardedVideo -= HandleDidDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= HandleDidCloseRewardedVideo;
		Chartboost.didDisplayRewardedVideo -= HandleDidDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= HandleDidCompleteRewardVideo;
		Chartboost.willDisplayVideo -= HandleWillDisplayVideo;
		Chartboost.shouldDisplayRewardedVideo -= HandleShouldDisplayRewardedVideo;
		Chartboost.didFailToLoadRewardedVideo -= HandleDidFailToLoadRewardedVideo;
		Chartboost.didCacheRewardedVideo -= HandleDidCacheRewardedVideo;
		Chartboost.didCloseInterstitial -= HandleDidCloseInterstitial;
		Chartboost.didPauseClickForConfirmation -= HandleDidPauseClickForConfirmation;
		Chartboost.didClickInterstitial -= HandleDidClickInterstitial;
	}
	void HandleDidFailToLoadMoreApps (CBLocation cbLocation, CBImpressionError cbImpressionError)
	{
		Debug.LogError("didFailToLoadMoreAppsEvent");
	}

	void HandleDidCacheInterstitial (CBLocation cbLocation)
	{
		Debug.Log("didCacheInterstitialEvent: "+ cbLocation);
	}

	void HandleDidCacheMoreApps (CBLocation cbLocation)
	{
		Debug.Log("didCacheMoreAppsEvent");
	}

	/// <summary>
	/// Restores the audio muted on display and logs analytics with a fixed screenType of level
	/// complete, whatever the location.
	/// </summary>
	void HandleDidDismissInterstitial (CBLocation cbLocation)
	{
		Debug.Log ("didFinishInterstitialEvent: " + cbLocation);
		Unmute ();
		MonoBehaviourSingleton<SpilCYVATRA>.Instance.TrackEvent("didDismissInterstitial", new Dictionary<string, string>{{"screenType", "level complete"}});
	}

	void HandleDidDismissMoreApps (CBLocation cbLocation)
	{
		Debug.Log("didFinishMoreAppsEvent: "+ cbLocation);
	}

	void HandleDidCloseMoreApps (CBLocation cbLocation)
	{
		Debug.Log("didCloseMoreAppsEvent");
	}

	void HandleDidFailToLoadInterstitial (CBLocation cbLocation, CBImpressionError cbImpressionError)
	{
		Debug.LogError("didFailToLoadInterstitialEvent: "+cbImpressionError);
	}

	/// <summary>
	/// Unmutes, then runs completeCallback if set, then tracks; because the callback runs first, an
	/// exception thrown in it would skip the analytics event.
	/// </summary>
	void HandleDidCloseInterstitial (CBLocation cbLocation)
	{
		Debug.Log("didCloseInterstitialEvent: "+ cbLocation);
		Unmute ();
		if (completeCallback != null) {
			completeCallback ();
		}
		MonoBehaviourSingleton<SpilCYVATRA>.Instance.TrackEvent("didCloseInterstitial", new Dictionary<string, string>{{"screenType", "level complete"}});
	}

	void HandleDidDisplayInterstitial (CBLocation cbLocation)
	{
		Debug.Log("didShowInterstitialEvent: "+ cbLocation);
		Mute ();
		MonoBehaviourSingleton<SpilCYVATRA>.Instance.TrackEvent("didDisplayInterstitial", new Dictionary<string, string>{{"screenType", "level complete"}});
	}

	void HandleDidDisplayMoreApps (CBLocation cbLocation)
	{
		Debug.Log("didShowMoreAppsEvent");
	}
	void HandleDidDisplayRewardedVideo (CBLocation obj)
	{
		Debug.Log("displayed video");
		Mute ();
	}
	/// <summary>
	/// Hides the Chartboost dialog before unmuting; the load-failure handler hides it too, so the
	/// dialog is cleared when a video closes and when it fails to load.
	/// </summary>
	void HandleDidCloseRewardedVideo (CBLocation obj)
	{
		Debug.Log("closed video");
		MonoBehaviourSingleton<UIChartboostDialog>.Instance.Hide ();
		Unmute ();
	}

	private void HandleDidDismissRewardedVideo (CBLocation obj)
	{
		Debug.Log("dismissed video");
		Unmute();
	}

	private void HandleDidClickRewardedVideo (CBLocation obj)
	{
		Debug.Log("clicked video");
	}

	/// <summary>
	/// Always returns true, so every rewarded video the SDK asks about is allowed to show.
	/// </summary>
	bool HandleShouldDisplayRewardedVideo (CBLocation arg1)
	{
		Debug.Log("should display video");
		return true;

	}
		
	void HandleWillDisplayVideo (CBLocation obj)
	{
		Debug.Log("will display video");
		// Muting happens on both will-display and did-display for rewarded video.
		Mute ();
	}
	void HandleDidFailToLoadRewardedVideo (CBLocation arg1, CBImpressionError arg2)
	{
		MonoBehaviourSingleton<UIChartboostDialog>.Instance.Hide ();
		Debug.Log("failed to load video");
	}


	/// <summary>
	/// Adds the reward by read-add-write on the coin player pref, e.g. 120 stored plus value 20
	/// gives 140, then checks coin achievements and broadcasts a pooled WatchedVideoEvent carrying
	/// the same amount.
	/// </summary>
	void HandleDidCompleteRewardVideo (CBLocation l, int value)
	{
		Unmute();

		PlayerPrefsManager.SetInt (CurrencyUtils.GetMoneyPlayerPrefName (MoneyType.Coin), PlayerPrefsManager.GetInt (CurrencyUtils.GetMoneyPlayerPrefName (MoneyType.Coin)) + value);
		AchievementChecker.CheckAndReportCoinsAchievements ();
		// The event comes from ObjectPoolManager and is filled by the initializer lambda before
		// SendEvent dispatches it.
		Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<WatchedVideoEvent>((WatchedVideoEvent e) => {
			e.Coins = value;
		}));
	}
		
		
	private void HandleDidCacheRewardedVideo (CBLocation obj)
	{
		Debug.Log("cached video to: " + obj);
	}

	private void HandleDidPauseClickForConfirmation(){
		Debug.Log ("Did pause click for confirmation");
		// Reset before the gate opens so a true left by an earlier gate cannot end the wait at
		// once; the first action sets gateResult true, the second false, and both mark the gate
		// completed.
		gateCompleted = false;
		MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS(false,null,null,()=>{gateResult = true;gateCompleted = true;},()=>{gateResult = false;gateCompleted = true;});
		Coroutine.Create(WaitForParentalGate());
	}
	private void HandleDidClickInterstitial(CBLocation location){
		MonoBehaviourSingleton<SpilCYVATRA>.Instance.TrackEvent("didClickInterstitial", new Dictionary<string, string>{{"screenType", "level complete"}});
	}

	/// <summary>
	/// Yields one frame at a time until a gate callback fires, then reports the result to
	/// Chartboost and runs completeCallback; if neither callback fires, it keeps waiting.
	/// </summary>
	private IEnumerator WaitForParentalGate(){
		while (!gateCompleted){
			yield return null;
		}
		Chartboost.didPassAgeGate (gateResult);
		if (completeCallback != null) {
			completeCallback ();
		}
		yield return null;
	}
		
	/// <summary>
	/// Mutes the sfx and music categories; Unmute reverses exactly these two.
	/// </summary>
	private void Mute(){
		AudioManager.Mute (AudioManager.sfxCategoryId,true);
		AudioManager.Mute (AudioManager.musicCategoryId,true);
	}

	private void Unmute(){
		AudioManager.Mute (AudioManager.sfxCategoryId,false);
		AudioManager.Mute (AudioManager.musicCategoryId,false);
	}
}
